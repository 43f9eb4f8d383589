/*
 * Runs the shop popup. On start it fills the scroll list with one element per shop-unlocked ID of
 * the current stage. It then opens and closes by moving its root between the origin and far
 * off-screen. Show and Hide call Show and RemoveListener on each element in turn. The static
 * ShopOpenTimes counter rises on each Show and is reset in Hide or after a rewarded upgrade; it
 * decides when closing the shop also shows an interstitial ad.
 */
using DG.Tweening;
using DragonBones;
using Heyzap;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupShop : GUIBase
{
    [SerializeField] private RectTransform RectTransformThis = null;
    [SerializeField] private Image ImageBlock = null;
    [SerializeField] private UnityArmatureComponent UnityArmatureComponentPopupBack = null;
    [SerializeField] private Text TextMoney = null;
    [SerializeField] private ScrollRect ScrollRectShop = null;
    [SerializeField] private GameObject PrefabShopElement = null;
    [SerializeField] private GameObject GameObjectButtonX = null;
    private bool IsRunCD;
    private bool IsCanShowAds;
    private List<ShopElement> ShopElements = new List<ShopElement>();
    public bool IsOpen { get; private set; }

    private void Start()
    {
        this.SetupPage();
        EventTriggerListener.Get(GameObjectButtonX).onClick += ClickClose;
        SingletonMono<ValueSystem>.Instance.AddEventMoneyOnChange(() => { this.TextMoney.text = UsefullMethod.MoneyString4Digit(SingletonMono<ValueSystem>.Instance.Money); });
    }

    private void SetupPage()
    {
        List<string> allID = TableStation.Load<DogeTable>().ListStageDogeID(SingletonMono<GameSystem>.Instance.NowStage);
        for (int i = 0; i < allID.Count; i++)
        {
            // An ID whose ShopUnlock value is "Nope" gets no element. The rest keep table order,
            // so index 0 is the first listed sellable ID.
            if (TableStation.Load<DogeTable>().ShopUnlock(allID[i]) != "Nope")
            {
                ShopElements.Add(Instantiate(PrefabShopElement, ScrollRectShop.content).GetComponent<ShopElement>());
                ShopElements[ShopElements.Count - 1].SetData(allID[i]);
            }
        }
        // After this frame the prefab no longer exists, so the list cannot be rebuilt from it
        // later.
        Destroy(PrefabShopElement);
    }

    public override void Show()
    {
        base.Show();

        RectTransformThis.anchoredPosition = Vector2.zero;
        ImageBlock.color = Color.clear;
        ImageBlock.DOFade(UISystem.ImageBlockAlpha, 0.25f);
        UnityArmatureComponentPopupBack.animation.Play("show", 1);
        UnityArmatureComponentPopupBack.animation.timeScale = 2;
        for (int i = 0; i < ShopElements.Count; i++)
            ShopElements[i].Show();
        // Every opening counts toward the interstitial threshold checked in Hide.
        ShopOpenTimes.Times++;
        IsOpen = true;
    }

    public void EscapeDo() { this.ClickClose(null); }
    private void ClickClose(GameObject gameObjectClick)
    {
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonNo);
        Hide();
    }

    private void Hide()
    {
        base.Hide();
        RectTransformThis.anchoredPosition = Vector2.right * 10000;
        IsOpen = false;
        GameSystem.Tutorial.FinishStep(eToturialStep.s12_OpenShop);
        for (int i = 0; i < ShopElements.Count; i++)
            ShopElements[i].RemoveListener();

        // On stage 1 or 2, unless that stage's double-profit flag is set, closing with a count of
        // 3 or more shows an interstitial and restarts the count. For example, Times 3 shows an ad
        // and becomes 0, while Times 2 does nothing; stage 3 never shows one here.
        if (SingletonMono<GameSystem>.Instance.NowStage == 1 && !PlayerPrefsSystem.Is2TimesProfit && ShopOpenTimes.Times >= 3)
        {
            SingletonMono<AdsSystem>.Instance.ShowAdMobInterstitialAd();
            ShopOpenTimes.Times = 0;
 
        }
        if (SingletonMono<GameSystem>.Instance.NowStage == 2 && !PlayerPrefsSystem.Is2TimesProfit_S2 && ShopOpenTimes.Times >= 3)
        {
            SingletonMono<AdsSystem>.Instance.ShowAdMobInterstitialAd();
            ShopOpenTimes.Times = 0;
 
        }
    }

    /// <summary>
    /// Assumes at least one element exists; with an empty list this index throws.
    /// </summary>
    public void Doge1CostUpdate() { ShopElements[0].CostUpdate(); }
}

public class ShopOpenTimes
{
    public static byte Times = 0;
}
