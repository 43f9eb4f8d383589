/*
 * Boot step: the coroutine Start sets DPI and a 60 fps target, initializes Facebook if needed and
 * picks the language from the OS. It then loads player data, marks prefs as loaded and switches to
 * the scene given by PlayerPrefsSystem.GoToStage. Each yield return null pushes the next step one
 * frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AwakeSystem : MonoBehaviour
{
    IEnumerator Start()
    {
        DpiData.SetDPI();
        yield return null;
        Application.targetFrameRate = 60;
        yield return null;

        if (Facebook.Unity.FB.IsInitialized == false)
        {
            Facebook.Unity.FB.Init(null, null);
        }
        yield return null;

        CheckLanguage();
        yield return null;

        Singleton<PlayerDataSystem>.Instance.Load();
        yield return null;

        // Set only after Load returns, so code that checks IsLoaded finds player data already in
        // place.
        PlayerPrefsSystem.IsLoaded = true;
        yield return null;

        UnityEngine.SceneManagement.SceneManager.LoadScene(PlayerPrefsSystem.GoToStage);
    }

    void CheckLanguage()
    {
        // Runs on every launch and overwrites NowLanguage. Plain Chinese counts as traditional,
        // and any unlisted language falls back to English.
        switch (Application.systemLanguage)
        {
            // 中文
            case SystemLanguage.ChineseSimplified:
                PlayerPrefsSystem.NowLanguage = Language.ZH_CH;
                break;
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseTraditional:
                PlayerPrefsSystem.NowLanguage = Language.ZH_TW;
                break;
            case SystemLanguage.Japanese:
                PlayerPrefsSystem.NowLanguage = Language.JP;
                break;
            default:
                PlayerPrefsSystem.NowLanguage = Language.EN;
                break;
        }
    }

}
