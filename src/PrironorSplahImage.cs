/*
 * Loads three splash assets from Resources at start and provides an aspect-ratio check that logs
 * the screen's height-to-width ratio.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PrironorSplahImage : MonoBehaviour
{
    public Image splashImage;
    public string iphonex_splash_path = "PrironorSplash/splash-1125x2436";
    public string iphone_splash_path = "PrironorSplash/splash-1080x1920";
    public string ipad_splash_path = "PrironorSplash/splash-1536x2048";

    Image _x_splash;
    Image _splash;
    Image _ipad_splash;

    void Start()
    {

        _x_splash = Resources.Load<Image>(iphonex_splash_path);
        _splash = Resources.Load<Image>(iphone_splash_path);
        _ipad_splash = Resources.Load<Image>(ipad_splash_path);
       

    }
    
    void SetSplashImage()
    {

        // Rounded to two decimals before it is compared: 2436 by 1125 gives 2.1653, which becomes
        // 2.17.
        float ratio = (float)Math.Round((float)Screen.height / Screen.width,2);

        Debug.Log(ratio);


        if (ratio == 2.17f)
        {
        }
        else if (ratio >= 2)
        {
        }
    }
}
