/*
 * Drives one shop row for a doge id. SetData loads the sprite and unlock info, prices the doge and
 * decides which buttons sit on screen. Show re-runs those checks and subscribes CheckCanBuy to
 * money changes until RemoveListener is called. Buttons are shown or hidden by moving them between
 * an on-screen and a far off-screen anchored position. Buying deducts the current price, records
 * the purchase, reprices, and spawns the doge, sometimes offering an upgrade. Rewarded ads either
 * spawn a free doge or set a discount flag that CostUpdate reads.
 */
using UnityEngine;
using UnityEngine.UI;


public class ShopElement : MonoBehaviour
{
    [SerializeField]
    private Image ImageDoge;
    [SerializeField]
    private Material MaterialSingleColor;

    [SerializeField]
    private Text TextCost;
    [SerializeField]
    private Image Image10PerTips;
    [SerializeField]
    private Image ImageUnlockDoge;
    [SerializeField]
    private Text TextUnlockLevel;

    [SerializeField]
    private Button ButtonBuy;
    [SerializeField]
    private RectTransform RectTransformButtonBuy;
    [SerializeField]
    private RectTransform RectTransformLockButton;
    [SerializeField]
    private RectTransform RectTransformButtonFree;
    [SerializeField]
    private RectTransform RectTransformButton10Per;

    /// <summary>
    /// The setter caps the cost at 999,999,999,999,999,999 and refreshes the price label on every
    /// assignment.
    /// </summary>
    private long nowcost;
    private long NowCost
    {
        get
        {
            return nowcost;
        }
        set
        {
            nowcost = value;
            if (nowcost >= 999999999999999999)
            {
                nowcost = 999999999999999999;
            }
            TextCost.text = UsefullMethod.MoneyString4Digit(nowcost);
        }
    }
    /// <summary>
    /// Multiplier for the ad discount: a base cost of 1,000 becomes 800.
    /// </summary>
    public const float DISCOUNT = 0.8F;

    public string ID
    {
        get;
        private set;
    }

    private void Start()
    {

    }

    public void SetData(string id)
    {
        ID = id;
        ImageDoge.sprite = ResourceStation.LoadAsset<Sprite>(eSourceDirectory.DogeSprite, TableStation.Load<DogeTable>().Name(ID));
        // Order matters: CheckUnlock ends in CheckCanBuy, which compares money with the NowCost
        // that CostUpdate has just set.
        CostUpdate();
        CheckUnlockNone();
        CheckHave();
        CheckUnlock();
        SetFreeOr10Per();
    }


    public void CostUpdate()
    {
        // The cost is computed as a float and truncated to long: 1,234 with the discount gives
        // 987.2 and then 987.
        float newCost = Singleton<PlayerDataSystem>.Instance.GetNewCost(ID);
        if (Singleton<PlayerDataSystem>.Instance.GetDogeBuyStates(ID).Is10Per)
        {
            newCost *= DISCOUNT;
            Image10PerTips.color = Color.white;
        }
        else
        {
            Image10PerTips.color = Color.clear;
        }
        NowCost = (long)newCost;
    }

    void CheckUnlockNone()
    {
        // A doge with no shop unlock requirement shows no unlock icon or level. Others show the
        // sprite of the doge that unlocks them, plus the level text.
        if (TableStation.Load<DogeTable>().IsNoneShopUnlock(ID))
        {
            ImageUnlockDoge.color = Color.clear;
            TextUnlockLevel.text = string.Empty;
        }
        else
        {
            string unlockName = TableStation.Load<DogeTable>().ShopUnLockName(ID);
            ImageUnlockDoge.sprite = ResourceStation.LoadAsset<Sprite>(eSourceDirectory.DogeSprite, unlockName);
            TextUnlockLevel.text = TableStation.Load<DogeTable>().ShopUnlockLevel(ID);
        }
    }
    void CheckHave()
    {
        // An owned doge shows its sprite unchanged; an unowned one gets the single-color material.
        if (Singleton<PlayerDataSystem>.Instance.IsHaveDoge(ID))
        {
            ImageDoge.material = null;
        }
        else
        {
            ImageDoge.material = MaterialSingleColor;
        }
    }


