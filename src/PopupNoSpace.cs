using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//這個 Popup 應該放上層處理
public class PopupNoSpace : GUIBase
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

    //關閉按鈕的實體
    [SerializeField]
    private GameObject GameObjectButtonX;

    //是否開啟中的聲明
    public bool IsOpen { get; private set; }

    /// <summary>
    /// Only the close button is wired; this popup has no other actions.
    /// </summary>
    private void Start()
    {
        //註冊關閉按鈕的點擊
        EventTriggerListener.Get(this.GameObjectButtonX).onClick += this.ClickClose;
    }

    public override void Show()
    {
        //開啟自己
        base.Show();

        //這個 Popup 秀出來
        this.RectTransformThis.anchoredPosition = Vector2.zero;

        //背景按暗
        this.ImageBlock.color = Color.clear;
        // The block fades from clear to the shared alpha over 0.25 s on each open.
        this.ImageBlock.DOFade(UISystem.ImageBlockAlpha, 0.25f);

        //這個 Popup 的 Dragon 元件秀出來
        this.UnityArmatureComponentPopupBack.animation.Play("show", 1);
        // Set after Play so the show animation runs at double speed.
        this.UnityArmatureComponentPopupBack.animation.timeScale = 2f;

        //開啟
        this.IsOpen = true;
    }

    /// <summary>
    /// Used for the back key. Passes null because no button was actually clicked.
    /// </summary>
    public void EscapeDo()
    {
        //按 X 關閉，將不會實際點到 X ，觸發相對動作
        this.ClickClose(null);
    }

    /// <summary>
    /// Closing plays the ButtonYes sound, unlike the album and store popups, which play ButtonNo.
    /// </summary>
    private void ClickClose(GameObject gameObjectClick)
    {
        //按鈕聲音
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonYes);

        //關閉自己
        this.Hide();
    }

    /// <summary>
    /// The popup stays active but is moved 10000 units to the right, off screen.
    /// </summary>
    private void Hide()
    {
        //隱藏自己
        base.Hide();

        //秘密關閉
        this.RectTransformThis.anchoredPosition = Vector2.right * 10000f;

        //關閉
        this.IsOpen = false;
    }
}
