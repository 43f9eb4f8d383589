using DG.Tweening;
using Heyzap;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offline-earnings tip: the money the racers made while away. Collect pays it, double pays it
/// twice after a rewarded ad, and the IAP button opens the IAP popup above it. Hidden by moving it
/// and its block far off screen, like the other tips.
/// </summary>
public class TipsOffline : GUIBase
{
    //連動物件
    //
    //這個 Tips 的 RectTransform
    [SerializeField] private RectTransform RectTransformThis = null;
    //那塊黑範圍
    [SerializeField] private RectTransform RectTransformBlock = null;
    [SerializeField] private Image ImageBlock = null;
    //離線收益金額
    [SerializeField] private Text TextMoney = null;
    //離線時間
    [SerializeField] private Text TextTime = null;
    //領取按鈕
    [SerializeField] private GameObject GameObjectButtonCollect = null;
    //看廣告雙倍按鈕
    [SerializeField] private GameObject GameObjectButtonDouble = null;
    //內購按鈕 (提升離線上限)
    [SerializeField] private GameObject GameObjectButtonIAP = null;

    public bool IsOpen { get; private set; }

    //這次的離線收益
    private long Money;

    private void Start()
    {
        EventTriggerListener.Get(this.GameObjectButtonCollect).onClick += this.ClickCollect;
        EventTriggerListener.Get(this.GameObjectButtonDouble).onClick += this.ClickDouble;
        EventTriggerListener.Get(this.GameObjectButtonIAP).onClick += this.ClickIAP;
    }

    public void Show(long money, int minutes)
    {
        //開啟自己
        base.Show();

        this.RectTransformThis.anchoredPosition = Vector2.zero;
        this.RectTransformBlock.anchoredPosition = Vector2.zero;

        //背景按暗
        this.ImageBlock.color = Color.clear;
        this.ImageBlock.DOFade(UISystem.ImageBlockAlpha, 0.25f);

        this.Money = money;
        this.TextMoney.text = UsefullMethod.MoneyString4Digit(this.Money);
        this.TextTime.text = UsefullMethod.TimeString(minutes * 60);

        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.Offline);

        this.IsOpen = true;
    }

    /// <summary>
    /// Used for the back key: collects the plain amount.
    /// </summary>
    public void EscapeDo()
    {
        this.ClickCollect(null);
    }

    private void ClickCollect(GameObject gameObjectClick)
    {
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonYes);
        SingletonMono<ValueSystem>.Instance.Money += this.Money;
        this.Hide();
    }

    private void ClickDouble(GameObject gameObjectClick)
    {
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonYes);

        // In the editor the reward is granted at once without showing an ad.
        if (Application.isEditor)
        {
            this.DoDouble();
        }
        else
        {
            if (SingletonMono<TestMode>.Instance.IsUseAdMob)
            {
                AdsCallBackClass adsCallBackClass = new AdsCallBackClass();
                adsCallBackClass.OnAdRewardedCallBack += this.DoDouble;
                SingletonMono<AdsSystem>.Instance.ShowAdMobRewardBasedVideo(adsCallBackClass);
            }
            else
            {
                SingletonMono<AdsSystem>.Instance.ShowAds(this.DoubleAdDisplayListener());
            }
            AnalyticsSystem.UseOfflineDouble();
        }
    }

    private HZIncentivizedAd.AdDisplayListener DoubleAdDisplayListener()
    {
        return delegate (string adState, string adTag)
        {
            Debug.Log("AdDisplayListener " + adState + " " + adTag);
            // Only the finished state doubles the money.
            if (adState.Equals(AdsSystem.AUDIO_FINISHED))
            {
                this.DoDouble();
                SingletonMono<AdsSystem>.Instance.SetAdsCDTarget();
            }
        };
    }

    private void DoDouble()
    {
        ShopOpenTimes.Times = 0;
        this.StartCoroutine(this.RunDelayDoDouble());
    }

    private IEnumerator RunDelayDoDouble()
    {
        // The short wait lets the ad callback return before the money is paid.
        yield return new WaitForSeconds(0.1f);
        AnalyticsSystem.FinishUseOfflineDouble();

        long doubleMoney = this.Money * 2;
        SingletonMono<ValueSystem>.Instance.Money += doubleMoney;
        this.StartCoroutine(SingletonMono<GameSystem>.Instance.DelayPlayAdsSound());
        this.Hide();
    }

    private void ClickIAP(GameObject gameObjectClick)
    {
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonYes);
        // Opened on the tips layer above this tip; closing it keeps this tip's idle state.
        UIStation.Canvas<PopupIAP>().Show(true);
    }

    private void Hide()
    {
        base.Hide();

        //秘密關閉
        this.RectTransformThis.anchoredPosition = Vector2.right * 10000f;
        this.RectTransformBlock.anchoredPosition = Vector2.right * 10000f;

        this.IsOpen = false;
    }
}