    Vector3 ButtonHidePos
    {
        get
        {
            // Parking a button 10,000 units to the right takes it off screen while it stays
            // active.
            return Vector2.right * 10000f;
        }
    }
    Vector3 ButtonShowPos
    {
        get
        {
            return Vector2.right * 260f;
        }
    }
    void CheckUnlock()
    {
        // With no unlock requirement, the buy button shows at once. Otherwise it waits until the
        // player owns the doge named by ShopUnlock, and the lock button shows until then.
        if (TableStation.Load<DogeTable>().IsNoneShopUnlock(ID))
        {
            ButtonBuy.interactable = true;
            RectTransformLockButton.anchoredPosition = ButtonHidePos;
            RectTransformButtonBuy.anchoredPosition = ButtonShowPos;
            CheckCanBuy();
            return;
        }

        if (Singleton<PlayerDataSystem>.Instance.IsHaveDoge(TableStation.Load<DogeTable>().ShopUnlock(ID)))
        {
            ButtonBuy.interactable = true;
            RectTransformLockButton.anchoredPosition = ButtonHidePos;
            RectTransformButtonBuy.anchoredPosition = ButtonShowPos;
        }
        else
        {
            ButtonBuy.interactable = false;
            RectTransformLockButton.anchoredPosition = ButtonShowPos;
            RectTransformButtonBuy.anchoredPosition = ButtonHidePos;
        }
        CheckCanBuy();
    }

    void SetFreeOr10Per()
    {
        // Free is offered for a level 1 doge once the player's top doge is level 6, or when this
        // doge's ShopFree entry names the top doge. A matching Shop10Per entry offers the discount
        // instead. The first matching case wins.
        if (TableStation.Load<DogeTable>().Level(ID) == 1 && TableStation.Load<DogeTable>().Level(Singleton<PlayerDataSystem>.Instance.GetMaxDogeID()) == 6)
        {
            SetFreeOr10Per(1);
        }
        else if (TableStation.Load<DogeTable>().ShopFree(ID) == Singleton<PlayerDataSystem>.Instance.GetMaxDogeID())
        {
            SetFreeOr10Per(1);
        }
        else if (TableStation.Load<DogeTable>().Shop10Per(ID) == Singleton<PlayerDataSystem>.Instance.GetMaxDogeID())
        {
            SetFreeOr10Per(2);
        }
        else
        {
            SetFreeOr10Per(0);
        }
    }

    /// <summary>
    /// State 0 hides both ad buttons, 1 shows Free, and 2 shows the discount button. State 2 only
    /// shows it if the discount trigger still matches and the discount has not already been taken;
    /// a taken discount hides it.
    /// </summary>
    void SetFreeOr10Per(byte state)
    {
        if (state == 0)
        {
            RectTransformButtonFree.anchoredPosition = ButtonHidePos;
            RectTransformButton10Per.anchoredPosition = ButtonHidePos;
        }
        else if (state == 1)
        {
            RectTransformButtonFree.anchoredPosition = Vector2.zero;
            RectTransformButton10Per.anchoredPosition = ButtonHidePos;
        }
        else if (state == 2)
        {
            // Re-checked here because DoBuy also requests state 2 directly.
            if (TableStation.Load<DogeTable>().Shop10Per(ID) == Singleton<PlayerDataSystem>.Instance.GetMaxDogeID())
            {
                if (Singleton<PlayerDataSystem>.Instance.GetDogeBuyStates(ID).Is10Per == false)
                {
                    RectTransformButtonFree.anchoredPosition = ButtonHidePos;
                    RectTransformButton10Per.anchoredPosition = Vector2.zero;
                }
                else
                {
                    RectTransformButton10Per.anchoredPosition = ButtonHidePos;
                }
            }
        }
    }

    void CheckCanBuy()
    {
        // A locked row stays disabled whatever the money. An unlocked row enables buying only when
        // money is at least NowCost.
        if (!Singleton<PlayerDataSystem>.Instance.IsHaveDoge(TableStation.Load<DogeTable>().ShopUnlock(ID)) && !TableStation.Load<DogeTable>().IsNoneShopUnlock(ID))
        {
            ButtonBuy.interactable = false;
            return;
        }
        bool canBuy = SingletonMono<ValueSystem>.Instance.Money >= NowCost;
        ButtonBuy.interactable = canBuy;
    }

