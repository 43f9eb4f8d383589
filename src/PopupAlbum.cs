/*
 * Builds an album popup whose pages are created once at Start from the doge IDs listed for the
 * active scene's build index, eight IDs per page, and each page instance is given its index.
 * Scrolling the list recolours the page dots so that the snap component's current page stands out,
 * using colours chosen by the game's current stage. Show resets the position, fades in the
 * backdrop, returns to the first page, runs each page's show routine and plays the back animation.
 * Closing, by the X button or EscapeDo, plays a sound and moves the popup out of view. IsOpen
 * records which of the two was called last.
 */
using DG.Tweening;

public class PopupAlbum : GUIBase
{
    //以下為連動物件
    //
    //這個 Popup 的 RectTransform
    [UnityEngine.SerializeField]
    private UnityEngine.RectTransform RectTransformThis;
    //那塊黑範圍
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Image ImageBlock;

    //這個 Popup 的 Dragon 元件
    [UnityEngine.SerializeField]
    private DragonBones.UnityArmatureComponent UnityArmatureComponentPopupBack;

    //專輯的捲動清單
    [UnityEngine.SerializeField]
    private UnityEngine.UI.ScrollRect ScrollRectAlbum;

    //捲動清單靠近後的符合處理
    [UnityEngine.SerializeField]
    private MyScrollSnap MyScrollSnap;

    //單頁專輯的上預置實體
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject PrefabAlbumGroupElement;

    //X 按鈕的實體
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject GameObjectButtonX;

    //螢幕下方的圓點
    [UnityEngine.SerializeField]
    private System.Collections.Generic.List<UnityEngine.UI.Image> ImagesPageDot = new System.Collections.Generic.List<UnityEngine.UI.Image>();

    //所有專輯頁的參考
    private System.Collections.Generic.List<AlbumGroupElement> AlbumGroupElements = new System.Collections.Generic.List<AlbumGroupElement>();

    //關卡一現在頁圓點的顏色
    private UnityEngine.Color ColorStage1CurrentPage = new UnityEngine.Color(1f, 0.3019608f, 0.3019608f);
    //關卡一其餘頁圓點的顏色
    private UnityEngine.Color ColorStage1OtherPage = new UnityEngine.Color(0.5882353f, 0.5882353f, 0.5882353f);
    //關卡二現在頁圓點的顏色
    private UnityEngine.Color ColorStage2CurrentPage = new UnityEngine.Color(0.68235296f, 0.21176471f, 0.21176471f);
    //關卡二其餘頁圓點的顏色
    private UnityEngine.Color ColorStage2OtherPage = new UnityEngine.Color(0.42745098f, 0.42745098f, 0.42745098f);

    //是否開啟中的聲明
    public bool IsOpen { get; private set; }


    private void Start()
    {
        // Show loops over AlbumGroupElements, so the pages have to exist before it runs. They are
        // built only here, so the page count stays fixed for the life of this instance.
        SetupPage();

        this.ScrollRectAlbum.onValueChanged.AddListener(this.ScrollRectAlbumOnDrag);
        EventTriggerListener.Get(this.GameObjectButtonX).onClick += this.ClickClose;
    }


    private void SetupPage()
    {
        //參考式的讀取 DogeTable
        DogeTable dogeTable = TableStation.Load<DogeTable>();

        // Only the count of these IDs is used. For example, 17 IDs give 17 / 8 = 2 with remainder
        // 1, so 3 pages; 16 IDs give exactly 2 pages; an empty list gives 0 pages and no page
        // objects.
        System.Collections.Generic.List<string> dogeIds = dogeTable.ListStageDogeID(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);

        //取得總共有幾頁 = x / 8 + 1
        int pageCount = dogeIds.Count / 8;
        if (dogeIds.Count % 8 > 0)
        {
            //一但有餘數，就要進一頁
            pageCount++;
        }

        for (int i = 0; i < pageCount; i++)
        {
            //產生單頁預置實體
            UnityEngine.GameObject goAlbumGroupElement = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(this.PrefabAlbumGroupElement, this.ScrollRectAlbum.content);

            //將其 AlbumGroupElement 元件加入清單
            this.AlbumGroupElements.Add(goAlbumGroupElement.GetComponent<AlbumGroupElement>());

            //將其 AlbumGroupElement 元件，傳入自己是第 i 號的資訊
            this.AlbumGroupElements[i].SetData(i);
        }

        //全部都進去後，移除掉當初沒有複製的原本那個
        UnityEngine.Object.Destroy(this.PrefabAlbumGroupElement);
    }

