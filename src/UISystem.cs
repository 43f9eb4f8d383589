using Heyzap;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The stage's heads-up display: the buy, shop, album, option, IAP, speed-up and switch-stage
/// buttons, the sell area shown while a sellable dog is pressed, and the group the floating money
/// labels live in. HUD buttons are shown and hidden with SetActive; popups keep their own
/// off-screen hiding.
/// </summary>
public class UISystem : SingletonMono<UISystem>
{
    /// <summary>
    /// Alpha every popup and tip fades its black block to when it opens.
    /// </summary>
    public const float ImageBlockAlpha = 0.75f;

    // Best-dog levels that open the buttons on stage 1 (same values as TutorialSystem).
    private const int OpenSpeed_MaxDogeLv = 4;
    private const int OpenShop_MaxDogeLv = 6;
    private const int OpenIAP_MaxDogeLv = 7;
    private const int SwitchStage_MaxDogeLv = 13;

    //連動物件
    //
    //購買 Lv.1 狗的按鈕
    [SerializeField] private GameObject GameObjectButtonBuy = null;
    //購買按鈕上的價格
    [SerializeField] private Text TextBuyCost = null;

    //商店按鈕
    [SerializeField] private GameObject GameObjectButtonShop = null;
    //商店按鈕上的提示 (有新狗可買)
    [SerializeField] private GameObject GameObjectShopTips = null;

    //相簿按鈕
    [SerializeField] private GameObject GameObjectButtonAlbum = null;

    //選項按鈕
    [SerializeField] private GameObject GameObjectButtonOption = null;

    //內購按鈕
    [SerializeField] private GameObject GameObjectButtonIAP = null;

    //加速按鈕
    [SerializeField] private GameObject GameObjectButtonSpeedUp = null;
    //加速按鈕上的影片圖示 (有網路時)
    [SerializeField] private GameObject GameObjectSpeedVedioIcon = null;

    //切換關卡按鈕
    [SerializeField] private GameObject GameObjectButtonSwitchStage = null;
    //切換關卡按鈕上的提示 (另一關離線收益已滿)
    [SerializeField] private GameObject GameObjectOfflineFullTips = null;

    //賣狗區 (世界座標物件，身上有 BoxCollider2D)
    [SerializeField] private GameObject GameObjectRemoveDoge = null;
    [SerializeField] private BoxCollider2D BoxCollider2DRemoveDoge = null;

    //新手手指指向按鈕時的世界座標點，買狗時狗也從購買點飛入
    [SerializeField] private Transform TransformFingerOnButtonBuy = null;
    [SerializeField] private Transform TransformFingerOnButtonShop = null;
    [SerializeField] private Transform TransformFingerOnButtonSwitch = null;

    //飄錢 UI 的父物件
    public RectTransform RectTransformGetMoneyUIGroup = null;

    //第一關新手教學中，只開放購買按鈕
    private bool IsTutorialing;
    //新手教學的購買步驟是否可以按購買
    private bool IsTutorialBuy;
    //賣狗區是否顯示中
    private bool IsShowRemoveDoge;

    public Vector3 FingerOnButtonBuyPos { get { return TransformFingerOnButtonBuy.position; } }
    public Vector3 FingerOnButtonShopPos { get { return TransformFingerOnButtonShop.position; } }
    public Vector3 FingerOnButtonSwitchPos { get { return TransformFingerOnButtonSwitch.position; } }

    private void Start()
    {
        EventTriggerListener.Get(this.GameObjectButtonBuy).onClick += this.ClickBuy;
        EventTriggerListener.Get(this.GameObjectButtonShop).onClick += this.ClickShop;
        EventTriggerListener.Get(this.GameObjectButtonAlbum).onClick += this.ClickAlbum;
        EventTriggerListener.Get(this.GameObjectButtonOption).onClick += this.ClickOption;
        EventTriggerListener.Get(this.GameObjectButtonIAP).onClick += this.ClickIAP;
        EventTriggerListener.Get(this.GameObjectButtonSpeedUp).onClick += this.ClickSpeedUp;
        EventTriggerListener.Get(this.GameObjectButtonSwitchStage).onClick += this.ClickSwitchStage;

        //賣狗區預設隱藏
        this.HideRemoveDoge();

        // A stage started without loaded data goes back to scene 0 (GameSystem), so nothing is read.
        if (!PlayerPrefsSystem.IsLoaded)
        {
            return;
        }

        this.CheckBuyDoge1();
    }