    void AddListener()
    {
        // Show subscribes here and RemoveListener undoes it, so CheckCanBuy follows money changes
        // while the row is shown.
        SingletonMono<ValueSystem>.Instance.AddEventMoneyOnChange(CheckCanBuy);
    }
    public void RemoveListener()
    {
        SingletonMono<ValueSystem>.Instance.RemoveEventMoneyOnChange(CheckCanBuy);
    }



    float UpgradeProbability
    {
        get
        {
            return 0.2f;
        }
    }
    bool CanUpgrade
    {
        get
        {
            // A purchase qualifies with a 20% chance, and only when this doge's ShopUnlock is the
            // player's top doge. Each read of the property makes a new random draw.
            return Random.Range(0f, 1f) <= UpgradeProbability && TableStation.Load<DogeTable>().ShopUnlock(ID) == Singleton<PlayerDataSystem>.Instance.GetMaxDogeID();
        }
    }

    bool CanBuy
    {
        get
        {
            // When the board is full, reading CanBuy opens the no-space popup as a side effect.
            // Lacking money fails without any popup.
            if (SingletonMono<PlaceSystem>.Instance.IsFull())
            {
                UIStation.Canvas<PopupNoSpace>().Show();
                return false;
            }

            if (SingletonMono<ValueSystem>.Instance.Money < NowCost)
            {
                return false;
            }

            return true;
        }
    }



    //CallBack
    public void BuyDoge()
    {
        if (!CanBuy)
        {
            return;
        }

        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ShopMoneyBuy);

        // When the upgrade roll passes, the upgrade tip is handed DoBuy as its callback to finish
        // the purchase. Otherwise the purchase completes at once without an upgrade.
        if (CanUpgrade)
        {
            UIStation.Canvas<TipsAdsUpgrade>().Show(ID, DoBuy);
        }
        else
        {
            DoBuy(ID, false);
        }

