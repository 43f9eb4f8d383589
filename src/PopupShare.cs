/*
 * Share card for one doge. Show(id) loads the doge's prefab, localized name and background photo
 * from DogeTable, then plays the same opening as the other popups. Pressing the share button shows
 * its pressed art. Releasing it restores the art, deletes any old screenshot, requests a new
 * capture and waits up to five seconds for the file. During the wait ChangeShareState hides the
 * close button and three canvases and shows the logo. If the file appears it is passed to
 * NativeShare, and the UI is then restored either way. GameObjectCloneDoge holds the single doge
 * instance and is replaced on each Show.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SocialPlatforms;
using System.IO;
using System.Collections.Generic;
using DG.Tweening;

public class PopupShare : GUIBase
{
    [SerializeField]
    private RectTransform RectTransformThis;
    [SerializeField]
    private Image ImageBlock;
    [SerializeField]
    private DragonBones.UnityArmatureComponent UnityArmatureComponentPopupBack;
    [SerializeField]
    private RectTransform RectTransformShareBack, RectTransformDogeAnchor;
    /// <summary>
    /// Not serialized; it holds the instance created by the latest Show.
    /// </summary>
    private GameObject GameObjectCloneDoge;
    [SerializeField]
    private Text TextName;
    [SerializeField]
    private Font FontZH_CH, FontOther;
    [SerializeField]
    private GameObject GameObjectButtonShare;
    [SerializeField]
    private RectTransform RectTransformTextShare, RectTransformImageIconShare;
    [SerializeField]
    private Image ImageIconShare, ImageButtonShare;
    [SerializeField]
    private Sprite[] SpritesIconShare = new Sprite[2], SpritesButtonShare = new Sprite[2];
    [SerializeField]
    private GameObject GameObjectButtonX;
    [SerializeField]
    private Image ImagePhoto;
    [SerializeField]
    private Sprite[] SpritesPhoto;
    [SerializeField]
    private Canvas CanvasMain, CanvasGetMoneyGroup, CanvasAlbum;
    [SerializeField]
    private GameObject GameObjectImageLogo;
    private const string AUTHORITY = "nativeshare.mergedogs";
    private const string SHARE_PHOTO_NAME = "ScreenShot.png";

    public bool IsOpen { get; private set; }

    void Start()
    {
        EventTriggerListener.Get(GameObjectButtonShare).onDown += OnDownShare;
        EventTriggerListener.Get(GameObjectButtonShare).onUp += OnUpShare;
        EventTriggerListener.Get(GameObjectButtonX).onClick += ClickClose;
    }

    public void Show(string id)
    {
        base.Show();
        RectTransformThis.anchoredPosition = Vector2.zero;
        ImageBlock.color = Color.clear;
        ImageBlock.DOFade(UISystem.ImageBlockAlpha, 0.25f);
        UnityArmatureComponentPopupBack.animation.Play("show", 1);
        UnityArmatureComponentPopupBack.animation.timeScale = 2;
        RectTransformDogeAnchor.localScale = Vector3.one;

        // Destroys the previous doge, so repeated Show calls leave a single clone under the
        // anchor.
        if (GameObjectCloneDoge != null)
        {
            Destroy(GameObjectCloneDoge);
            GameObjectCloneDoge = null;
        }
        GameObjectCloneDoge = ResourceStation.Load(eSourceDirectory.Share, TableStation.Load<DogeTable>().Name(id), RectTransformDogeAnchor);
        // Passing false to SetParent keeps the prefab's local values relative to the anchor, and
        // the next line then centres it.
        GameObjectCloneDoge.transform.SetParent(RectTransformDogeAnchor, false);
        GameObjectCloneDoge.transform.localPosition = Vector3.zero;
        TextName.text = TableStation.Load<DogeTable>().LocalName(id);

        // ZH_CH gets its own font, and every other language uses FontOther.
        if (PlayerPrefsSystem.NowLanguage == Language.ZH_CH)
        {
            TextName.font = FontZH_CH;
        }
        else
        {
            TextName.font = FontOther;
        }

        // The ShareBackground value, cast to int, is the sprite index and must be below the length
        // of SpritesPhoto.
        ImagePhoto.sprite = SpritesPhoto[(int)TableStation.Load<DogeTable>().ShareBackground(id)];

        StartCoroutine(PlayScale());

        IsOpen = true;
    }

    private IEnumerator PlayScale()
    {
        while (true)
        {
            // The anchor follows the share back's scale until the armature stops, then resets to
            // 1.
            RectTransformDogeAnchor.localScale = RectTransformShareBack.localScale;

            if (!UnityArmatureComponentPopupBack.animation.isPlaying)
            {
                RectTransformDogeAnchor.localScale = Vector3.one;
                break;
            }

            yield return null;
        }
    }

    private void OnDownShare(GameObject gameObjectClick)
    {
        ShareButtonDo(true);
    }

    private void OnUpShare(GameObject gameObjectClick)
    {
        ShareButtonDo(false);
        // The capture starts after the button art is restored, so the screenshot shows the button
        // in its released state.
        DoCapture();
    }

    private void ShareButtonDo(bool onDown)
    {
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonYes);

        // Pressed state: the text drops 5 units, the icon sits at y 0, and sprite index 1 is used.
        // Released state: the text is at y 0, the icon at y 5, and index 0 is used.
        RectTransformTextShare.anchoredPosition = Vector2.right * -65 + Vector2.up * (!onDown ? 0 : -5);
        RectTransformImageIconShare.anchoredPosition = Vector2.right * 95 + Vector2.up * (!onDown ? 5 : 0);
        ImageIconShare.sprite = SpritesIconShare[!onDown ? 0 : 1];
        ImageButtonShare.sprite = SpritesButtonShare[!onDown ? 0 : 1];
    }

    private void DoCapture()
    {
        // The old file is deleted first, so the existence check in WaittingCapture only succeeds
        // on the new capture.
        if (File.Exists(PHOTO_PATH_NAME))
        {
            File.Delete(PHOTO_PATH_NAME);
        }

        // The bare file name is expected to land at PHOTO_PATH_NAME, which is under
        // Application.persistentDataPath.
        ScreenCapture.CaptureScreenshot(SHARE_PHOTO_NAME);
        StartCoroutine(WaittingCapture());
    }

    private string PHOTO_PATH_NAME
    {
        get
        {
            return Application.persistentDataPath + "/" + SHARE_PHOTO_NAME;
        }
    }

    /// <summary>
    /// Time limit, in seconds, on waiting for the screenshot file.
    /// </summary>
    const int waittung_time = 5;
    IEnumerator WaittingCapture()
    {
        float waitting = 0;
        // The wait interval is fixed at the deltaTime of the frame the coroutine starts on.
        var wfs = new WaitForSeconds(Time.deltaTime);

        ChangeShareState(true);

        while (true)
        {
            if (File.Exists(PHOTO_PATH_NAME))
            {
                break;
            }

            // Each pass waits that interval plus one more frame but adds only the current
            // Time.deltaTime to the counter.
            yield return wfs;

            waitting += Time.deltaTime;

            if (waitting >= waittung_time)
            {
                break;
            }

            yield return null;
        }

        // On timeout nothing is shared, but the UI is still restored below.
        if (File.Exists(PHOTO_PATH_NAME))
        {
            NativeShare.Share(PHOTO_PATH_NAME, string.Empty, string.Empty, true, AUTHORITY);
        }

        // Waits one more frame before restoring the UI.
        yield return null;

        ChangeShareState(false);
    }

    /// <summary>
    /// 隱藏非分享的部分
    /// </summary>
    private void ChangeShareState(bool isShare)
    {
        GameObjectButtonX.SetActive(!isShare);
        // Turning off raycasts stops the share button from starting a second capture while one is
        // pending.
        ImageButtonShare.raycastTarget = !isShare;
        CanvasMain.enabled = !isShare;
        CanvasGetMoneyGroup.enabled = !isShare;
        CanvasAlbum.enabled = !isShare;
        GameObjectImageLogo.SetActive(isShare);
    }

    public void EscapeDo()
    {
        ClickClose(null);
    }

    private void ClickClose(GameObject gameObjectClick)
    {
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonNo);
        Hide();
    }

    private void Hide()
    {
        base.Hide();
        // Parks the panel off-screen; the doge clone stays until the next Show replaces it.
        RectTransformThis.anchoredPosition = Vector2.right * 10000;
        IsOpen = false;
    }
}
