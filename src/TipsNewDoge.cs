/*
 * Shows a popup for a newly fused doge. Show puts the panel back on screen, fades in the block
 * image, sets the localized next name and its font, and starts the PlayFuse coroutine. PlayFuse
 * runs quarter-second stages that split, shake and rejoin copies of the old doge's sprite. It then
 * reveals the bone animation and loads the new doge's model under the anchor, keeping the confirm
 * button hidden until it ends. Confirming moves the panel off screen, and on stage 1 it then
 * queues the rate popup and shop tips behind any open level-up tip.
 */
using DG.Tweening;

using DragonBones;

using System.Collections;

using UnityEngine;

using UnityEngine.UI;

public class TipsNewDoge : GUIBase
{
    [SerializeField] private RectTransform RectTransformThis;
    [SerializeField] private RectTransform RectTransformBlock;
    [SerializeField] private Image ImageBlock;

    [SerializeField] private RectTransform RectTransformDogeAnchor;
    /// <summary>
    /// Model loaded at the end of PlayFuse; Show destroys the previous one so only one stays under
    /// the anchor.
    /// </summary>
    private GameObject CloneDoge;

    [SerializeField] private Transform TransformBone;
    [SerializeField] private UnityArmatureComponent UnityArmatureComponentBone;

    [SerializeField] private Text TextName;
    [SerializeField] private Font FontZH_CH;
    [SerializeField] private Font FontOther;

    [SerializeField] private GameObject GameObjectButtonYes;

    [SerializeField] private Image ImageStay;
    [SerializeField] private Image ImageFuseLeft;
    [SerializeField] private Image ImageFuseRight;

    [SerializeField] private ParticleSystem ParticleSystemFuseUI;

    [SerializeField] private Animator AnimatorImageNew;

    public bool IsOpen { get; private set; }
    public bool IsPlayFuse { get; private set; }

    /// <summary>
    /// One cached wait reused by every PlayFuse stage; its 0.25 s matches each tween's length, so a
    /// stage starts as the previous tween ends.
    /// </summary>
    private WaitForSeconds WaitForSecondsTween = new WaitForSeconds(0.25f);

    #region Unity

    private void Start()
    {
        EventTriggerListener.Get(GameObjectButtonYes).onClick += ClickYes;
    }

    #endregion Unity

    public void Show(string id)
    {
        base.Show();

        RectTransformThis.anchoredPosition = Vector2.zero;
        RectTransformBlock.anchoredPosition = Vector2.zero;

        ImageBlock.color = Color.clear;
        ImageBlock.DOFade(UISystem.ImageBlockAlpha, 0.25f);

        if (CloneDoge != null)
        {
            Destroy(CloneDoge);
        }

        TextName.text = TableStation.Load<DogeTable>().NextLocalName(id);
        if (PlayerPrefsSystem.NowLanguage == Language.ZH_CH)
        {
            TextName.font = FontZH_CH;
        }
        else
        {
            TextName.font = FontOther;
        }

        // The bone stays invisible at zero scale until PlayFuse's last stage sets it to 100.
        TransformBone.localScale = Vector3.zero;
        StartCoroutine(PlayFuse(id));

        IsOpen = true;
    }

