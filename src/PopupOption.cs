/*
 * Settings popup that toggles background-music and sound-effect mute and opens the app's store
 * page for rating. Start sets both icons from the stored mute flags and wires the four buttons.
 * Show moves the panel to the origin, fades in the block image and plays the back animation.
 * Closing through the X button or EscapeDo plays a sound and moves the panel far off-screen, and
 * IsOpen records which of Show or Hide ran last.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PopupOption : GUIBase
{
    [SerializeField]
    private RectTransform RectTransformThis;
    [SerializeField]
    private Image ImageBlock;
    [SerializeField]
    private DragonBones.UnityArmatureComponent UnityArmatureComponentPopupBack;
    [SerializeField]
    private GameObject GameObjectImageMusic, GameObjectImageSound, GameObjectButtonRate;
    [SerializeField]
    private Image ImageMusic, ImageSound;
    [SerializeField]
    private Sprite[] SpritesMusic = new Sprite[2], SpritesSound = new Sprite[2];
    [SerializeField]
    private GameObject GameObjectButtonX;

    public bool IsOpen { get; private set; }

    void Start()
    {
        // Index 0 of each sprite pair is the unmuted icon and index 1 the muted one; the toggle
        // handlers use the same mapping.
        ImageMusic.sprite = !PlayerPrefsSystem.IsMuteBGM ? SpritesMusic[0] : SpritesMusic[1];
        ImageSound.sprite = !PlayerPrefsSystem.IsMuteSound ? SpritesSound[0] : SpritesSound[1];
        // Music and sound toggle on press (onDown), while Rate and X act on a full click.
        EventTriggerListener.Get(GameObjectImageMusic).onDown += DownMusic;
        EventTriggerListener.Get(GameObjectImageSound).onDown += DownSound;
        EventTriggerListener.Get(GameObjectButtonRate).onClick += ClickRate;
        EventTriggerListener.Get(GameObjectButtonX).onClick += ClickClose;
    }

    public override void Show()
    {
        base.Show();
        RectTransformThis.anchoredPosition = Vector2.zero;
        ImageBlock.color = Color.clear;
        // The block is reset to transparent first, so each open fades from zero up to the shared
        // UISystem alpha over 0.25 s.
        ImageBlock.DOFade(UISystem.ImageBlockAlpha, 0.25f);
        UnityArmatureComponentPopupBack.animation.Play("show", 1);
        // Plays the "show" clip once, at double speed.
        UnityArmatureComponentPopupBack.animation.timeScale = 2;
        IsOpen = true;
    }

    private void DownMusic(GameObject gameObjectDown)
    {
        // The stored flag is flipped first, so the icon and the MusicSystem call both read the new
        // value.
        PlayerPrefsSystem.IsMuteBGM = !PlayerPrefsSystem.IsMuteBGM;
        ImageMusic.sprite = !PlayerPrefsSystem.IsMuteBGM ? SpritesMusic[0] : SpritesMusic[1];
        SingletonMono<MusicSystem>.Instance.SetBGMMute(PlayerPrefsSystem.IsMuteBGM);
    }

    private void DownSound(GameObject gameObjectDown)
    {
        PlayerPrefsSystem.IsMuteSound = !PlayerPrefsSystem.IsMuteSound;
        ImageSound.sprite = !PlayerPrefsSystem.IsMuteSound ? SpritesSound[0] : SpritesSound[1];
        SingletonMono<MusicSystem>.Instance.SetSoundMute(PlayerPrefsSystem.IsMuteSound);
    }

    private void ClickRate(GameObject gameObjectClick)
    {
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonYes);

        Application.OpenURL("market://details?id=" + Application.identifier);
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
        // Moving the panel 10000 units right takes it out of view without deactivating it.
        RectTransformThis.anchoredPosition = Vector2.right * 10000;
        IsOpen = false;
    }
}
