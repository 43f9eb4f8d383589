/*
 * Shows a new-stage popup. Show brings the window and backdrop to the origin, hides the stage icon
 * and Yes button, and starts a coroutine. The coroutine plays the show animation, scales the icon
 * in after 0.3 s and places the button at y = -530 after 0.65 s. Yes clicks and EscapeDo both go
 * through ClickYes, which plays a sound and hides the window by moving it to x = 10000, clearing
 * IsOpen.
 */
using UnityEngine;
using DG.Tweening;

public class TipsNewStage : GUIBase
{
    #region Public Properties
    public bool IsOpen { get; private set; }
    #endregion

    #region Private Field
    [SerializeField] private RectTransform RectTransformThis;
    [SerializeField] private RectTransform RectTransformBlock;
    [SerializeField] private UnityEngine.UI.Image ImageBlock;
    [SerializeField] private RectTransform RectTransformImageStageIcon;
    [SerializeField] private Animator AnimatorImageNewStage;
    [SerializeField] private GameObject GameObjectButtonYes;
    [SerializeField] private RectTransform RectTransformButtonYes;
    #endregion

    #region Public Method
    private void Start()
    {
        EventTriggerListener.Get(GameObjectButtonYes).onClick += ClickYes;
    }

    /// <summary>
    /// The backdrop image is not reset or faded here. IsOpen becomes true as soon as the coroutine
    /// starts, before the button appears.
    /// </summary>
    public override void Show()
    {
        base.Show();

        // 顯示基底視窗
        RectTransformThis.anchoredPosition = Vector2.zero;
        RectTransformBlock.anchoredPosition = Vector2.zero;

        // 隱藏圖片與 YES 按鈕
        RectTransformImageStageIcon.localScale = Vector3.zero;
        AnimatorImageNewStage.Play("Wait");
        RectTransformButtonYes.anchoredPosition = Vector2.right * 10000;

        StartCoroutine(RunNewStage());

        IsOpen = true;
    }

    private System.Collections.IEnumerator RunNewStage()
    {
        AnimatorImageNewStage.Play("Show");
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.LevelUp);
        yield return new WaitForSeconds(0.3f);

        RectTransformImageStageIcon.DOScale(Vector3.one, 0.35f);
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.LevelUpTipsIcon);
        yield return new WaitForSeconds(0.35f);

        RectTransformButtonYes.anchoredPosition = Vector2.up * -530;
    }

    public void EscapeDo()
    {
        ClickYes(null);
    }
    #endregion

    #region Close
    private void ClickYes(GameObject gameObjectClick)
    {
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonYes);

        Hide();
    }

    /// <summary>
    /// Private, so the window closes only through the Yes button or EscapeDo.
    /// </summary>
    private void Hide()
    {
        base.Hide();
        RectTransformThis.anchoredPosition = Vector2.right * 10000;
        RectTransformBlock.anchoredPosition = Vector2.right * 10000;

        IsOpen = false;
    }
    #endregion
}
