/*
 * Tracks a row of footprint slots: how many are unlocked (PlaceHave, from the player level, capped
 * at 10) and how many are occupied (PlaceSet). AwakePlace sets the unlocked count and positions
 * the counter UI. AddOnePlace unlocks further slots, and MoveInOneDoge and MoveOutOneDoge fill or
 * empty them. Each of these refreshes through ShowNowPlace, which rewrites the "set/have" text and
 * switches between a blue counter and a gold bonus display. Flash and StopFlash blink the next
 * empty slot, and ShowGetMoneyEffect plays a particle burst while pulsing an end marker.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FootPrintGroup : SingletonMono<FootPrintGroup>
{
    public Collider2D Collider2DThis;

    [SerializeField]
    private SpriteRenderer[] SpriteRenderersFootPrint;

    [SerializeField]
    private Sprite[] SpritesFootPrintState = new Sprite[2];

    [SerializeField]
    private RectTransform RectTransformCanvasMain;

    [SerializeField]
    private Transform TransformNowOnRacePose;

    [SerializeField]
    private RectTransform RectTransformTextNowPlace;

    [SerializeField]
    private RectTransform RectTransformAdd10Per;

    [SerializeField]
    private Text TextNowPlace;

    [SerializeField]
    private GameObject GameObjectTextNowPlace;

    [SerializeField]
    private GameObject GameObjectAdd10Per;

    [SerializeField]
    private ParticleSystem ParticleSystemTipsAdd10Per;

    [SerializeField]
    private ParticleSystem ParticleSystemAdd10PerBig;

    [SerializeField]
    private GameObject GameObjectStartBlue;

    [SerializeField]
    private GameObject GameObjectStartGold;

    [SerializeField]
    private DragonBones.UnityArmatureComponent UnityArmatureComponentStartBlue;

    [SerializeField]
    private DragonBones.UnityArmatureComponent UnityArmatureComponentStartGold;

    [SerializeField]
    private Transform TransformStartBlue;

    [SerializeField]
    private Transform TransformStartGold;

    [SerializeField]
    private GameObject GameObjectStartGoldShine;

    [SerializeField]
    private ParticleSystem ParticleSystemGetMoney;

    [SerializeField]
    private Transform TransformEnd;

    [SerializeField]
    private AnimationCurve AnimationCurveScale;

    /// <summary>
    /// Number of unlocked slots; it stays 1 until AwakePlace reads the level, and it is the upper
    /// bound for PlaceSet.
    /// </summary>
    private int PlaceHave = 1;

    /// <summary>
    /// Number of occupied slots; MoveInOneDoge fills slots from index 0 upward, so the next empty
    /// slot is at index PlaceSet.
    /// </summary>
    private int PlaceSet;

    private const int MaxHave = 10;

    /// <summary>
    /// True while the Flashing coroutine loops; Flash checks it to avoid starting a second
    /// coroutine, and StopFlash clears it to end the loop.
    /// </summary>
    private bool flashing;

    private Sprite HollowFoot => SpritesFootPrintState[0];

    private Sprite FullFoot => SpritesFootPrintState[1];

    public bool IsMoreThanOne => PlaceSet > 1;

    public bool HasDogeRun => PlaceSet > 0;

    /// <summary>
    /// World position of slot 0, whether or not that slot is unlocked.
    /// </summary>
    public Vector3 FirstFootPos => SpriteRenderersFootPrint[0].transform.position;

    private void Start()
    {
    }

    public void AwakePlace()
    {
        // Levels above 10 are clamped, so level 25 gives 10 unlocked slots and level 3 gives 3.
        if (Singleton<PlayerDataSystem>.Instance.GetLevel() > MaxHave)
        {
            PlaceHave = MaxHave;
        }
        else
        {
            PlaceHave = Singleton<PlayerDataSystem>.Instance.GetLevel();
        }
        // Only the unlocked slots are set to white; the rest keep whatever colour they already
        // had.
        for (int i = 0; i < PlaceHave; i++)
        {
            SpriteRenderersFootPrint[i].color = Color.white;
        }
        // Both the counter text and the bonus label are placed at the same point, converted from a
        // world transform into canvas coordinates.
        RectTransformTextNowPlace.anchoredPosition = UIPosition.WorldToUI(RectTransformCanvasMain, TransformNowOnRacePose.position);
        RectTransformAdd10Per.anchoredPosition = UIPosition.WorldToUI(RectTransformCanvasMain, TransformNowOnRacePose.position);
        ShowNowPlace();
    }

    public void AddOnePlace()
    {
        // Once 10 slots are unlocked, further calls change nothing and skip the UI refresh.
        if (PlaceHave >= MaxHave)
        {
            PlaceHave = MaxHave;
            return;
        }
        // Index PlaceHave is the first locked slot and is lit before the count grows; with 4
        // unlocked, slot 4 is lit and PlaceHave becomes 5.
        SpriteRenderersFootPrint[PlaceHave].color = Color.white;
        PlaceHave++;
        ShowNowPlace();
    }

    public void MoveInOneDoge()
    {
        // The call is ignored once every unlocked slot is occupied.
        if (PlaceSet >= PlaceHave)
        {
            return;
        }
        SpriteRenderersFootPrint[PlaceSet].sprite = FullFoot;
        SpriteRenderersFootPrint[PlaceSet].color = Color.white;
        PlaceSet++;
        ShowNowPlace(true);
    }

    public void MoveOutOneDoge()
    {
        if (PlaceSet <= 0)
        {
            return;
        }
        // Scans from the top of the array and hollows the highest slot that shows the full sprite.
        for (int i = SpriteRenderersFootPrint.Length - 1; i >= 0; i--)
        {
            if (SpriteRenderersFootPrint[i].sprite == FullFoot)
            {
                SpriteRenderersFootPrint[i].sprite = HollowFoot;
                SpriteRenderersFootPrint[i].color = Color.white;
                break;
            }
        }
        PlaceSet--;
        ShowNowPlace(true);
    }

    public bool IsFull => PlaceSet >= PlaceHave;

    /// <summary>
    /// All unlocked slots must be full and more than one must be unlocked, so 1/1 keeps the blue
    /// counter while 3/3 turns gold.
    /// </summary>
    public bool IsAdd10Per()
    {
        return PlaceSet >= PlaceHave && PlaceHave > 1;
    }

    private void ShowNowPlace(bool showAnimate = false)
    {
        // Shows occupied over unlocked, for example "2/5".
        TextNowPlace.text = string.Format("{0}/{1}", PlaceSet.ToString(), PlaceHave.ToString());
        if (IsAdd10Per())
        {
            GameObjectTextNowPlace.SetActive(false);
            GameObjectAdd10Per.SetActive(true);
            ParticleSystemTipsAdd10Per.Play();
            ParticleSystemAdd10PerBig.Play();
            GameObjectStartBlue.SetActive(false);
            GameObjectStartGold.SetActive(true);
            // Only MoveInOneDoge and MoveOutOneDoge pass showAnimate; AwakePlace and AddOnePlace
            // swap the displays without playing the armature animation.
            if (showAnimate)
            {
                UnityArmatureComponentStartGold.animation.Play("up", 1);
                UnityArmatureComponentStartGold.animation.timeScale = 2f;
                StartCoroutine(RunAdd10PerFollowScale());
            }
            // Money per second is recalculated on every refresh that lands in the bonus state,
            // animated or not.
            SingletonMono<GameSystem>.Instance.RefreshMoneyPerSec();
        }
        else
        {
            GameObjectTextNowPlace.SetActive(true);
            GameObjectAdd10Per.SetActive(false);
            ParticleSystemTipsAdd10Per.Stop();
            GameObjectStartBlue.SetActive(true);
            GameObjectStartGold.SetActive(false);
            // In stage 2, an assigned shine object is hidden on leaving the bonus state;
            // RunAdd10PerFollowScale shows it again after the gold animation.
            if (SingletonMono<GameSystem>.Instance.NowStage == 2 && GameObjectStartGoldShine != null)
            {
                GameObjectStartGoldShine.SetActive(false);
            }
            if (showAnimate)
            {
                UnityArmatureComponentStartBlue.animation.Play("down", 1);
                UnityArmatureComponentStartBlue.animation.timeScale = 2f;
                StartCoroutine(RunTextNowPlaceFollowScale());
            }
        }
    }

    /// <summary>
    /// While the gold armature's "up" animation plays, the bonus label tracks 0.9 times the
    /// armature transform's scale each frame. It then settles at 0.9 of unit scale. In stage 2 the
    /// gold object is swapped for the shine object.
    /// </summary>
    private IEnumerator RunAdd10PerFollowScale()
    {
        RectTransformAdd10Per.localScale = Vector3.one * 0.9f;
        while (UnityArmatureComponentStartGold.animation.isPlaying)
        {
            RectTransformAdd10Per.localScale = TransformStartGold.localScale * 0.9f;
            yield return null;
        }
        RectTransformAdd10Per.localScale = Vector3.one * 0.9f;
        if (SingletonMono<GameSystem>.Instance.NowStage == 2 && GameObjectStartGoldShine != null)
        {
            GameObjectStartGold.SetActive(false);
            GameObjectStartGoldShine.SetActive(true);
        }
    }

    /// <summary>
    /// Mirrors the bonus version for the blue counter, at full rather than 0.9 scale.
    /// </summary>
    private IEnumerator RunTextNowPlaceFollowScale()
    {
        RectTransformTextNowPlace.localScale = Vector3.one;
        while (UnityArmatureComponentStartBlue.animation.isPlaying)
        {
            RectTransformTextNowPlace.localScale = TransformStartBlue.localScale;
            yield return null;
        }
        RectTransformTextNowPlace.localScale = Vector3.one;
    }

    public void ShowGetMoneyEffect()
    {
        ParticleSystemGetMoney.Play();
        // Each half of the particle duration is one tween: the marker grows to 1.5x, then returns
        // to 1x, so the pulse spans one particle cycle.
        TransformEnd.DOScale(Vector3.one * 1.5f, ParticleSystemGetMoney.main.duration / 2f).OnComplete(delegate
        {
            TransformEnd.DOScale(Vector3.one, ParticleSystemGetMoney.main.duration / 2f);
        }
        );
    }

    /// <summary>
    /// Fades the alpha of slot PlaceSet from 1 toward 0, then jumps back to 1, repeating until
    /// StopFlash clears the flag or the group is full. The slot is re-read each step, so a change
    /// to PlaceSet moves the blinking to the new next slot.
    /// </summary>
    private IEnumerator Flashing()
    {
        float phase = 1f;
        flashing = true;
        while (phase > 0f && flashing && !IsFull)
        {
            SpriteRenderersFootPrint[PlaceSet].sprite = FullFoot;
            SpriteRenderersFootPrint[PlaceSet].color = new Color(1f, 1f, 1f, phase);
            phase -= Time.deltaTime;
            if (phase <= 0f)
            {
                phase = 1f;
            }
            yield return new WaitForFixedUpdate();
        }
        flashing = false;
    }

    public void Flash()
    {
        if (!IsFull)
        {
            if (!flashing)
            {
                StartCoroutine(Flashing());
            }
        }
    }

    public void StopFlash()
    {
        // Resets the next empty slot to an opaque hollow sprite; after its next yield the
        // coroutine sees the cleared flag and exits without touching the slot again.
        if (!IsFull)
        {
            flashing = false;
            SpriteRenderersFootPrint[PlaceSet].sprite = HollowFoot;
            SpriteRenderersFootPrint[PlaceSet].color = Color.white;
        }
    }
}
