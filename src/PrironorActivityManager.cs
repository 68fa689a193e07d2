/*
 * Swaps each original background's sprite for the new-year sprite at the same index when the scene
 * starts.
 */
using UnityEngine;

public class PrironorActivityManager : MonoBehaviour
{
    public GameObject[] originalBackgrounds;
    public GameObject activityBackground;
    public Camera camera;
    public Sprite[] newYearBackgroundsSprite;
    public Color backgroundColor;

    void Start()
    {
        // newYearBackgroundsSprite needs at least as many entries as originalBackgrounds, and each
        // background needs a SpriteRenderer.
        for (int i = 0; i < originalBackgrounds.Length; i++)
        {
            originalBackgrounds[i].GetComponent<SpriteRenderer>().sprite = newYearBackgroundsSprite[i];
        }
    }
}
