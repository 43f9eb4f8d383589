/*
 * Presents a purchase popup for three tiered profit multipliers, with product IDs chosen by the
 * stage read at Start: plain IDs for stage 1 and IDs ending in b for stage 2. Show fades in the
 * backdrop, hides the highlight groups, picks a sorting layer and refreshes each tier's price,
 * check mark and button. It then chooses a tier picture from the owned receipts and starts a
 * coroutine that waits for the back animation before popping in the highlight for the next tier to
 * buy. Each buy button ignores an owned tier; otherwise it requests the purchase with a callback
 * that sets the matching PlayerPrefsSystem flag only if a receipt now exists, refreshes the
 * display and asks GameSystem to recompute money per second. Closing plays a sound and moves the
 * popup off-screen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Adds a Show with an optional flag and a private Hide that checks TipsOffline before calling
/// GUIBase's Hide.
/// </summary>
public class PopupIAP : GUIBase
{
    //連動物件
    //
    //這個 Popup 的 RectTransform
    [SerializeField]
    private RectTransform RectTransformThis;

    //那塊黑範圍
    [SerializeField]
    private Image ImageBlock;

    //這個 Popup 的 Dragon 元件
    [SerializeField]
    private DragonBones.UnityArmatureComponent UnityArmatureComponentPopupBack;

    //這個 Popup 下的 Canvas
    [SerializeField]
    private Canvas CanvasIAP;

    //IAP 的圖片 Off 型態
    [SerializeField]
    private RectTransform RectTransformImage2XPicture;

    //IAP 的圖片 Finish 2 型態
    [SerializeField]
    private RectTransform RectTransformImage4XPicture;

    //IAP 的圖片 Finish 3 型態
    [SerializeField]
    private RectTransform RectTransformImage8XPicture;

    //limited 的張貼群組，按就了會 Hide
    [SerializeField]
    private RectTransform RectTransformMaxAwayGroup2X;

    //limited 的張貼群組，一樣因為按了會 Hide
    [SerializeField]
    private RectTransform RectTransformMaxAwayGroup4X;

    //limited 的張貼群組，一樣因為按了會 Hide
    [SerializeField]
    private RectTransform RectTransformMaxAwayGroup8X;

    //No Ads 標題群組
    [SerializeField]
    private RectTransform RectTransformNoAdsGroup;

    //最大化曲線
    [SerializeField]
    private AnimationCurve AnimationCurveMaxAway;

    //Buy2X 金額
    [SerializeField]
    private Text Text2XPrice;

    //Buy2X 已達成圖示
    [SerializeField]
    private Image Image2XCheck;

    //Buy2X 按鈕圖示
    [SerializeField]
    private Image ImageButtonBuy2X;

    //Buy4X 金額
    [SerializeField]
    private Text Text4XPrice;

    //Buy4X 已達成圖示
    [SerializeField]
    private Image Image4XCheck;

    //Buy4X 按鈕圖示
    [SerializeField]
    private Image ImageButtonBuy4X;

    //Buy8X 金額
    [SerializeField]
    private Text Text8XPrice;

    //Buy8X 已達成圖示
    [SerializeField]
    private Image Image8XCheck;

    //Buy8X 按鈕圖示
    [SerializeField]
    private Image ImageButtonBuy8X;

    //產出比例
    [SerializeField]
    private Text TextCurrency;

    //Buy 2X 實體
    [SerializeField]
    private GameObject ButtonBuy2X;

    //Buy 4X 實體
    [SerializeField]
    private GameObject ButtonBuy4X;

    //Buy 8X 實體
    [SerializeField]
    private GameObject ButtonBuy8X;

    //按 X 的實體
    [SerializeField]
    private GameObject ButtonX;

    //這場的 Stage
    private int NowStage;

    //是否開啟中的聲明
    public bool IsOpen { get; private set; }

    /// <summary>
    /// NowStage is captured once here, so every later product-ID choice uses the stage as it was at
    /// Start. For any value other than 1 or 2, no branch matches: pictures and highlights are left
    /// as they were, and the buy buttons only play the sound.
    /// </summary>
    private void Start()
    {
        //註冊這個 Popup 的實體上關閉的方法
        EventTriggerListener.Get(this.ButtonX).onClick += this.ClickX;
        //註冊這個 Popup 的實體上購買雙倍收益 1 的方法
        EventTriggerListener.Get(this.ButtonBuy2X).onClick += this.ClickBuy2X;
        //註冊這個 Popup 的實體上購買雙倍收益 2 的方法
        EventTriggerListener.Get(this.ButtonBuy4X).onClick += this.ClickBuy4X;
        //註冊這個 Popup 的實體上購買雙倍收益 3 的方法
        EventTriggerListener.Get(this.ButtonBuy8X).onClick += this.ClickBuy8X;

        //取得系統現在位於哪個關卡
        this.NowStage = SingletonMono<GameSystem>.Instance.NowStage;
    }

    //舊製觸發式開啟傳入 isUseOfflineOpen 是 true
    //新制非觸發式開啟傳入 isUseOfflineOpen 是 false
    public void Show(bool isUseOfflineOpen = false)
    {
        //開啟自己
        base.Show();

        //這個 Popup 秀出來
        this.RectTransformThis.anchoredPosition = Vector2.zero;

        //背景按暗
        this.ImageBlock.color = Color.clear;
        // Starts from clear and tweens to the shared backdrop alpha over 0.25 seconds.
        this.ImageBlock.DOFade(UISystem.ImageBlockAlpha, 0.25f);

        //這個 Popup 的 Dragon 元件秀出來
        this.UnityArmatureComponentPopupBack.animation.Play("show", 1);
        // PlayMaxAway polls isPlaying on this same animation, so the highlight appears only after
        // this double-speed show clip has finished.
        this.UnityArmatureComponentPopupBack.animation.timeScale = 2f;

        //暴倍隱藏
        this.RectTransformMaxAwayGroup2X.anchoredPosition = Vector2.right * 10000f;
        // All three tier highlights and the NoAds title are moved off-screen first. PlayMaxAway
        // later brings back at most one tier highlight, and brings back NoAds only while the first
        // tier is unowned.
        this.RectTransformMaxAwayGroup4X.anchoredPosition = Vector2.right * 10000f;
        this.RectTransformMaxAwayGroup8X.anchoredPosition = Vector2.right * 10000f;

        //NoAds 隱藏
        this.RectTransformNoAdsGroup.anchoredPosition = Vector2.right * 10000f;

        //若用點了有看廣告的觸發
        if (isUseOfflineOpen)
        {
            //放到上層，不然會擋到跑離線的光
            this.CanvasIAP.sortingLayerName = "Tips";
        }
        else
        {
            //我們需要它在 Popup 層
            this.CanvasIAP.sortingLayerName = "Popup";
        }

        //顯示價錢
        this.Show2XPrice();
        // At this point the canvas is on the Tips sorting layer when isUseOfflineOpen is true and
        // on Popup otherwise. The prices and check marks are read from IAPSystem again on every
        // Show rather than cached.
        this.Show4XPrice();
        this.Show8XPrice();

        //決定現在顯示哪個框框
        this.ShowNowDoubleCanBuy();

        //稍等後播放最大化倍率的特效
        this.StartCoroutine(this.PlayMaxAway());

        //開啟
        this.IsOpen = true;
    }

    /// <summary>
    /// Picks one tier picture and the current-multiplier caption by testing receipts in order. With
    /// no tier owned, it shows the 2X picture and no caption. With tier 1 only, the 4X picture with
    /// IAP_2X. With tiers 1 and 2, the 8X picture with IAP_4X. With all three, the 8X picture with
    /// IAP_8X. Owning a later tier without an earlier one lands in the branch for the first missing
    /// receipt.
    /// </summary>
    private void ShowNowDoubleCanBuy()
    {
        // Stage 2 repeats the same ladder with the b-suffixed IDs. Any other stage leaves the
        // pictures and caption as the previous call left them.
        if (this.NowStage == 1)
        {
            //用狀態決定
            if (!SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double1"))
            {
                //無收據 1，應出 2 倍價格
                this.RectTransformImage2XPicture.anchoredPosition = Vector2.zero;
                this.RectTransformImage4XPicture.anchoredPosition = Vector2.right * 10000f;
                this.RectTransformImage8XPicture.anchoredPosition = Vector2.right * 10000f;
                // With nothing owned there is no current multiplier to report, so the caption is
                // blanked.
                this.TextCurrency.text = string.Empty;
            }
            else if (SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double1") && !SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double2"))
            {
                //有收據 1，但無收據 2，應出 4 倍價格
                this.RectTransformImage2XPicture.anchoredPosition = Vector2.right * 10000f;
                this.RectTransformImage4XPicture.anchoredPosition = Vector2.zero;
                // The caption is the localized IAP_Current text formatted with the localized
                // IAP_2X text as its argument.
                this.RectTransformImage8XPicture.anchoredPosition = Vector2.right * 10000f;
                //顯示現在的倍率加碼
                this.TextCurrency.text = string.Format(TableStation.Load<LocalizationTable>().LocalizationText("IAP_Current"), TableStation.Load<LocalizationTable>().LocalizationText("IAP_2X"));
            }
            else if (SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double1") && SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double2") && !SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double3"))
            {
                //有收據 1、有收據 2，但無收據 3，應出 8 倍價格
                this.RectTransformImage2XPicture.anchoredPosition = Vector2.right * 10000f;
                this.RectTransformImage4XPicture.anchoredPosition = Vector2.right * 10000f;
                // The next tier to buy is 8X, and the caption reports the 4X already held.
                this.RectTransformImage8XPicture.anchoredPosition = Vector2.zero;
                //秀出現在的倍率
                this.TextCurrency.text = string.Format(TableStation.Load<LocalizationTable>().LocalizationText("IAP_Current"), TableStation.Load<LocalizationTable>().LocalizationText("IAP_4X"));
            }
            else if (SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double1") && SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double2") && SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double3"))
            {
                //有收據 1、有收據 2、有收據 3
                this.RectTransformImage2XPicture.anchoredPosition = Vector2.right * 10000f;
                this.RectTransformImage4XPicture.anchoredPosition = Vector2.right * 10000f;
                // The fully owned case shows the same 8X picture as the branch above; only the
                // caption changes, to IAP_8X.
                this.RectTransformImage8XPicture.anchoredPosition = Vector2.zero;
                //已開滿狀態
                this.TextCurrency.text = string.Format(TableStation.Load<LocalizationTable>().LocalizationText("IAP_Current"), TableStation.Load<LocalizationTable>().LocalizationText("IAP_8X"));
            }
        }
        else if (this.NowStage == 2)
        {
            //用狀態決定
            if (!SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double1b"))
            {
                //無收據 1，應出 2 倍價格
                this.RectTransformImage2XPicture.anchoredPosition = Vector2.zero;
                this.RectTransformImage4XPicture.anchoredPosition = Vector2.right * 10000f;
                this.RectTransformImage8XPicture.anchoredPosition = Vector2.right * 10000f;
                // Same as the stage 1 case with no tier owned, but keyed on double1b.
                this.TextCurrency.text = string.Empty;
            }
            else if (SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double1b") && !SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double2b"))
            {
                //有收據 1，但無收據 2，應出 4 倍價格
                this.RectTransformImage2XPicture.anchoredPosition = Vector2.right * 10000f;
                this.RectTransformImage4XPicture.anchoredPosition = Vector2.zero;
                // Shows the 4X picture once double1b is owned and double2b is not.
                this.RectTransformImage8XPicture.anchoredPosition = Vector2.right * 10000f;
                //顯示現在的倍率加碼
                this.TextCurrency.text = string.Format(TableStation.Load<LocalizationTable>().LocalizationText("IAP_Current"), TableStation.Load<LocalizationTable>().LocalizationText("IAP_2X"));
            }
            else if (SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double1b") && SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double2b") && !SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double3b"))
            {
                //有收據 1、有收據 2，但無收據 3，應出 8 倍價格
                this.RectTransformImage2XPicture.anchoredPosition = Vector2.right * 10000f;
                this.RectTransformImage4XPicture.anchoredPosition = Vector2.right * 10000f;
                // The 8X picture is shown while double3b is still missing.
                this.RectTransformImage8XPicture.anchoredPosition = Vector2.zero;
                //秀出現在的倍率
                this.TextCurrency.text = string.Format(TableStation.Load<LocalizationTable>().LocalizationText("IAP_Current"), TableStation.Load<LocalizationTable>().LocalizationText("IAP_4X"));
            }
            else if (SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double1b") && SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double2b") && SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double3b"))
            {
                //有收據 1、有收據 2、有收據 3
                this.RectTransformImage2XPicture.anchoredPosition = Vector2.right * 10000f;
                this.RectTransformImage4XPicture.anchoredPosition = Vector2.right * 10000f;
                // All three stage 2 receipts are present, so the caption reports IAP_8X.
                this.RectTransformImage8XPicture.anchoredPosition = Vector2.zero;
                //已開滿狀態
                this.TextCurrency.text = string.Format(TableStation.Load<LocalizationTable>().LocalizationText("IAP_Current"), TableStation.Load<LocalizationTable>().LocalizationText("IAP_8X"));
            }
        }
    }

    /// <summary>
    /// Yields one frame at a time until the back armature's animation stops, then waits 0.3 seconds
    /// more before picking a highlight with the same receipt ladder as ShowNowDoubleCanBuy. When
    /// all three tiers are owned, no branch matches and nothing pops in.
    /// </summary>
    private IEnumerator PlayMaxAway()
    {
        //最大化超越動作
        while (this.UnityArmatureComponentPopupBack.animation.isPlaying)
        {
            //先等到先前動作播放結束
            yield return null;
        }

        //等 0.3 秒，直到最大化動作開始
        yield return new WaitForSeconds(0.3f);

        // Receipts are checked after the waits, not when the coroutine starts, so a receipt that
        // arrives during the wait changes which highlight appears.
        if (this.NowStage == 1)
        {
            //用狀態決定
            if (!SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double1"))
            {
                //無收據 1
                this.ShowMaxAway(this.RectTransformMaxAwayGroup2X);

                //同時顯示 NoAds 標題
                this.ShowMaxAway(this.RectTransformNoAdsGroup);
            }
            else if (SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double1") && !SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double2"))
            {
                //有收據 1，但無收據 2
                this.ShowMaxAway(this.RectTransformMaxAwayGroup4X);
            }
            else if (SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double1") && SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double2") && !SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double3"))
            {
                //有收據 1、有收據 2，但無收據 3
                this.ShowMaxAway(this.RectTransformMaxAwayGroup8X);
            }
        }
        else if (this.NowStage == 2)
        {
            //用狀態決定
            if (!SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double1b"))
            {
                //無收據 1
                this.ShowMaxAway(this.RectTransformMaxAwayGroup2X);

                //同時顯示 NoAds 標題
                this.ShowMaxAway(this.RectTransformNoAdsGroup);
            }
            else if (SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double1b") && !SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double2b"))
            {
                //有收據 1，但無收據 2
                this.ShowMaxAway(this.RectTransformMaxAwayGroup4X);
            }
            else if (SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double1b") && SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double2b") && !SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double3b"))
            {
                //有收據 1、有收據 2，但無收據 3
                this.ShowMaxAway(this.RectTransformMaxAwayGroup8X);
            }
        }
    }

    //最大化動作中
    private void ShowMaxAway(RectTransform rectTransformTarget)
    {
        //秀出自己
        rectTransformTarget.anchoredPosition = Vector2.zero;
        //做動作
        rectTransformTarget.localScale = Vector3.one * 1.5f;
        // Starts at 1.5 times size and tweens down to 1 over 0.25 seconds, eased by the serialized
        // curve, so the target shrinks from 150% to 100%.
        rectTransformTarget.DOScale(Vector2.one, 0.25f).SetEase(this.AnimationCurveMaxAway);
    }

    //點購買 2X
    private void ClickBuy2X(GameObject gameObjectClick)
    {
        //假若已擁有
        if (this.NowStage == 1)
        {
            // An owned tier returns before any sound or purchase request. Show2XPrice also turns
            // off raycastTarget on the button once the receipt exists.
            if (SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double1"))
            {
                //離開
                return;
            }
        }
        else if (this.NowStage == 2)
        {
            if (SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double1b"))
            {
                //離開
                return;
            }
        }

        //購買聲音
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonYes);

        // The purchase result comes back only through the AfterBuyIAP callback. Nothing on screen
        // changes here.
        if (this.NowStage == 1)
        {
            //購買 2X
            SingletonMono<IAPSystem>.Instance.BuyProductID("double1", new AfterBuyIAP(this.AfterBuy2X));
        }
        else if (this.NowStage == 2)
        {
            //購買 2X
            SingletonMono<IAPSystem>.Instance.BuyProductID("double1b", new AfterBuyIAP(this.AfterBuy2X));
        }
    }

    //拉 2X 購買後的真與假之後
    private void AfterBuy2X()
    {
        // The flag is written only if IAPSystem now reports a receipt. If the callback runs
        // without one, the flag stays unset, but the display below is still refreshed.
        if (this.NowStage == 1)
        {
            //有收據才表示已購買過 2X，這時才蓋章
            if (SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double1"))
            {
                // Stage 1 and stage 2 keep separate profit flags in PlayerPrefsSystem.
                PlayerPrefsSystem.Is2TimesProfit = true;
            }
        }
        else if (this.NowStage == 2)
        {
            //有收據才表示已購買過 2X，這時才蓋章
            if (SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double1b"))
            {
                // Stage 2's flag is set only from the double1b receipt.
                PlayerPrefsSystem.Is2TimesProfit_S2 = true;
            }
        }

        //刷新價格顯示
        this.Show2XPrice();

        //讓 2X 隱藏
        this.RectTransformMaxAwayGroup2X.anchoredPosition = Vector2.right * 10000f;

        //讓 NoAds 隱藏
        this.RectTransformNoAdsGroup.anchoredPosition = Vector2.right * 10000f;

        //重新決定現在該顯示哪個可以購買
        this.ShowNowDoubleCanBuy();

        //重新播放最大化倍率的特效
        StartCoroutine(this.PlayMaxAway());

        //2X 購買完畢，將會改變實際金幣每秒增加數
        SingletonMono<GameSystem>.Instance.RefreshMoneyPerSec();
    }

    //顯示 2X 價格
    private void Show2XPrice()
    {
        // Stays empty only when the stage is neither 1 nor 2.
        string productId = string.Empty;

        // An owned tier gets no price, a white check mark, and a transparent button that no longer
        // takes raycasts. An unowned tier gets the price IAPSystem reports for double1, a clear
        // check mark and a white clickable button.
        if (this.NowStage == 1)
        {
            //取得庫存，沒有為觸發購買，有則為按了也沒用
            productId = "double1";
        }
        else if (this.NowStage == 2)
        {
            //取得庫存，沒有為觸發購買，有則為按了也沒用
            productId = "double1b";
        }

        //取得回傳值
        bool hasReceipt = SingletonMono<IAPSystem>.Instance.ProductHasReceipt(productId);

        //設定 2X 產品的價格
        this.Text2XPrice.text = !hasReceipt ? SingletonMono<IAPSystem>.Instance.ProductPrice("double1") : string.Empty;
        //設定有無勾勾圖示
        this.Image2XCheck.color = !hasReceipt ? Color.clear : Color.white;
        //設定可否按自己
        this.ImageButtonBuy2X.raycastTarget = !hasReceipt;
        //設定是否隱藏自己
        this.ImageButtonBuy2X.color = !hasReceipt ? Color.white : Color.clear;
    }

    /// <summary>
    /// Follows the same flow as ClickBuy2X for the second tier. It does not check whether the first
    /// tier is owned.
    /// </summary>
    private void ClickBuy4X(GameObject gameObjectClick)
    {
        //假若已擁有
        if (this.NowStage == 1)
        {
            // Returns silently if the 4X receipt already exists.
            if (SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double2"))
            {
                //離開
                return;
            }
        }
        else if (this.NowStage == 2)
        {
            if (SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double2b"))
            {
                //離開
                return;
            }
        }

        //購買聲音
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonYes);

        // Hands the purchase to IAPSystem, and AfterBuy4X runs when it reports back.
        if (this.NowStage == 1)
        {
            //購買 4X
            SingletonMono<IAPSystem>.Instance.BuyProductID("double2", new AfterBuyIAP(this.AfterBuy4X));
        }
        else if (this.NowStage == 2)
        {
            //購買 4X
            SingletonMono<IAPSystem>.Instance.BuyProductID("double2b", new AfterBuyIAP(this.AfterBuy4X));
        }
    }

    /// <summary>
    /// Unlike AfterBuy2X, this leaves the NoAds title as it is and hides only the 4X highlight
    /// before re-running the picture choice and the highlight coroutine.
    /// </summary>
    private void AfterBuy4X()
    {
        //有收據才表示已購買過 4X，這時才蓋章
        if (this.NowStage == 1)
        {
            if (SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double2"))
            {
                // Set only when the double2 receipt is present.
                PlayerPrefsSystem.Is4TimesProfit = true;
            }
        }
        else if (this.NowStage == 2)
        {
            if (SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double2b"))
            {
                // The stage 2 flag for this tier is kept separately from the stage 1 flag.
                PlayerPrefsSystem.Is4TimesProfit_S2 = true;
            }
        }

        //刷新價格顯示
        this.Show4XPrice();

        //讓 4X 隱藏
        this.RectTransformMaxAwayGroup4X.anchoredPosition = Vector2.right * 10000f;

        //重新決定現在該顯示哪個可以購買
        this.ShowNowDoubleCanBuy();

        //重新播放最大化倍率的特效
        StartCoroutine(this.PlayMaxAway());

        //4X 購買完畢，將會改變實際金幣每秒增加數
        SingletonMono<GameSystem>.Instance.RefreshMoneyPerSec();
    }

    //顯示 4X 價格
    private void Show4XPrice()
    {
        // Same owned and unowned states as Show2XPrice, using the second-tier IDs; the price text
        // is read for double2.
        string productId = string.Empty;

        if (this.NowStage == 1)
        {
            //取得庫存，沒有為觸發購買，有則為按了也沒用
            productId = "double2";
        }
        else if (this.NowStage == 2)
        {
            //取得庫存，沒有為觸發購買，有則為按了也沒用
            productId = "double2b";
        }

        //取得回傳值
        bool hasReceipt = SingletonMono<IAPSystem>.Instance.ProductHasReceipt(productId);

        //設定 4X 產品的價格
        this.Text4XPrice.text = !hasReceipt ? SingletonMono<IAPSystem>.Instance.ProductPrice("double2") : string.Empty;
        //設定有無勾勾圖示
        this.Image4XCheck.color = !hasReceipt ? Color.clear : Color.white;
        //設定可否按自己
        this.ImageButtonBuy4X.raycastTarget = !hasReceipt;
        //設定是否隱藏自己
        this.ImageButtonBuy4X.color = !hasReceipt ? Color.white : Color.clear;
    }

    /// <summary>
    /// Follows the same flow as the other buy handlers for the third tier, with no check on the
    /// earlier tiers.
    /// </summary>
    private void ClickBuy8X(GameObject gameObjectClick)
    {
        //假若已擁有
        if (this.NowStage == 1)
        {
            // Returns silently if the 8X receipt already exists.
            if (SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double3"))
            {
                //離開
                return;
            }
        }
        else if (this.NowStage == 2)
        {
            if (SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double3b"))
            {
                //離開
                return;
            }
        }

        //購買聲音
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonYes);

        // Hands the purchase to IAPSystem, and AfterBuy8X runs when it reports back.
        if (this.NowStage == 1)
        {
            //購買 8X
            SingletonMono<IAPSystem>.Instance.BuyProductID("double3", new AfterBuyIAP(this.AfterBuy8X));
        }
        else if (this.NowStage == 2)
        {
            //購買 8X
            SingletonMono<IAPSystem>.Instance.BuyProductID("double3b", new AfterBuyIAP(this.AfterBuy8X));
        }
    }

    /// <summary>
    /// Hides the 8X highlight and re-runs the picture choice. Unlike the other two callbacks, it
    /// does not restart PlayMaxAway.
    /// </summary>
    private void AfterBuy8X()
    {
        //有收據才表示已購買過 8X，這時才蓋章
        if (this.NowStage == 1)
        {
            if (SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double3"))
            {
                // Set only when the double3 receipt is present.
                PlayerPrefsSystem.Is8TimesProfit = true;
            }
        }
        else if (this.NowStage == 2)
        {
            if (SingletonMono<IAPSystem>.Instance.ProductHasReceipt("double3b"))
            {
                // Set only when the double3b receipt is present.
                PlayerPrefsSystem.Is8TimesProfit_S2 = true;
            }
        }

        //刷新價格顯示
        this.Show8XPrice();

        //讓 8X 隱藏
        this.RectTransformMaxAwayGroup8X.anchoredPosition = Vector2.right * 10000f;

        //重新決定現在該顯示哪個可以購買
        this.ShowNowDoubleCanBuy();

        //8X 購買完畢，將會改變實際金幣每秒增加數
        SingletonMono<GameSystem>.Instance.RefreshMoneyPerSec();
    }

    //顯示 8X 價格
    private void Show8XPrice()
    {
        // Same owned and unowned states as Show2XPrice, using the third-tier IDs; the price text
        // is read for double3.
        string productId = string.Empty;

        if (this.NowStage == 1)
        {
            //取得庫存，沒有為觸發購買，有則為按了也沒用
            productId = "double3";
        }
        else if (this.NowStage == 2)
        {
            //取得庫存，沒有為觸發購買，有則為按了也沒用
            productId = "double3b";
        }

        //取得回傳值
        bool hasReceipt = SingletonMono<IAPSystem>.Instance.ProductHasReceipt(productId);

        //設定 8X 產品的價格
        this.Text8XPrice.text = !hasReceipt ? SingletonMono<IAPSystem>.Instance.ProductPrice("double3") : string.Empty;
        //設定有無勾勾圖示
        this.Image8XCheck.color = !hasReceipt ? Color.clear : Color.white;
        //設定可否按自己
        this.ImageButtonBuy8X.raycastTarget = !hasReceipt;
        //設定是否隱藏自己
        this.ImageButtonBuy8X.color = !hasReceipt ? Color.white : Color.clear;
    }

    /// <summary>
    /// Closes the same way as the X button. The null argument is not used by ClickX.
    /// </summary>
    public void EscapeDo()
    {
        //按 X 關閉，將不會實際點到 X ，觸發相對動作
        this.ClickX(null);
    }

    /// <summary>
    /// Plays the "no" button sound before hiding.
    /// </summary>
    private void ClickX(GameObject gameObjectClick)
    {
        //按鈕聲音
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonNo);

        //關閉自己
        this.Hide();
    }

    private void Hide()
    {
        // GUIBase's Hide is skipped while the TipsOffline canvas reports that it is open. The
        // popup is still moved off-screen and IsOpen is cleared in both cases.
        if (!UIStation.Canvas<TipsOffline>().IsOpen)
        {
            base.Hide();
        }

        //秘密關閉
        this.RectTransformThis.anchoredPosition = Vector2.right * 10000f;

        //關閉
        this.IsOpen = false;
    }
}