    /// <summary>
    /// Subscribed to onValueChanged, so it runs on every scroll movement, not only on drags. The
    /// position argument is ignored and the page is read from the snap component instead.
    /// </summary>
    private void ScrollRectAlbumOnDrag(UnityEngine.Vector2 pos)
    {
        //目前頁碼
        int nowPage = this.MyScrollSnap.NowPage;

        // The snap page can fall outside the dot list, for example -1, or a page beyond the last
        // dot. The early return leaves the dots coloured as they were.
        if (nowPage < 0 || nowPage > this.ImagesPageDot.Count - 1)
        {
            //超出索引值會出錯，若超出則忽視
            return;
        }

        //將全部的圓點，設為其他頁的顏色
        for (int i = 0; i < this.ImagesPageDot.Count; i++)
        {
            //取得 Graphic，設置顏色
            this.ImagesPageDot[i].color = this.CurrentStageOtherPage(SingletonMono<GameSystem>.Instance.NowStage);
        }

        //將目前的圓點，設為現在頁的顏色
        this.ImagesPageDot[nowPage].color = this.CurrentStageCurrentPage(SingletonMono<GameSystem>.Instance.NowStage);
    }

    /// <summary>
    /// Stages other than 1 and 2 fall back to black for the dots that are not current.
    /// </summary>
    private UnityEngine.Color CurrentStageOtherPage(int stage)
    {
        switch (stage)
        {
            case 1:
                return this.ColorStage1OtherPage;

            case 2:
                return this.ColorStage2OtherPage;

            default:
                return UnityEngine.Color.black;
        }
    }

    /// <summary>
    /// Stages other than 1 and 2 fall back to red for the current dot. Both colour helpers read
    /// GameSystem's NowStage again on every scroll event.
    /// </summary>
    private UnityEngine.Color CurrentStageCurrentPage(int stage)
    {
        switch (stage)
        {
            case 1:
                return this.ColorStage1CurrentPage;

            case 2:
                return this.ColorStage2CurrentPage;

            default:
                return UnityEngine.Color.red;
        }
    }

    public override void Show()
    {
        base.Show();

        //RectTransform 復歸
        this.RectTransformThis.anchoredPosition = UnityEngine.Vector2.zero;

        //背景按暗
        this.ImageBlock.color = UnityEngine.Color.clear;
        // The block starts fully clear and tweens its alpha to the shared UISystem value over 0.25
        // seconds, so the fade replays on each Show.
        this.ImageBlock.DOFade(UISystem.ImageBlockAlpha, 0.25f);

        //回第一頁
        this.MyScrollSnap.ReturnToFirstPage();

        //Dragon 秀出來
        for (int i = 0; i < this.AlbumGroupElements.Count; i++)
        {
            // Runs on every page at each Show, not only on the page that is visible.
            this.AlbumGroupElements[i].RunShowHave();
        }

        // Plays the show clip once, and the next line doubles its speed.
        this.UnityArmatureComponentPopupBack.animation.Play("show", 1);
        this.UnityArmatureComponentPopupBack.animation.timeScale = 2f;

        //開啟
        this.IsOpen = true;
    }

    /// <summary>
    /// Entry point for closing without a click. It passes null because ClickClose does not use the
    /// clicked object.
    /// </summary>
    public void EscapeDo()
    {
        //按 X 關閉，將不會實際點到 X ，觸發相對動作
        this.ClickClose(null);
    }
    private void ClickClose(UnityEngine.GameObject gameObjectClick)
    {
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonNo);

        //關閉自己
        this.Hide();
    }

    private void Hide()
    {
        // Runs GUIBase's Hide first, then moves the popup 10000 units to the right instead of
        // deactivating it.
        base.Hide();

        //秘密關閉
        this.RectTransformThis.anchoredPosition = UnityEngine.Vector2.right * 10000f;

        //關閉
        this.IsOpen = false;
    }
}