    #region Popup

    public bool HavePopupOrTipsShow()
    {
        return SingletonMono<UIStation>.Instance.IsOpen();
    }

    public void DoPopupOrTipsEscapeDo()
    {
        SingletonMono<UIStation>.Instance.DoPopupOrTipsEscapeDo();
    }

    #endregion Popup

    #region Button State

    private int NowStage { get { return SingletonMono<GameSystem>.Instance.NowStage; } }

    private int MaxDogeLevel
    {
        get { return TableStation.Load<DogeTable>().Level(Singleton<PlayerDataSystem>.Instance.GetMaxDogeID()); }
    }

    /// <summary>
    /// Stage 2 offers every button. On stage 1 the shop opens at best dog 6 (or once the shop step
    /// is done), the IAP button at the rating step, speed-up at 4 and the switch at 13.
    /// </summary>
    private bool CanShowShop
    {
        get
        {
            if (this.NowStage != 1) return true;
            if (Singleton<PlayerDataSystem>.Instance.CurrStep > eToturialStep.s12_OpenShop) return true;
            return this.MaxDogeLevel >= OpenShop_MaxDogeLv;
        }
    }

    private bool CanShowIAP
    {
        get
        {
            if (this.NowStage != 1) return true;
            var step = Singleton<PlayerDataSystem>.Instance.CurrStep;
            if (step > eToturialStep.s13_RatePopup) return true;
            return step == eToturialStep.s13_RatePopup && this.MaxDogeLevel >= OpenIAP_MaxDogeLv;
        }
    }

    /// <summary>
    /// Called by TutorialSystem.Start: sets every button from the saved progress.
    /// </summary>
    public void CheckButtonStatus()
    {
        this.IsTutorialing = !Singleton<PlayerDataSystem>.Instance.IsFinish_One_Stage;

        this.GameObjectButtonBuy.SetActive(true);
        this.GameObjectButtonAlbum.SetActive(!this.IsTutorialing);
        this.GameObjectButtonOption.SetActive(!this.IsTutorialing);
        this.GameObjectButtonShop.SetActive(!this.IsTutorialing && this.CanShowShop);
        this.GameObjectButtonIAP.SetActive(!this.IsTutorialing && this.CanShowIAP);
        this.GameObjectButtonSpeedUp.SetActive(!this.IsTutorialing && (this.NowStage != 1 || this.MaxDogeLevel >= OpenSpeed_MaxDogeLv));
        this.GameObjectButtonSwitchStage.SetActive(!this.IsTutorialing && (this.NowStage != 1 || this.MaxDogeLevel >= SwitchStage_MaxDogeLv));
        if (this.IsTutorialing)
        {
            this.GameObjectShopTips.SetActive(false);
        }

        this.CheckBuyDoge1();
    }

    /// <summary>
    /// During the first-stage tutorial only the buy button is offered, and the finger of the
    /// current buy step points at it. Ending the tutorial brings the other buttons back.
    /// </summary>
    public void TutorialingSet(bool isTutorialing)
    {
        this.IsTutorialing = isTutorialing;

        if (isTutorialing)
        {
            this.GameObjectButtonBuy.SetActive(true);
            this.GameObjectButtonShop.SetActive(false);
            this.GameObjectShopTips.SetActive(false);
            this.GameObjectButtonAlbum.SetActive(false);
            this.GameObjectButtonOption.SetActive(false);
            this.GameObjectButtonIAP.SetActive(false);
            this.GameObjectButtonSpeedUp.SetActive(false);
            this.GameObjectButtonSwitchStage.SetActive(false);

            var step = Singleton<PlayerDataSystem>.Instance.CurrStep;
            if (step == eToturialStep.s1_Buy_1stDog || step == eToturialStep.s2_Buy_2ndDog)
            {
                this.SetTutorialBuy(true);
                GameSystem.Tutorial.ShowTutorial(step, this.FingerOnButtonBuyPos, true);
            }
        }
        else
        {
            this.SetTutorialBuy(false);
            this.CheckButtonStatus();
        }
    }

    /// <summary>
    /// Opens the buy button for one tutorial purchase; the purchase closes it again until the dog
    /// has landed and the next buy step shows.
    /// </summary>
    public void SetTutorialBuy(bool isTutorialBuy)
    {
        this.IsTutorialBuy = isTutorialBuy;
    }

    public void CheckButtonShop()
    {
        if (this.CanShowShop)
        {
            this.ShowButtonShop();
        }
    }

