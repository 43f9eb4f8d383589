/*
 * Shows an offer to upgrade one doge by watching an ad, with a looping animation that swaps the
 * current doge for its next form. Show stores the ID and callback, builds both clones and starts
 * the loop. The ad button reaches DelayDoUpgrade through AdMob, a Heyzap listener, or directly in
 * the editor; the upgrade then stops the loop, plays the effect and passes true to the callback.
 * The close button passes false. Show must run before either button, since both call the stored
 * callback.
 */
using DG.Tweening;
using Heyzap;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TipsAdsUpgrade : GUIBase
{
    [SerializeField] private RectTransform RectTransformThis = null;
    [SerializeField] private RectTransform RectTransformBlock = null;
    [SerializeField] private Image ImageBlock = null;
    [SerializeField] private RectTransform RectTransformDogeAnchorOld = null;
    [SerializeField] private RectTransform RectTransformDogeAnchorNew = null;
    private GameObject CloneOldDoge = null;
    private GameObject CloneNewDoge = null;
    [SerializeField] private AnimationCurve AnimationCurveScale = null;
    [SerializeField] private AnimationCurve AnimationCurveMove = null;
    [SerializeField] private AnimationCurve AnimationCurveUpgradeScale = null;
    private const float DelayOldDoge = 0.5f;
    /// <summary>
    /// Delay before each swap back to the old doge; the swap to the new one waits TweenOnceTime
    /// instead.
    /// </summary>
    private const float DealyNewDoge = 0.75f;
    private const float TweenOnceTime = 0.5f;
    [SerializeField] private RectTransform RectTransformButtonAds = null;
    [SerializeField] private RectTransform RectTransformButtonX = null;
    [SerializeField] private ParticleSystem ParticleSystemAdsUpgrade = null;
    [SerializeField] private GameObject GameObjectButtonAds = null;
    [SerializeField] private GameObject GameObjectButtonX = null;

    public bool IsOpen { get; private set; }
    private string ID = string.Empty;
    public delegate void Callback(string id, bool isUpgrade);
    private Callback DoBuy = null;

    private void Start()
    {
        EventTriggerListener.Get(GameObjectButtonAds).onClick += ClickAds;
        EventTriggerListener.Get(GameObjectButtonX).onClick += ClickX;
    }

    public void Show(string id, Callback callback)
    {
        RectTransformThis.anchoredPosition = Vector2.zero;
        RectTransformBlock.anchoredPosition = Vector2.zero;
        ImageBlock.color = Color.clear;
        ImageBlock.DOFade(UISystem.ImageBlockAlpha, 0.25f);
        RectTransformButtonAds.anchoredPosition = Vector2.up * -430;
        RectTransformButtonX.anchoredPosition = Vector2.up * -700;
        this.ID = id;
        this.DoBuy = callback;
        // Clones from a previous Show are destroyed first, so each anchor ends up with only the
        // freshly loaded doge.
        if (CloneOldDoge != null) Destroy(CloneOldDoge);
        if (CloneNewDoge != null) Destroy(CloneNewDoge);
        CloneOldDoge = ResourceStation.Load(eSourceDirectory.Share, TableStation.Load<DogeTable>().Name(ID), RectTransformDogeAnchorOld);
        // The new anchor holds the doge named by NextName for this ID and starts at scale zero, so
        // only the old doge shows at first.
        CloneNewDoge = ResourceStation.Load(eSourceDirectory.Share, TableStation.Load<DogeTable>().NextName(ID), RectTransformDogeAnchorNew);
        RectTransformDogeAnchorOld.anchoredPosition = Vector2.zero;
        RectTransformDogeAnchorNew.anchoredPosition = Vector2.zero;
        RectTransformDogeAnchorOld.localScale = Vector3.one;
        RectTransformDogeAnchorNew.localScale = Vector3.zero;
        GameObjectButtonAds.SetActive(false);
        GameObjectButtonAds.SetActive(true);
        PlaySwtichToNew();
        IsOpen = true;
    }

    /// <summary>
    /// This method and PlaySwitchToOld call each other through OnComplete, which makes an endless
    /// loop. After 0.5 s the old doge shrinks toward x -150 while the new one grows at x 150. After
    /// 0.75 s they reverse, for a 2.25 s cycle. Only DOKill in DoUpgrade or Hide stops it, since a
    /// killed tween does not fire OnComplete.
    /// </summary>
    private void PlaySwtichToNew()
    {
        // The growing doge is made the last sibling so it draws on top of the shrinking one.
        RectTransformDogeAnchorOld.SetAsFirstSibling();
        RectTransformDogeAnchorNew.SetAsLastSibling();
        RectTransformDogeAnchorOld.DOScale(Vector3.zero, TweenOnceTime).SetDelay(TweenOnceTime).SetEase(AnimationCurveScale).OnComplete(PlaySwitchToOld);
        RectTransformDogeAnchorNew.DOScale(Vector3.one, TweenOnceTime).SetDelay(TweenOnceTime).SetEase(AnimationCurveScale);
        RectTransformDogeAnchorOld.DOAnchorPos(Vector2.right * -150, TweenOnceTime).SetDelay(TweenOnceTime).SetEase(AnimationCurveMove);
        RectTransformDogeAnchorNew.DOAnchorPos(Vector2.right * 150, TweenOnceTime).SetDelay(TweenOnceTime).SetEase(AnimationCurveMove);
    }

    private void PlaySwitchToOld()
    {
        RectTransformDogeAnchorOld.SetAsLastSibling();
        RectTransformDogeAnchorNew.SetAsFirstSibling();
        RectTransformDogeAnchorOld.DOScale(Vector3.one, TweenOnceTime).SetDelay(DealyNewDoge).SetEase(AnimationCurveScale).OnComplete(PlaySwtichToNew);
        RectTransformDogeAnchorNew.DOScale(Vector3.zero, TweenOnceTime).SetDelay(DealyNewDoge).SetEase(AnimationCurveScale);
        RectTransformDogeAnchorOld.DOAnchorPos(Vector2.right * 150, TweenOnceTime).SetDelay(DealyNewDoge).SetEase(AnimationCurveMove);
        RectTransformDogeAnchorNew.DOAnchorPos(Vector2.right * -150, TweenOnceTime).SetDelay(DealyNewDoge).SetEase(AnimationCurveMove);
    }

    private void ClickAds(GameObject gameObjectClick)
    {
        // Does nothing, not even the sound, while PlaceSystem reports full.
        if (SingletonMono<PlaceSystem>.Instance.IsFull()) return;
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonYes);
        // In the editor the upgrade runs at once, with no ad and no UseAdsUpgrade analytics call.
        if (Application.isEditor)
        {
            DelayDoUpgrade();
        }
        else
        {
            if (SingletonMono<TestMode>.Instance.IsUseAdMob)
            {
                AdsCallBackClass adsEvent = new AdsCallBackClass();
                adsEvent.OnAdRewardedCallBack = DelayDoUpgrade;
                SingletonMono<AdsSystem>.Instance.ShowAdMobRewardBasedVideo(adsEvent);
            }
            else
            {
                SingletonMono<AdsSystem>.Instance.ShowAds(DogeUpgradeAdDisplayListener());
            }
            AnalyticsSystem.UseAdsUpgrade(ID);
        }
    }

    private HZIncentivizedAd.AdDisplayListener DogeUpgradeAdDisplayListener()
    {
        return delegate (string adState, string adTag)
        {
            Debug.Log("AdDisplayListener " + adState + " " + adTag);
            // Only the AUDIO_FINISHED state grants the upgrade and starts the ads cooldown; any
            // other state is just logged.
            if (adState.Equals(AdsSystem.AUDIO_FINISHED))
            {
                DelayDoUpgrade();
                SingletonMono<AdsSystem>.Instance.SetAdsCDTarget();
            }
        };
    }

    private void DelayDoUpgrade()
    {
        // Resetting the shop's open counter means the shop close in RunUpgrade cannot show an
        // interstitial, since the shop's Hide needs a count of at least 3.
        ShopOpenTimes.Times = 0;
        StartCoroutine(RunDelayDoUpgrade());
    }

    private IEnumerator RunDelayDoUpgrade()
    {
        yield return new WaitForSeconds(0.1f);
        AnalyticsSystem.FinishUseAdsUpgrade(ID);
        DoUpgrade();
    }

    private void DoUpgrade()
    {
        // Stops the swap loop and snaps back to the start pose, with the old doge shown and the
        // new one hidden, so the upgrade plays from a known state. Both buttons move off-screen so
        // they cannot be pressed during it.
        RectTransformDogeAnchorOld.DOKill();
        RectTransformDogeAnchorNew.DOKill();
        RectTransformDogeAnchorOld.SetAsFirstSibling();
        RectTransformDogeAnchorNew.SetAsLastSibling();
        RectTransformDogeAnchorOld.anchoredPosition = Vector2.zero;
        RectTransformDogeAnchorNew.anchoredPosition = Vector2.zero;
        RectTransformDogeAnchorOld.localScale = Vector3.one;
        RectTransformDogeAnchorNew.localScale = Vector3.zero;
        RectTransformButtonAds.anchoredPosition = Vector2.right * 10000;
        RectTransformButtonX.anchoredPosition = Vector2.right * 10000;
        StartCoroutine(RunUpgrade());
        StartCoroutine(SingletonMono<GameSystem>.Instance.DelayPlayAdsSound());
    }

    private IEnumerator RunUpgrade()
    {
        yield return new WaitForSeconds(0.5f);
        // The callback gets true half a second in, before the visual upgrade plays.
        this.DoBuy(ID, true);

        yield return null;
        RectTransformDogeAnchorOld.DOShakePosition(0.25f, Vector3.one * 25);
        yield return new WaitForSeconds(0.25f);
        ParticleSystemAdsUpgrade.Play();
        RectTransformDogeAnchorOld.DOScale(Vector3.zero, 0.5f);
        RectTransformDogeAnchorNew.DOScale(Vector3.one, 0.5f).SetEase(AnimationCurveUpgradeScale);
        // One more second passes after the 0.5 s grow; the whole sequence takes about 2.25 s after
        // the 0.1 s delay before it.
        yield return new WaitForSeconds(1.5f);
        // Closes the shop too if it is open, then this popup.
        if (UIStation.Canvas<PopupShop>().IsOpen) UIStation.Canvas<PopupShop>().EscapeDo();
        Hide();
    }

    public void EscapeDo() { this.ClickX(null); }
    private void ClickX(GameObject gameObjectClick)
    {
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonNo);
        // Reports a declined upgrade to the stored callback, which only Show sets.
        DoBuy(ID, false);
        Hide();
    }

    public void Hide()
    {
        RectTransformThis.anchoredPosition = Vector2.right * 10000;
        RectTransformBlock.anchoredPosition = Vector2.right * 10000;
        // Killing the tweens ends the swap loop while the popup is hidden.
        RectTransformDogeAnchorOld.DOKill();
        RectTransformDogeAnchorNew.DOKill();
        IsOpen = false;
    }
}
