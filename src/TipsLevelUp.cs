/*
 * Shows a level-up popup whose content depends on the level reached, hiding elements by moving
 * them to x = 10000 rather than deactivating them. Show resets every element to its hidden state
 * and fades in the backdrop. It then picks one of three layouts: two reveal icons over timed
 * coroutines, and the third credits money at once. ShowWhenNewDogeOpen delays Show until
 * TipsNewDoge has closed, and flags IsWaitOpen while it waits. The Yes button and EscapeDo both
 * end in ClickYes, which plays a sound and calls Hide.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TipsLevelUp : GUIBase
{
    #region Public Properties
    /// <summary>
    /// Set true at the end of Show and false in Hide; it stays false while ShowWhenNewDogeOpen is
    /// still waiting.
    /// </summary>
    public bool IsOpen { get; private set; }

    /// <summary>
    /// 設定為 true 後, 會等到 TipsNewDoge 關閉後, 再顯示 TipsLevelUp
    /// 主要為解決 TipsNewDoge 遮罩問題
    /// 若 TipsNewDoge 沒有啟動, 則會直接顯示 TipsLevelUp
    /// </summary>
    public bool IsWaitOpen { get; private set; }
    #endregion

    #region Private Field
    /// <summary>
    /// Root window and backdrop are both placed at the origin to show them and at x = 10000 to hide
    /// them.
    /// </summary>
    [SerializeField] private RectTransform RectTransformThis;
    [SerializeField] private RectTransform RectTransformBlock;
    [SerializeField] private Image ImageBlock;
    [SerializeField] private RectTransform RectTransformImageAddFootPrint;
    [SerializeField] private RectTransform RectTransformImageAddPlace;
    [SerializeField] private RectTransform RectTransformTextMoney;
    [SerializeField] private Text TextMoney;
    [SerializeField] private Animator AnimatorImageLevelUp;
    /// <summary>
    /// The listener is attached to this object, while RectTransformButtonYes is what gets moved in
    /// and out of view.
    /// </summary>
    [SerializeField] private GameObject GameObjectButtonYes;
    [SerializeField] private RectTransform RectTransformButtonYes;
    #endregion

    #region Public Method
    private void Start()
    {
        EventTriggerListener.Get(GameObjectButtonYes).onClick += ClickYes;
    }

    /// <summary>
    /// 等待 TipsNewDoge 關閉後, 才開啟 TipsLevelUp
    /// </summary>
    public System.Collections.IEnumerator ShowWhenNewDogeOpen(int level, long addMoney = 0)
    {
        IsWaitOpen = true;

        // The do-while yields at least one frame even when TipsNewDoge is already closed, then
        // checks its IsOpen once per frame.
        do
        {
            yield return null;

        } while (UIStation.Canvas<TipsNewDoge>().IsOpen);

        // IsWaitOpen stays true through Show and drops only after Show returns.
        Show(level, addMoney);

        IsWaitOpen = false;
    }

    /// <param name="level">等級 2 ~ 12</param>
    public void Show(int level, long addMoney = 0)
    {
        base.Show();

        RectTransformThis.anchoredPosition = Vector2.zero;
        RectTransformBlock.anchoredPosition = Vector2.zero;
        // The backdrop starts transparent and fades to UISystem.ImageBlockAlpha over 0.25 s on
        // every call.
        ImageBlock.color = Color.clear;
        ImageBlock.DOFade(UISystem.ImageBlockAlpha, 0.25f);

        RectTransformImageAddFootPrint.localScale = Vector3.zero;
        RectTransformImageAddPlace.localScale = Vector3.zero;
        // The button is parked off screen until the chosen branch finishes its reveal; Level_13
        // brings it back immediately.
        RectTransformButtonYes.anchoredPosition = Vector2.right * 10000;
        AnimatorImageLevelUp.Play("Wait");

        // Any level outside 2–12, including 0 or 1, falls to Level_13. For example, 5 goes to
        // Level_2_10, 12 goes to Level_11_12, and 13 goes to Level_13.
        if (level >= 2 && level <= 10)
        {
            Level_2_10();
        }
        else if (level >= 11 && level <= 12)
        {
            Level_11_12();
        }
        else
        {
            Level_13(addMoney);
        }

        IsOpen = true;
    }
    #endregion

    #region Private Method
    #region Start
    /// <summary>
    /// 需顯示腳印 + 地標尺規
    /// </summary>
    private void Level_2_10()
    {
        // The icons sit side by side, footprint on the right at +250 and place on the left at
        // -250, with the money text off screen.
        RectTransformImageAddFootPrint.anchoredPosition = Vector2.right * 250;
        RectTransformImageAddPlace.anchoredPosition = Vector2.right * -250;
        RectTransformTextMoney.anchoredPosition = Vector2.right * 10000;

        StartCoroutine(RunLevel_2_10());
    }

    private System.Collections.IEnumerator RunLevel_2_10()
    {
        AnimatorImageLevelUp.Play("Show");
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.LevelUp);
        // Timeline: the show animation starts at 0 s, the place icon scales in at 0.3 s, the
        // footprint at 0.65 s, and the button appears at 1.0 s.
        yield return new WaitForSeconds(0.3f);

        RectTransformImageAddPlace.DOScale(Vector3.one, 0.35f);
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.LevelUpTipsIcon);
        yield return new WaitForSeconds(0.35f);

        RectTransformImageAddFootPrint.DOScale(Vector3.one, 0.35f);
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.LevelUpTipsIcon);
        yield return new WaitForSeconds(0.35f);

        RectTransformButtonYes.anchoredPosition = Vector2.up * -430;
    }

    /// <summary>
    /// 等級 11, 12 時, 解鎖領域
    /// </summary>
    private void Level_11_12()
    {
        // Both icons sit at the centre, overlapping, and scale in together.
        RectTransformImageAddFootPrint.anchoredPosition = Vector2.zero;
        RectTransformImageAddPlace.anchoredPosition = Vector2.zero;
        RectTransformTextMoney.anchoredPosition = Vector2.right * 10000;

        StartCoroutine(RunLevel_11_12());
    }

    private System.Collections.IEnumerator RunLevel_11_12()
    {
        AnimatorImageLevelUp.Play("Show");
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.LevelUp);
        yield return new WaitForSeconds(0.3f);

        RectTransformImageAddFootPrint.DOScale(Vector3.one, 0.35f);
        RectTransformImageAddPlace.DOScale(Vector3.one, 0.35f);
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.LevelUpTipsIcon);
        yield return new WaitForSeconds(0.35f);

        // The button appears 0.65 s after the coroutine starts.
        RectTransformButtonYes.anchoredPosition = Vector2.up * -430;
    }

    private void Level_13(long addMoney)
    {
        RectTransformImageAddFootPrint.anchoredPosition = Vector2.right * 10000;
        RectTransformImageAddPlace.anchoredPosition = Vector2.right * 10000;
        RectTransformTextMoney.anchoredPosition = Vector2.right * 50;
        RectTransformButtonYes.anchoredPosition = Vector2.up * -430;

        AnimatorImageLevelUp.Play("Show");
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.LevelUp);

        // Money is credited when the popup is shown, not when Yes is pressed. Each call adds
        // addMoney again, and the default of 0 leaves the balance unchanged.
        SingletonMono<ValueSystem>.Instance.Money += addMoney;
        // Displays the amount added, not the resulting balance.
        TextMoney.text = UsefullMethod.MoneyString4Digit(addMoney);
    }
    #endregion

    #region Close
    public void EscapeDo()
    {
        // Passes null because ClickYes ignores its argument, so escape behaves like Yes, button
        // sound included.
        ClickYes(null);
    }

    private void ClickYes(GameObject gameObjectClick)
    {
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonYes);

        // Looks up the DogeTable level of the player's highest doge ID; it must be at least 7 and
        // the player level at least 8.
        if (TableStation.Load<DogeTable>().Level(Singleton<PlayerDataSystem>.Instance.GetMaxDogeID()) >= 7
            && Singleton<PlayerDataSystem>.Instance.GetLevel() >= 8)
        {
            if (Application.isEditor) Debug.Log("Show Level Up Ads");
        }

        Hide();
    }

    public void Hide()
    {
        base.Hide();
        // The window is hidden by moving both rects to x = 10000, and IsOpen is cleared
        // afterwards.
        RectTransformThis.anchoredPosition = Vector2.right * 10000;
        RectTransformBlock.anchoredPosition = Vector2.right * 10000;

        IsOpen = false;
    }
    #endregion
    #endregion
}