    private IEnumerator PlayFuse(string id)
    {
        IsPlayFuse = true;
        GameObjectButtonYes.SetActive(false);
        AnimatorImageNew.Play("Wait");

        // Sprites use Name(id), the doge being fused, while the model loaded later uses
        // NextName(id), the result.
        Sprite oldSprite = ResourceStation.LoadAsset<Sprite>(eSourceDirectory.DogeSprite, TableStation.Load<DogeTable>().Name(id));
        ImageStay.sprite = oldSprite;
        ImageFuseLeft.sprite = oldSprite;
        ImageFuseRight.sprite = oldSprite;

        yield return WaitForSecondsTween;
        // The half-transparent copy stays in the middle while the two opaque copies slide apart to
        // x = -250 and x = 250.
        ImageStay.color = new Color(1, 1, 1, 0.5f);
        ImageFuseLeft.color = Color.white;
        ImageFuseRight.color = Color.white;
        ImageFuseLeft.rectTransform.DOLocalMoveX(-250, 0.25f);
        ImageFuseRight.rectTransform.DOLocalMoveX(250, 0.25f);

        yield return WaitForSecondsTween;
        ImageFuseLeft.rectTransform.DOShakePosition(0.25f, Vector3.one * 25, 100);
        ImageFuseRight.rectTransform.DOShakePosition(0.25f, Vector3.one * 25, 100);

        yield return WaitForSecondsTween;
        ImageFuseLeft.rectTransform.DOLocalMoveX(0, 0.25f);
        ImageFuseRight.rectTransform.DOLocalMoveX(0, 0.25f);

        yield return WaitForSecondsTween;
        TransformBone.localScale = Vector3.one * 100;
        UnityArmatureComponentBone.animation.Play("show", 1);
        UnityArmatureComponentBone.animation.timeScale = 2;
        // Clears all three sprite images so only the bone animation and new model remain visible.
        RecoverImageState();
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.NewDpge);
        CloneDoge = ResourceStation.Load(eSourceDirectory.Share, TableStation.Load<DogeTable>().NextName(id), RectTransformDogeAnchor);
        ParticleSystemFuseUI.Play();
        AnimatorImageNew.Play("Show");

        IsPlayFuse = false;
        GameObjectButtonYes.SetActive(true);
    }

    private void RecoverImageState()
    {
        ImageStay.color = Color.clear;
        ImageFuseLeft.color = Color.clear;
        ImageFuseRight.color = Color.clear;
    }

    #region 點擊確認

    public void EscapeDo()
    {
        // Passes null because ClickYes does not use its argument.
        ClickYes(null);
    }

    private void ClickYes(GameObject gameObjectClick)
    {
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonYes);
        Hide();
    }

    private void Hide()
    {
        base.Hide();

        // Moving both rects 10000 units right takes the panel off screen instead of deactivating
        // it; Show moves them back to zero.
        RectTransformThis.anchoredPosition = Vector2.right * 10000;
        RectTransformBlock.anchoredPosition = Vector2.right * 10000;

        IsOpen = false;

        // Only stage 1 runs the rate and shop-tip sequence; other stages just refresh the shop
        // button.
        if (SingletonMono<GameSystem>.Instance.NowStage == 1)
        {
            StartCoroutine(CheckToPopupRate());
        }
        else
        {
            SingletonMono<UISystem>.Instance.CheckButtonShop();
        }
    }

    private const int StartRateLevel = 9;

    private const int Spacing = 3;
    private const int ShowShopTipLevel = 6;

    /// <summary>
    /// Polls every fixed update so each popup waits until the one before it closes. The rate check
    /// uses the level of the player's highest doge, not the doge just shown.
    /// </summary>
    private IEnumerator CheckToPopupRate()
    {
        yield return new WaitForFixedUpdate();

        while (UIStation.Canvas<TipsLevelUp>().IsOpen)
        {
            yield return new WaitForFixedUpdate();
        }

        string NowDogeID = Singleton<PlayerDataSystem>.Instance.GetMaxDogeID();
        int NowLevel = TableStation.Load<DogeTable>().Level(NowDogeID);
        // At least 9 and a multiple of 3: levels 9, 12 and 15 show the rate popup, but 10 and 6 do
        // not.
        if (NowLevel >= StartRateLevel && NowLevel % Spacing == 0)
        {
            UIStation.Canvas<PopupRate>().Show();
        }

        // If the rate popup was never shown, this loop should exit at once.
        while (UIStation.Canvas<PopupRate>().IsOpen)
        {
            yield return new WaitForFixedUpdate();
        }

        // Shop tips need level 6 or more, so levels 6 to 8 get tips without the rate popup.
        if (NowLevel >= ShowShopTipLevel)
        {
            SingletonMono<UISystem>.Instance.ShowShopTips();
        }

        GameSystem.Tutorial.ChecNewDogeTutorial();

        SingletonMono<UISystem>.Instance.CheckButtonShop();
    }

    #endregion 點擊確認

}