    public void ShowButtonShop()
    {
        if (this.IsTutorialing) return;
        this.GameObjectButtonShop.SetActive(true);
    }

    public void ShowShopTips()
    {
        if (this.IsTutorialing) return;
        this.GameObjectShopTips.SetActive(true);
    }

    public void ShowButtonIAP()
    {
        if (this.IsTutorialing) return;
        this.GameObjectButtonIAP.SetActive(true);
    }

    public void ActiveButtonSpeedUp(bool isActive)
    {
        this.GameObjectButtonSpeedUp.SetActive(isActive && !this.IsTutorialing);
    }

    public void ActiveButtonSwitchStage(bool isActive)
    {
        this.GameObjectButtonSwitchStage.SetActive(isActive && !this.IsTutorialing);
    }

    public void ShowSpeedVedioIcon(bool isShow)
    {
        this.GameObjectSpeedVedioIcon.SetActive(isShow);
    }

    public void ShowOfflineFullTips()
    {
        this.GameObjectOfflineFullTips.SetActive(true);
    }

    public void HideOfflineFullTips()
    {
        this.GameObjectOfflineFullTips.SetActive(false);
    }

    #endregion Button State

    #region Remove Doge

    public void ShowRemoveDoge()
    {
        this.IsShowRemoveDoge = true;
        this.GameObjectRemoveDoge.SetActive(true);
    }

    public void HideRemoveDoge()
    {
        this.IsShowRemoveDoge = false;
        this.GameObjectRemoveDoge.SetActive(false);
    }

    /// <summary>
    /// True only while the sell area is shown (a sellable dog is pressed) and the pointer is over
    /// its collider.
    /// </summary>
    public bool IsMouseOnRemoveDoge()
    {
        if (!this.IsShowRemoveDoge)
        {
            return false;
        }

        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        return this.BoxCollider2DRemoveDoge.OverlapPoint(pos);
    }

    public Vector3 RemoveDogePos()
    {
        return this.GameObjectRemoveDoge.transform.position;
    }

    #endregion Remove Doge

    #region Buy Doge 1

    private string Doge1ID
    {
        get { return TableStation.Load<DogeTable>().Level1Doge(this.NowStage); }
    }

    private long Doge1Cost
    {
        get
        {
            float newCost = Singleton<PlayerDataSystem>.Instance.GetNewCost(this.Doge1ID);
            if (Singleton<PlayerDataSystem>.Instance.GetDogeBuyStates(this.Doge1ID).Is10Per)
            {
                newCost *= ShopElement.DISCOUNT;
            }
            long cost = (long)newCost;
            if (cost >= UsefullMethod.MAX_MONEY)
            {
                cost = UsefullMethod.MAX_MONEY;
            }
            return cost;
        }
    }

    /// <summary>
    /// Refreshes the price on the buy button (after any level-1 purchase, here or in the shop).
    /// </summary>
    public void CheckBuyDoge1()
    {
        this.TextBuyCost.text = UsefullMethod.MoneyString4Digit(this.Doge1Cost);
    }

    private bool IsTutorialBuyStep
    {
        get
        {
            var step = Singleton<PlayerDataSystem>.Instance.CurrStep;
            return step == eToturialStep.s1_Buy_1stDog || step == eToturialStep.s2_Buy_2ndDog;
        }
    }

