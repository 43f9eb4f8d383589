/*
 * Lazily created singleton that forwards ad and app requests to static methods of a Java class
 * through Unity's AndroidJavaClass. Each public call logs a line and then invokes a Java static
 * method by name. Any exception is caught and only logged, so callers never see a failure. The
 * Java class handle is created on first use and cached in a static field shared by all instances.
 */
using System;
using UnityEngine;

public class UparpuAndroidBridge
{
    public static UparpuAndroidBridge _instance;
    private static readonly string AndroidBridge = "com.AdHelperProxy.UparpuADHelperProxy";

    /// <summary>
    /// Stays null if creating it threw; later calls then hit a null reference, and their own catch
    /// logs it.
    /// </summary>
    private static AndroidJavaClass _AndroidJavaClass;

    public UparpuAndroidBridge()
    {
        Debug.Log("uparpu create");
    }
    
    
    public void showRewardedVideo()
    {
        try
        {
            Debug.Log("uparpu showRewardedVideo");
            getBridge().CallStatic("showVideoAd");
        }
        catch (Exception e)
        {
            Debug.Log("uparpu AndroidBridge not exit");
        }
    }
    
    public bool isRewardedVideoAvailable()
    {
        var isRewardedVideoAvailable = false;
        try
        {
            Debug.Log("uparpu isRewardedVideoAvailable");
            // When no video is ready, a load is requested at once so a later check can return
            // true; this call still returns false.
            isRewardedVideoAvailable = getBridge().CallStatic <bool> ("isVideoAdReady");
            if (!isRewardedVideoAvailable)
            {
                getBridge().CallStatic("requestVideoAd");
            }
        }
        catch (Exception e)
        {
            Debug.Log("uparpu AndroidBridge not exit");
        }

        // Also false when the Java call throws, because the initial value is kept.
        return isRewardedVideoAvailable;
    }
    
    
    public  void showInterstitial()
    {
        try
        {
            Debug.Log("uparpu showInterstitial");
            getBridge().CallStatic("requestInterAd");
        }
        catch (Exception e)
        {
            Debug.Log("uparpu AndroidBridge not exit");
        }
    }

    /// <summary>
    /// Always reports ready and never asks the Java side.
    /// </summary>
    public bool isInterstitialReady()
    {
        Debug.Log("uparpu isInterstitialReady");
        return true;
    }


    public static UparpuAndroidBridge getInstance
    {
        get
        {
            // Creation is a plain null check with no locking; because _instance is public, an
            // instance assigned elsewhere is returned as is.
            if (_instance == null)
            {
                _instance = new UparpuAndroidBridge();
            }

            return _instance;
        }
    }


    public void requestVideoAd()
    {
        try
        {
            Debug.Log("uparpu requestVideoAd");
            getBridge().CallStatic("requestVideoAd");
        }
        catch (Exception e)
        {
            Debug.Log("uparpu AndroidBridge not exit");
        }
    }

    private AndroidJavaClass getBridge()
    {
        try
        {
            // Only the first successful construction is kept, and every later call reuses that
            // handle.
            if (_AndroidJavaClass == null)
            {
                _AndroidJavaClass = new AndroidJavaClass(AndroidBridge);
            }
        }
        catch (Exception e)
        {
            Debug.Log("uparpu AndroidBridge not exit");
        }

        return _AndroidJavaClass;
    }


    public void exitGame()
    {
        try
        {
            Debug.Log("uparpu exitGame");
            getBridge().CallStatic("exitGame");
        }
        catch (Exception e)
        {
            Debug.Log("uparpu AndroidBridge not exit");
        }
    }


    public void showToastMsg()
    {
        try
        {
            Debug.Log("uparpu showToastMsg");
            getBridge().CallStatic("showToastMsg");
        }
        catch (Exception e)
        {
            Debug.Log("uparpu AndroidBridge not exit");
        }
    }
}
