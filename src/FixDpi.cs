/*
 * Picks a canvas reference resolution from the screen's height-to-width ratio at startup, so the
 * UI on tall phones scales against a matching portrait resolution. The ratio is rounded to two
 * decimals and tested against thresholds from tallest down. The first band that matches sets all
 * assigned CanvasScalers to one resolution, and only the tallest band also moves the top-center
 * groups down. Ratios below 1.8 leave the scalers as set in the scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FixDpi : MonoBehaviour
{
    [SerializeField] CanvasScaler CanvasScaler1, CanvasScaler2, CanvasScaler3;
    [SerializeField] CanvasScaler[] CanvasScalerOthers;
    [SerializeField] RectTransform RectTransformTopCenterGroup;
    [SerializeField] RectTransform[] RectTransformTopCenterGroupOthers;

    void Start()
    {
        // Rounding to two decimals lifts 2436/1125 = 2.1653 to 2.17, so that screen passes the
        // 2.16 test.
        var number = (float)(Math.Round((float)Screen.height / Screen.width, 2));

        Debug.Log(number);

        // The bands are tested from tallest to shortest, so a ratio of 2.2 takes only this branch.
        if (number >= 2.16f) // 2436 1125
        {
            // Moves each group 100 canvas units down, and only for the tallest screens.
            this.RectTransformTopCenterGroup.anchoredPosition -= Vector2.up * 100F;
            var vector2Temp = Vector2.right * 1125F + Vector2.up * 2436F;
            this.CanvasScaler1.referenceResolution = vector2Temp;
            this.CanvasScaler2.referenceResolution = vector2Temp;
            this.CanvasScaler3.referenceResolution = vector2Temp;
            Array.ForEach(this.RectTransformTopCenterGroupOthers, it => it.anchoredPosition -= Vector2.up * 100F);
            Array.ForEach(this.CanvasScalerOthers, it => it.referenceResolution = vector2Temp);
        }
        else if (number >= 2)
        {
            // For example, 1080x2160 gives 2.00 and lands here, while 1080x1920 gives 1.78 and
            // matches no band.
            var vector2Temp = Vector2.right * 1440F + Vector2.up * 2560F;
            this.CanvasScaler1.referenceResolution = vector2Temp;
            this.CanvasScaler2.referenceResolution = vector2Temp;
            this.CanvasScaler3.referenceResolution = vector2Temp;
            Array.ForEach(this.CanvasScalerOthers, it => it.referenceResolution = vector2Temp);
        }
        else if (number >= 1.8f)
        {
            var vector2Temp = Vector2.right * 1280F + Vector2.up * 2275F;
            this.CanvasScaler1.referenceResolution = vector2Temp;
            this.CanvasScaler2.referenceResolution = vector2Temp;
            this.CanvasScaler3.referenceResolution = vector2Temp;
            Array.ForEach(this.CanvasScalerOthers, it => it.referenceResolution = vector2Temp);
        }
    }
}
