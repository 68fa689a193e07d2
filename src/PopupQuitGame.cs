/*
 * A confirmation popup for leaving the game: yes quits the application and no moves the popup off
 * screen.
 */
using System;
using UnityEngine;

public class PopupQuitGame : Popup
{
    [SerializeField] private GameObject ButtonYes;
    [SerializeField] private GameObject ButtonNo;

    void Start()
    {
        AddClickEvent(ButtonYes, OnClickEvent);
        AddClickEvent(ButtonNo, OnClickEvent);
    }

    public void ShowQuitGame()
    {
        MoveInScreen();
    }

    void OnClickEvent(GameObject gameObjectClick)
    {
        if (gameObjectClick.Equals(ButtonYes))
        {
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
            // Application.Quit has no effect inside the editor.
            Application.Quit();
        }
        else if (gameObjectClick.Equals(ButtonNo))
        {
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
            MoveOutScreen();
        }
    }
}
