/*
 * Quit confirmation: Yes plays a sound and calls Application.Quit, while X or EscapeDo plays the
 * "no" sound and moves the panel off-screen. Show and Hide use the same open and park steps as the
 * other popups, and IsOpen follows them.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PopupQuit : GUIBase
{
    [SerializeField]
    private RectTransform RectTransformThis;
    [SerializeField]
    private Image ImageBlock;
    [SerializeField]
    private DragonBones.UnityArmatureComponent UnityArmatureComponentPopupBack;
    [SerializeField]
    private GameObject GameObjectButtonYes, GameObjectButtonX;

    public bool IsOpen { get; private set; }

    void Start()
    {
        EventTriggerListener.Get(GameObjectButtonYes).onClick += ClickYes;
        EventTriggerListener.Get(GameObjectButtonX).onClick += ClickClose;
    }

    public override void Show()
    {
        base.Show();
        RectTransformThis.anchoredPosition = Vector2.zero;
        ImageBlock.color = Color.clear;
        ImageBlock.DOFade(UISystem.ImageBlockAlpha, 0.25f);
        UnityArmatureComponentPopupBack.animation.Play("show", 1);
        UnityArmatureComponentPopupBack.animation.timeScale = 2;
        IsOpen = true;
    }

    private void ClickYes(GameObject gameObjectClick)
    {
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonYes);
        // Hide is not called on this path, so IsOpen stays true.
        Application.Quit();
    }

    public void EscapeDo()
    {
        // Passes null because ClickClose does not use its argument.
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
        // Parks the panel 10000 units to the right, the reverse of Show's move to the origin.
        RectTransformThis.anchoredPosition = Vector2.right * 10000;
        IsOpen = false;
    }
}
