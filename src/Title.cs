/*
 * Startup scene: it wipes saved preferences when the tutorial is unfinished, initializes tracking
 * and the ad SDK, sets the language, marks the title as run, then loads the saved stage.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class Title : MonoBehaviour
{
    private void Awake()
    {
        if (!PlayerPrefsManager.IsFinishTutorial)
            PlayerPrefsManager.DeleteAll();
    }

    void Start()
    {
        TrackUtil.InitDlog();
        PrironorAdController.GetInstance().InitSDK();
        PlayerPrefsManager.NowLanguage = "ZH_CH";
        PlayerPrefsManager.IsRunTitle = true;
        SceneManager.LoadScene(PlayerPrefsManager.CurrentStage);
    }
}