    /// <summary>
    /// Buys the stage's level-1 dog at its shop row's price, paid and recorded as the shop does it.
    /// </summary>
    private void ClickBuy(GameObject gameObjectClick)
    {
        if (this.HavePopupOrTipsShow())
        {
            return;
        }

        //教學中不能買的步驟
        if (Singleton<PlayerDataSystem>.Instance.CantBuyDoge)
        {
            return;
        }

        bool isTutorialBuyStep = this.IsTutorialBuyStep;
        //教學的購買步驟，一次只能買一隻
        if (isTutorialBuyStep && !this.IsTutorialBuy)
        {
            return;
        }

        //滿了
        if (SingletonMono<PlaceSystem>.Instance.IsFull())
        {
            UIStation.Canvas<PopupNoSpace>().Show();
            return;
        }

        string id = this.Doge1ID;
        long cost = this.Doge1Cost;
        //錢不夠
        if (SingletonMono<ValueSystem>.Instance.Money < cost)
        {
            SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonNo);
            return;
        }

        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ShopMoneyBuy);

        SingletonMono<ValueSystem>.Instance.Money -= cost;
        Singleton<PlayerDataSystem>.Instance.AddDogeBuyStatesTime(id);
        Singleton<PlayerDataSystem>.Instance.SetDogeBuyStatesIs10Per(id, false);

        if (isTutorialBuyStep)
        {
            this.SetTutorialBuy(false);
            int placeIdx = Singleton<PlayerDataSystem>.Instance.CurrStep == eToturialStep.s1_Buy_1stDog ? 0 : 1;
            SingletonMono<CloneSystem>.Instance.TutorialDoge1MoveIn(this.BuyStartPos, placeIdx);
        }
        else
        {
            SingletonMono<CloneSystem>.Instance.CloneDoge1MoveIn(this.BuyStartPos);
        }

        UIStation.Canvas<PopupShop>().Doge1CostUpdate();
        this.CheckBuyDoge1();
    }

    //狗從購買按鈕飛入
    private Vector3 BuyStartPos
    {
        get
        {
            Vector3 pos = this.TransformFingerOnButtonBuy.position;
            pos.z = 0;
            return pos;
        }
    }

    #endregion Buy Doge 1

    #region Buttons

    private void ClickShop(GameObject gameObjectClick)
    {
        if (this.HavePopupOrTipsShow())
        {
            return;
        }

        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonYes);
        this.GameObjectShopTips.SetActive(false);
        UIStation.Canvas<PopupShop>().Show();
    }

    private void ClickAlbum(GameObject gameObjectClick)
    {
        if (this.HavePopupOrTipsShow())
        {
            return;
        }

        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonYes);
        UIStation.Canvas<PopupAlbum>().Show();
    }

    private void ClickOption(GameObject gameObjectClick)
    {
        if (this.HavePopupOrTipsShow())
        {
            return;
        }

        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonYes);
        UIStation.Canvas<PopupOption>().Show();
    }

    private void ClickIAP(GameObject gameObjectClick)
    {
        if (this.HavePopupOrTipsShow())
        {
            return;
        }

        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonYes);
        UIStation.Canvas<PopupIAP>().Show();
    }

    /// <summary>
    /// Watches a rewarded ad for 150 s of double speed and income (GameSystem.AddSpeedUpEndTime).
    /// </summary>
    private void ClickSpeedUp(GameObject gameObjectClick)
    {
        if (this.HavePopupOrTipsShow())
        {
            return;
        }

        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonYes);
        AnalyticsSystem.UseSpeedUp();

        // In the editor the reward is granted at once without showing an ad.
        if (Application.isEditor)
        {
            SingletonMono<GameSystem>.Instance.AddSpeedUpEndTime();
        }
        else
        {
            if (SingletonMono<TestMode>.Instance.IsUseAdMob)
            {
                AdsCallBackClass adsCallBackClass = new AdsCallBackClass();
                adsCallBackClass.OnAdRewardedCallBack += SingletonMono<GameSystem>.Instance.AddSpeedUpEndTime;
                SingletonMono<AdsSystem>.Instance.ShowAdMobRewardBasedVideo(adsCallBackClass);
            }
            else
            {
                SingletonMono<AdsSystem>.Instance.ShowAds(this.SpeedUpAdDisplayListener());
            }
        }
    }

    private HZIncentivizedAd.AdDisplayListener SpeedUpAdDisplayListener()
    {
        return delegate (string adState, string adTag)
        {
            Debug.Log("AdDisplayListener " + adState + " " + adTag);
            // Only the finished state grants the speed-up.
            if (adState.Equals(AdsSystem.AUDIO_FINISHED))
            {
                SingletonMono<GameSystem>.Instance.AddSpeedUpEndTime();
                SingletonMono<AdsSystem>.Instance.SetAdsCDTarget();
            }
        };
    }

    /// <summary>
    /// Saves this stage, closes the curtain and opens the other stage.
    /// </summary>
    private void ClickSwitchStage(GameObject gameObjectClick)
    {
        if (this.HavePopupOrTipsShow())
        {
            return;
        }

        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonYes);

        GameSystem.Tutorial.FinishStep(eToturialStep.s14_OpenStage2);
        SingletonMono<GameSystem>.Instance.ClosePauseSave();

        int otherStage = this.NowStage == 1 ? 2 : 1;
        SingletonMono<SwitchStageObject>.Instance.ShowObject(() =>
        {
            PlayerPrefsSystem.GoToStage = otherStage;
            SceneManager.LoadScene(otherStage);
        });
    }

    #endregion Buttons
}
