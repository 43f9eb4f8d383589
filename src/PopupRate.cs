/*
 * Rating prompt that opens the store page and reports the player's answer. Show returns at once if
 * PlayerPrefsSystem.IsRate is already set. Otherwise it opens like the other popups, shrinks the
 * five stars to nothing and starts two coroutines: one makes the doge anchor copy the rate back's
 * scale while the back animation plays, and the other pops the stars in one by one. Yes and X both
 * report the choice through SendAnalytics, which is keyed on the level of the player's highest
 * doge. Every Hide finishes the rate-popup tutorial step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class PopupRate : GUIBase
{
    [SerializeField]
    private RectTransform RectTransformThis;
    [SerializeField]
    private Image ImageBlock;
    [SerializeField]
    private DragonBones.UnityArmatureComponent UnityArmatureComponentPopupBack;
    [SerializeField]
    private RectTransform RectTransformRateBack, RectTransformDogeAnchor;
    [SerializeField]
    private GameObject GameObjectButtonYes, GameObjectButtonX;
    [SerializeField]
    private RectTransform[] RectTransformsStar = new RectTransform[5];

    public bool IsOpen { get; private set; }

    void Start()
    {
        EventTriggerListener.Get(GameObjectButtonYes).onClick += ClickYes;
        EventTriggerListener.Get(GameObjectButtonX).onClick += ClickX;
    }

    public override void Show()
    {
        // After the player accepts once, the popup never opens again and IsOpen stays false.
        if (PlayerPrefsSystem.IsRate) return;

        base.Show();
        RectTransformThis.anchoredPosition = Vector2.zero;
        ImageBlock.color = Color.clear;
        ImageBlock.DOFade(UISystem.ImageBlockAlpha, 0.25f);
        UnityArmatureComponentPopupBack.animation.Play("show", 1);
        UnityArmatureComponentPopupBack.animation.timeScale = 2;
        // Stars start at zero scale so that PlayStar grows them from nothing.
        RectTransformsStar[0].localScale = Vector3.zero;
        RectTransformsStar[1].localScale = Vector3.zero;
        RectTransformsStar[2].localScale = Vector3.zero;
        RectTransformsStar[3].localScale = Vector3.zero;
        RectTransformsStar[4].localScale = Vector3.zero;

        StartCoroutine(DogeUIRunScale());
        StartCoroutine(PlayStar());
        IsOpen = true;
    }

    private IEnumerator DogeUIRunScale()
    {
        while (true)
        {
            // The anchor copies the rate back's scale every frame until the armature stops
            // playing, then snaps to 1 so the doge ends at its normal size.
            RectTransformDogeAnchor.localScale = RectTransformRateBack.localScale;

            if (!UnityArmatureComponentPopupBack.animation.isPlaying)
            {
                RectTransformDogeAnchor.localScale = Vector3.one;
                break;
            }

            yield return null;
        }
    }

    private IEnumerator PlayStar()
    {
        // One cached WaitForSeconds is reused for each 0.15 s gap between stars.
        var wfs = new WaitForSeconds(0.15f);
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.Rate);
        // The first star starts 0.3 s after the sound, and each later one 0.15 s after the one
        // before: star 0 at 0.3 s and star 4 at 0.9 s.
        yield return new WaitForSeconds(0.3f);
        // Target scales of 0.6, 0.8, 1, 0.8 and 0.6 make the middle star the largest.
        RectTransformsStar[0].DOScale(Vector3.one * 0.6f, 0.1f);
        yield return wfs;

        RectTransformsStar[1].DOScale(Vector3.one * 0.8f, 0.1f);
        yield return wfs;

        RectTransformsStar[2].DOScale(Vector3.one * 1f, 0.1f);
        yield return wfs;

        RectTransformsStar[3].DOScale(Vector3.one * 0.8f, 0.1f);
        yield return wfs;

        RectTransformsStar[4].DOScale(Vector3.one * 0.6f, 0.1f);
        yield return wfs;
    }

    private void ClickYes(GameObject gameObjectClick)
    {
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonYes);

        Application.OpenURL("market://details?id=" + Application.identifier);
        // Setting IsRate makes every later Show return early.
        PlayerPrefsSystem.IsRate = true;
        SendAnalytics(true);

        // Hide runs 0.1 s later through a coroutine, not in this call.
        StartCoroutine(WaitToHide());
    }

    private IEnumerator WaitToHide()
    {
        yield return new WaitForSeconds(0.1f);
        Hide();
    }

    public void EscapeDo()
    {
        // Escape counts as declining: it plays the same sound, sends false to analytics and hides
        // the popup.
        ClickX(null);
    }

    private void ClickX(GameObject gameObjectClick)
    {
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonNo);
        SendAnalytics(false);
        Hide();
    }

    private void Hide()
    {
        base.Hide();
        RectTransformThis.anchoredPosition = Vector2.right * 10000;
        IsOpen = false;
        // This runs on both the Yes path and the X path, so the tutorial step is finished
        // whichever answer is given.
        GameSystem.Tutorial.FinishStep(eToturialStep.s13_RatePopup);
    }

    private void SendAnalytics(bool isRate)
    {
        string id = Singleton<PlayerDataSystem>.Instance.GetMaxDogeID();
        int idLevel = TableStation.Load<DogeTable>().Level(id);

        // Levels below 9 go to Rate1, exactly 9 to Rate2 and exactly 12 to Rate3; levels 10, 11
        // and above 12 send nothing. For example, a max-level-5 player who declines calls
        // Rate1(false).
        if (idLevel < 9)
        {
            AnalyticsSystem.Rate1(isRate);
        }
        else if (idLevel == 9)
        {
            AnalyticsSystem.Rate2(isRate);
        }
        else if (idLevel == 12)
        {
            AnalyticsSystem.Rate3(isRate);
        }
    }
}