        // For stage 3 the id is "Doge3_1"; buying that doge notifies the UI system.
        string stageDoge1ID = string.Format("Doge{0}_1", SingletonMono<GameSystem>.Instance.NowStage);
        if (ID == stageDoge1ID)
        {
            SingletonMono<UISystem>.Instance.CheckBuyDoge1();
        }
    }

    public void DoBuy(string id, bool isUpgrade)
    {
        // Money is taken at the current price before the buy count rises and the discount flag
        // clears. CostUpdate then reprices for the next purchase.
        SingletonMono<ValueSystem>.Instance.Money -= NowCost;
        Singleton<PlayerDataSystem>.Instance.AddDogeBuyStatesTime(id);
        Singleton<PlayerDataSystem>.Instance.SetDogeBuyStatesIs10Per(id, false);
        CostUpdate();
        CheckCanBuy();


        // An upgrade spawns the next doge in a gold box; a normal buy spawns the bought doge
        // without a box.
        if (isUpgrade)
        {
            string nextID = TableStation.Load<DogeTable>().Next(id);
            SingletonMono<CloneSystem>.Instance.CloneDoge(nextID, eBoxType.Gold);

        }
        else
        {
            SingletonMono<CloneSystem>.Instance.CloneDogeNoBox(id);
        }

        // After a purchase clears the discount, the discount button shows again if this doge is
        // still the discount offer.
        if (TableStation.Load<DogeTable>().Shop10Per(ID) == Singleton<PlayerDataSystem>.Instance.GetMaxDogeID())
        {
            SetFreeOr10Per(2);
        }
    }

    public void Show()
    {
        CheckUnlock();
        CheckHave();
        AddListener();
        SetFreeOr10Per();
    }

    public void WatchAdsForFree()
    {
        if (SingletonMono<PlaceSystem>.Instance.IsFull())
        {
            UIStation.Canvas<PopupNoSpace>().Show();
            return;
        }
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonYes);

        // In the editor the reward is granted at once without an ad; on devices it comes from an
        // ad callback.
        if (Application.isEditor)
        {
            DoFree();
        }
        else
        {
            // The AdMob path grants the reward through OnAdRewardedCallBack and the other path
            // through the display listener below. Analytics records the attempt only on these
            // device paths.
            if (SingletonMono<TestMode>.Instance.IsUseAdMob)
            {
                AdsCallBackClass adsCallBackClass = new AdsCallBackClass();
                adsCallBackClass.OnAdRewardedCallBack += DoFree;
                SingletonMono<AdsSystem>.Instance.ShowAdMobRewardBasedVideo(adsCallBackClass);
            }
            else
            {
                SingletonMono<AdsSystem>.Instance.ShowAds(FreeAdDisplayListener());
            }
            AnalyticsSystem.UseFree(ID);
        }
    }

    Heyzap.HZIncentivizedAd.AdDisplayListener FreeAdDisplayListener()
    {
        return delegate (string adState, string adTag)
        {
            Debug.Log("AdDisplayListener " + adState + " " + adTag);
            // Only the finished state grants the reward and calls SetAdsCDTarget; other states are
            // just logged.
            if (adState.Equals(AdsSystem.AUDIO_FINISHED))
            {
                DoFree();
                SingletonMono<AdsSystem>.Instance.SetAdsCDTarget();
            }
        };
    }

    void DoFree()
    {
        // Cloning is blocked from the reward until DelayDoFree has placed the free dog; an ad that
        // gives no reward leaves cloning as it was.
        SingletonMono<CloneSystem>.Instance.CanNotDoCloneTime = true;
        AnalyticsSystem.FinishUseFree(ID);
        ShopOpenTimes.Times = 0;
        StartCoroutine(DelayDoFree());
    }

    System.Collections.IEnumerator DelayDoFree()
    {
        // The short delay comes before refreshing the buttons, closing the shop popup, and
        // spawning the doge in a pink box.
        yield return new WaitForSeconds(0.1f);
        SetFreeOr10Per();

        UIStation.Canvas<PopupShop>().EscapeDo();
        SingletonMono<CloneSystem>.Instance.CloneDoge(ID, eBoxType.Pink);

        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.AdsFinish);

        yield return null;

        SingletonMono<CloneSystem>.Instance.CanNotDoCloneTime = false;
    }


    public void WatchAdsFor10Per()
    {
        // A discount already held cannot be gained again by watching another ad.
        if (Singleton<PlayerDataSystem>.Instance.GetDogeBuyStates(ID).Is10Per)
        {
            return;
        }

        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonYes);

        if (Application.isEditor)
        {
            Do10Per();
        }
        else
        {
            if (SingletonMono<TestMode>.Instance.IsUseAdMob)
            {
                AdsCallBackClass adsCallBackClass = new AdsCallBackClass();
                adsCallBackClass.OnAdRewardedCallBack += Do10Per;
                SingletonMono<AdsSystem>.Instance.ShowAdMobRewardBasedVideo(adsCallBackClass);
            }
            else
            {
                SingletonMono<AdsSystem>.Instance.ShowAds(Have10PerAdDisplayListener());
            }
            AnalyticsSystem.Use20Per(ID);
        }
    }


    Heyzap.HZIncentivizedAd.AdDisplayListener Have10PerAdDisplayListener()
    {
        return delegate (string adState, string adTag)
        {
            Debug.Log("AdDisplayListener " + adState + " " + adTag);
            if (adState.Equals(AdsSystem.AUDIO_FINISHED))
            {
                Do10Per();
                SingletonMono<AdsSystem>.Instance.SetAdsCDTarget();
            }
        };
    }
    void Do10Per()
    {
        AnalyticsSystem.FinishUse20Per(ID);
        // The flag stays in player data until the next DoBuy clears it, and CostUpdate applies it
        // at once.
        Singleton<PlayerDataSystem>.Instance.SetDogeBuyStatesIs10Per(ID, true);
        CostUpdate();
        SingletonMono<UISystem>.Instance.CheckBuyDoge1();
        SetFreeOr10Per();
        ShopOpenTimes.Times = 0;
        StartCoroutine(SingletonMono<GameSystem>.Instance.DelayPlayAdsSound());
    }
}
