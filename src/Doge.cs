/*
 * Controls one dog piece sitting in a board slot. It loads the dog's animated armature and sprites
 * from a saved DogePlaceState, then turns pointer input into actions: drag, swap or merge with
 * another slot, send onto the race track, recall, open its box, or drop on the remove target. Each
 * pointer handler runs shared guards first (tweening, popups, boxed, racing, fusing, drag
 * permission) and acts only if they pass. OnEndDrag runs CheckRemove, then CheckMoveToRace, then
 * CheckPlace. Every instance shares a static drag flag and a static pointer-down counter, so a
 * second dog cannot begin a drag while one is dragging. State changes are saved through
 * PlayerDataSystem, keyed by the parent slot's index in PlaceSystem.TransformsDogePlaces.
 */
using DG.Tweening;
using DragonBones;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class Doge : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// Root of the dog. Its parent is a slot transform from PlaceSystem.TransformsDogePlaces, and
    /// that slot's parent supplies the scale IsEnter uses.
    /// </summary>
    [SerializeField] private Transform TransformThis;

    [SerializeField] private GameObject PrefabDogeRun;

    /// <summary>
    /// Faded copy left at the slot while the armature is dragged away, racing or fusing. It is set
    /// to clear once the armature settles back.
    /// </summary>
    [SerializeField] private SpriteRenderer SpriteRendererStay;
    /// <summary>
    /// The two fuse sprites share the dog's sprite, slide apart and back during PlayFuse, and are
    /// cleared again by RecoverSpriteState.
    /// </summary>
    [SerializeField] private SpriteRenderer SpriteRendererFuseLeft;
    [SerializeField] private SpriteRenderer SpriteRendererFuseRight;
    [SerializeField] private Transform TransformFuseLeft;
    [SerializeField] private Transform TransformFuseRight;
    /// <summary>
    /// Replaced on every SetData. Its sortingOrder is raised to 100 while dragged and reset to 0 on
    /// release.
    /// </summary>
    [SerializeField] private UnityArmatureComponent UnityArmatureComponentDoge;
    /// <summary>
    /// The visible, movable part of the dog; dragging moves this while TransformThis stays in the
    /// slot.
    /// </summary>
    [SerializeField] private Transform TransformDogeAnimate;

    [SerializeField] private GameObject PrefabParticleOpenBox;
    [SerializeField] private GameObject PrefabParicleFuse;
    [SerializeField] private GameObject PrefabParicleRemove;
    [SerializeField] private GameObject PrefabParicleShowSmokeBox;
    [SerializeField] private GameObject PrefabParicleShowSmokeFuse;
    [SerializeField] private BoxCollider2D BoxCollider2DThis;

    /// <summary>
    /// Created on first need by CheckBoxing; unboxing only deactivates it.
    /// </summary>
    private Transform TransformBox;
    /// <summary>
    /// Offset from the pointer's world point to the armature at drag start, with z zeroed, so the
    /// dog keeps its grip point instead of jumping under the pointer.
    /// </summary>
    private Vector3 Spacing;
    /// <summary>
    /// Static, so one dog's drag blocks OnPointerDown and OnBeginDrag on every other dog until
    /// OnEndDrag clears it.
    /// </summary>
    public static bool IsDragging = false;

    private delegate void ChangeTutorial(int idx);
    private delegate void RecallTutorial();
    /// <summary>
    /// Static count of presses currently down on any dog: raised in OnPointerDown, lowered in
    /// OnPointerUp before any guard. With two fingers down, the second press sees 2 and skips the
    /// same-ID highlight.
    /// </summary>
    private static int downCount = 0;

    /// <summary>
    /// Key into DogeTable for name, level, next ID, exp and base cost.
    /// </summary>
    public string ID = string.Empty;

    public DogeRun DogeRunMy { get; private set; }

    /// <summary>
    /// 融合中禁止重複
    /// </summary>
    public bool IsPlayFuse { get; private set; }

    /// <summary>
    /// 是否正在跑步
    /// </summary>
    public bool IsOnRace {get;private set;}

    /// <summary>
    /// 是否被包開盒
    /// </summary>
    public bool IsBoxing { get; private set; }

    /// <summary>
    /// 箱子類型(用於記錄盒子類型)
    /// </summary>
    public eBoxType EBoxType { get; private set; }

    /// <summary>
    /// RefreshSameIDPlace uses this to decide which same-ID dogs are valid merge targets.
    /// </summary>
    public bool CanFuse 
    { 
        get 
        { 
            return !IsOnRace && !IsBoxing && !IsPlayFuse; 
        }
    }

    /// <summary>
    /// Matches the 0.15 s WaitForSeconds below, so each yield in PlayFuse lasts one tween step; the
    /// WaitForSeconds is cached and reused.
    /// </summary>
    private float FuseTweenTime = 0.15f;
    private WaitForSeconds WaitForSecondsTween = new WaitForSeconds(0.15f);
    /// <summary>
    /// Rest position of the armature under the root; every move-back tween targets it.
    /// </summary>
    private Vector3 DogeAnimateLocalPos = new Vector3( 0f , -1.4f , 0f );
    private Vector3 DogeAnimateLocalScale = new Vector3( 0.65f , 0.65f , 0.65f );
    private Vector3 BoxAnimateLocalPos = new Vector3( 0f , -0.5f , 0f );
    /// <summary>
    /// Added to world positions to place the tutorial finger, e.g. an armature at (0, 0, 0) gives a
    /// finger at (1.25, -0.7, 0).
    /// </summary>
    private readonly Vector3 FINGER_OFFSET_NORMAL = new Vector3(1.25f , -0.7f);
    private readonly Vector3 FINGER_OFFSET_RECALL = new Vector3(2f , -1.25f);
    
    /// <summary>
    /// The event that began this dog's drag. Non-null means this dog owns a drag, and
    /// OnDrag/OnEndDrag ignore other pointer IDs.
    /// </summary>
    private PointerEventData pointerEventData;
    /// <summary>
    /// Run when a recall finishes; TutorialSet chooses between the tutorial step and the no-op.
    /// </summary>
    private RecallTutorial RecallProcessTutorial;
    /// <summary>
    /// Used by CheckPlace for a drop on an empty slot. SwitchDogePlace moves the dog; Empty leaves
    /// it, so the move-back returns it home.
    /// </summary>
    private ChangeTutorial ChangeProcess;
    /// <summary>
    /// The single slot currently shown orange as the merge target; cleared on pointer up.
    /// </summary>
    private DogePlace orangePlace;

    /// <summary>
    /// Most handlers return while this is true, so input during a move-back, recall or remove tween
    /// is ignored. It is false when no armature exists.
    /// </summary>
    private bool IsTransformDogeAnimateTweening
    {
        get
        {
            if (TransformDogeAnimate == null)
            {
                return false;
            }

            return DOTween.IsTweening(TransformDogeAnimate);
        }
    }

    /// <summary>
    /// Snapshot for saving. Race position, rotation and run state are filled only when racing;
    /// otherwise they keep DogePlaceState defaults.
    /// </summary>
    public DogePlaceState GetClonePlaceState()
    {
        var dogePlaceState = new DogePlaceState();
        dogePlaceState.ID = ID;
        dogePlaceState.IsBoxing = IsBoxing;
        dogePlaceState.BoxType = EBoxType;
        dogePlaceState.IsOnRace = IsOnRace;

        if(IsOnRace)
        {
            dogePlaceState.NowPos = DogeRunMy.TransformDogeRun.position;
            dogePlaceState.NowAngle = DogeRunMy.TransformDogeRun.rotation;
            dogePlaceState.DogeRunStateNow = DogeRunMy.Now;
        }

        return dogePlaceState;
    }

    /// <summary>
    /// Until TutorialSet runs, drops on empty slots move the dog and recall runs no tutorial hook.
    /// </summary>
    private void Awake()
    {
        ChangeProcess = SwitchDogePlace;
        RecallProcessTutorial = Empty;
    }

    private void Empty()
    {

    }

    private void Empty(int idx)
    {

    }

    /// <summary>
    /// While CurrStep is at or before s6_RecallDog, finishing a recall completes that step.
    /// Empty-slot moves are enabled only after the first stage is finished.
    /// </summary>
    public void TutorialSet()
    {
        if (Singleton<PlayerDataSystem>.Instance.CurrStep <= eToturialStep.s6_RecallDog)
        {
            RecallProcessTutorial = TutorialMoveOut;
        }
        else
        {
            RecallProcessTutorial = Empty;
        }

        if (Singleton<PlayerDataSystem>.Instance.IsFinish_One_Stage)
        {
            GameSystem.Tutorial.CheckOpenButton();
            ChangeProcess = SwitchDogePlace;
        }
        else
        {
            ChangeProcess = Empty;
        }
    }

    /// <summary>
    /// Handed to the runner as TutorialShow. It re-enables the collider that TutorialMoveOut
    /// disabled and points the finger at the faded sprite.
    /// </summary>
    private void ShowTutorial()
    {
        GetComponent<BoxCollider2D>().enabled = true;
        GameSystem.Tutorial.ShowTutorial(eToturialStep.s6_RecallDog, FINGER_RECALL_POS , true);
    }

    /// <summary>
    /// 設定數值
    /// </summary>
    /// <param name="dogePlaceState"></param>
    public void SetData(DogePlaceState dogePlaceState)
    {
        // A fuse calls SetData again, so the previous armature is destroyed before the next one is
        // loaded.
        if(UnityArmatureComponentDoge != null)
        {
            Destroy(UnityArmatureComponentDoge.gameObject);
        }

        // Depth follows height: a root at y = 2 gets z = -2.
        var nowPos = TransformThis.position;
        nowPos.z = -nowPos.y;
        TransformThis.position = nowPos;

        ID = dogePlaceState.ID;
        // The same table name selects both the armature prefab and the sprite.
        var abName = TableStation.Load<DogeTable>().Name(ID);
        TransformDogeAnimate = ResourceStation.Load(eSourceDirectory.Doge , abName, TransformThis).transform;
        TransformDogeAnimate.localPosition = DogeAnimateLocalPos;
        UnityArmatureComponentDoge = TransformDogeAnimate.GetComponent<UnityArmatureComponent>();
        UnityArmatureComponentDoge.animation.Play(null, -1);

        var sprite = ResourceStation.LoadAsset<Sprite>(eSourceDirectory.DogeSprite , TableStation.Load<DogeTable>().Name(ID));
        SpriteRendererStay.sprite = sprite;
        SpriteRendererFuseLeft.sprite = sprite;
        SpriteRendererFuseRight.sprite = sprite;

        // IsBoxing must be set before CheckBoxing, which branches on it and reads the ID assigned
        // above for the slot level.
        IsBoxing = dogePlaceState.IsBoxing;
        CheckBoxing(dogePlaceState.BoxType);

        IsOnRace = dogePlaceState.IsOnRace;
        // A saved racer is rebuilt at its saved position, rotation and run state. The slot
        // armature is hidden and the slot shows its back tip.
        if(IsOnRace)
        {
            SpriteRendererStay.color = new Color(1f, 1f, 1f, 0.5f);
            DogeRunMy = Instantiate(PrefabDogeRun , dogePlaceState.NowPos , dogePlaceState.NowAngle).GetComponent<DogeRun>();
            DogeRunMy.SetDataByReClone(ID , dogePlaceState.DogeRunStateNow);
            DogeRunMy.TutorialShow = ShowTutorial;
            SingletonMono<FootPrintGroup>.Instance.MoveInOneDoge();
            TransformDogeAnimate.gameObject.SetActive(false);
            SingletonMono<PlaceSystem>.Instance.ShowShowBackTipsPlace(TransformThis.parent , true);
            IsOnRace = true;
        }

        EBoxType = dogePlaceState.BoxType;

        CheckNewDogeAdd();

        Singleton<PlayerDataSystem>.Instance.SetMaxdDogeID(ID);

        GameSystem.Tutorial.CheckCloneDogeTutorial(IsBoxing,FINGER_NORMAL_POS);
    }

    public Vector3 FINGER_NORMAL_POS
    {
        get
        {
            return TransformDogeAnimate.position + FINGER_OFFSET_NORMAL;
        }
    }

    public Vector3 FINGER_RECALL_POS
    {
        get
        {
            return this.SpriteRendererStay.transform.position + FINGER_OFFSET_RECALL;
        }
    }

    /// <summary>
    /// The counter is raised before any guard, so each press is matched by the decrement in
    /// OnPointerUp even when ignored. An open popup cancels drag visuals instead.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        downCount++;

        SingletonMono<GameSystem>.Instance.HideTip();

        if(IsTransformDogeAnimateTweening)
        {
            return;
        }

        if(SingletonMono<UISystem>.Instance. HavePopupOrTipsShow())
        {
            AnimationMoveBack();
            SingletonMono<PlaceSystem>.Instance.CancleSameIDPlace();
            SingletonMono<UISystem>.Instance.HideRemoveDoge();
            return;
        }

        if(IsBoxing)
        {
            return;
        }

        if (IsOnRace)
        {
            return;
        }

        if (IsDragging)
        {
            return;
        }

        if (IsPlayFuse)
        {
            return;
        }

        if (!Singleton<PlayerDataSystem>.Instance.CanDragDoge)
        {
            return;
        }

        UsefullMethod.PlayDogeSound(ID);

        // Only the first of simultaneous presses highlights the slots holding the same ID.
        if (downCount <= 1)
        {
            SingletonMono<PlaceSystem>.Instance.ShowSameIDPlace(this);
        }

        // The remove target appears only when CanRemove allows it.
        if (CanRemove)
        {
            SingletonMono<UISystem>.Instance.ShowRemoveDoge();
        }

        SingletonMono<FootPrintGroup>.Instance.Flash();
    }

    /// <summary>
    /// Claims the drag for this pointer, records the grip offset, shows the faded copy at the slot
    /// and raises the armature's draw order above other dogs.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (IsTransformDogeAnimateTweening)
        {
            return;
        }

        if (IsDragging)
        {
            return;
        }

        if(IsBoxing)
        {
            return;
        }

        if(pointerEventData != null)
        {
            return;
        }

        if(IsPlayFuse)
        {
            return;
        }

        if(!Singleton<PlayerDataSystem>.Instance.CanDragDoge)
        {
            return;
        }

        pointerEventData = eventData;

        Spacing = Camera.main.ScreenToWorldPoint(eventData.position) - TransformDogeAnimate.position;
        Spacing.z = 0;
        SpriteRendererStay.color = new Color(1f, 1f, 1f, 0.5f);
        SetArmature(100);
        IsDragging = true;
    }

    /// <summary>
    /// Only the pointer that began the drag moves the dog. Each move refreshes merge highlights and
    /// the remove-target hover.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (IsTransformDogeAnimateTweening)
        {
            return;
        }

        if (pointerEventData == null || pointerEventData.pointerId != eventData.pointerId)
        {
            return;
        }

        if(SingletonMono<UISystem>.Instance.HavePopupOrTipsShow())
        {
            AnimationMoveBack();
            SingletonMono<PlaceSystem>.Instance.CancleSameIDPlace();
            SingletonMono<UISystem>.Instance.HideRemoveDoge();
            return;
        }

        if (IsBoxing)
        {
            return;
        }

        if(IsOnRace)
        {
            return;
        }

        if(IsPlayFuse)
        {
            return;
        }

        if(!Singleton<PlayerDataSystem>.Instance.CanDragDoge)
        {
            return;
        }

        SetDogeAnimatePos(eventData.position);

        RefreshSameIDPlace();
        SingletonMono<UISystem>.Instance.IsMouseOnRemoveDoge();
    }

    /// <summary>
    /// Drag ownership and the static flag are released before any outcome, so they are freed even
    /// when the dog is removed. Removal wins; otherwise the race is tried before slot placement.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (pointerEventData == null || pointerEventData.pointerId != eventData.pointerId)
        {
            return;
        }

        this.pointerEventData = null;
        IsDragging = false;

        if (CheckRemove())
        {
            return;
        }

        CheckMoveToRace();
        CheckPlace();
    }

    /// <summary>
    /// The merge target and press counter are reset before any guard. A tap inside the collider
    /// opens a boxed dog or recalls a racer when allowed. A racer that cannot be recalled falls
    /// through to the normal release.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        orangePlace = null;
        downCount--;

        SingletonMono<GameSystem>.Instance.ResetIdleCD();

        if (IsTransformDogeAnimateTweening)
        {
            return; 
        }

        if(SingletonMono<UISystem>.Instance.HavePopupOrTipsShow())
        {
            AnimationMoveBack();
            SingletonMono<PlaceSystem>.Instance.CancleSameIDPlace();
            SingletonMono<UISystem>.Instance.HideRemoveDoge();
            return;
        }

        if(IsBoxing)
        {
            if (!OverlapPoint(eventData.position))
            {
                return;
            }

            Unboxing();
            return;
        }

        if (IsOnRace)
        {
            if (!OverlapPoint(eventData.position))
            {
                return;
            }

            if(Singleton<PlayerDataSystem>.Instance.CanRecall)
            {
                MoveOutRace();
                return;
            }
        }

        if (IsPlayFuse)
        {
            return;
        }

        SetArmature(0);

        if (downCount <= 0)
        {
            // After a drag, hiding the remove target is left to CheckRemove.
            if (!eventData.dragging)
            {
                SingletonMono<UISystem>.Instance.HideRemoveDoge();
            }

            SingletonMono<FootPrintGroup>.Instance.StopFlash();
            SingletonMono<PlaceSystem>.Instance.CancleSameIDPlace();
        }
    }

    #region Private Function

    /// <summary>
    /// Converts the screen point to world space; OverlapPoint uses only x and y.
    /// </summary>
    private bool OverlapPoint(Vector2 point)
    {
        return BoxCollider2DThis.OverlapPoint(Camera.main.ScreenToWorldPoint(point));
    }

    /// <summary>
    /// Blocks removal of the dog whose ID equals the stored maximum ID, and when PlaceSystem.IsLast
    /// reports true.
    /// </summary>
    private bool CanRemove
    {
        get
        {
            if(Singleton<PlayerDataSystem>.Instance.GetMaxDogeID() == ID)
            {
                return false;
            }

            if(SingletonMono<PlaceSystem>.Instance.IsLast())
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Example: pointer world point (3, 2) with Spacing (0.5, 0.2) places the armature at (2.5,
    /// 1.8, 0).
    /// </summary>
    private void SetDogeAnimatePos(Vector2 screenPos)
    {
        if (TransformDogeAnimate == null)
        {
            return;
        }

        var pos = Camera.main.ScreenToWorldPoint(screenPos);
        pos.z = 0;
        TransformDogeAnimate.position = pos - Spacing;
    }

    private void SetArmature(int order)
    {
        if (UnityArmatureComponentDoge != null)
        {
            UnityArmatureComponentDoge.sortingOrder = order;
        }
    }

    /// <summary>
    /// For every other slot holding a fusable dog of the same ID, the slot is shown orange when the
    /// dragged dog is inside its range, or in the plain same-ID style otherwise. Only the first
    /// entered slot turns orange until the dog leaves it.
    /// </summary>
    private void RefreshSameIDPlace()
    {
        var transformsDogePlaces = SingletonMono<PlaceSystem>.Instance.TransformsDogePlaces;

        for (int i = 0; i < transformsDogePlaces.Count; i++)
        {
            var dogePlace = transformsDogePlaces[i].GetComponent<DogePlace>();

            if (dogePlace.transform == TransformThis.parent)
            {
                continue;
            }

            var doge = dogePlace.GetComponentInChildren<Doge>();
            if (doge == null)
            {
                continue;
            }

            if(doge.CanFuse && ID == doge.ID)
            {
                if(IsEnter(dogePlace.transform.position))
                {
                    if(orangePlace == null)
                    {
                        dogePlace.ShowOrangePlace();
                        orangePlace = dogePlace;
                    }
                }
                else
                {
                    dogePlace.ShowSameDogeIDPlace();
                    if(dogePlace == orangePlace)
                    {
                        orangePlace = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true when the dog was released over the remove target, which ends OnEndDrag's
    /// handling.
    /// </summary>
    private bool CheckRemove()
    {
        if(!SingletonMono<UISystem>.Instance.IsMouseOnRemoveDoge())
        {
            SingletonMono<UISystem>.Instance.HideRemoveDoge();
            return false;
        }

        SingletonMono<PlaceSystem>.Instance.CancleSameIDPlace();
        RemoveDoge();
        return true;
    }

    private void CheckMoveToRace()
    {
        //已經在跑道
        if(IsOnRace)
        {
            return;
        }

        //滿了
        if(SingletonMono<FootPrintGroup>.Instance.IsFull)
        {
            return;
        }

        if(!Singleton<PlayerDataSystem>.Instance.CanMoveToRace)
        {
            return;
        }

        if(TransformDogeAnimate == null)
        {
            return;
        }

        // Tests a point 0.75 above the armature, the same offset IsEnter uses.
        if(SingletonMono<FootPrintGroup>.Instance.Collider2DThis.OverlapPoint(TransformDogeAnimate.position + (Vector3.up * 0.75f)))
        {
            // The runner replaces the visible armature, the footprint group counts one more dog,
            // and the slot's saved state records the race position and run state.
            DogeRunMy = Instantiate(PrefabDogeRun, TransformDogeAnimate.position, Quaternion.identity).GetComponent<DogeRun>();
            DogeRunMy.SetDataByDoge(ID);
            SingletonMono<FootPrintGroup>.Instance.MoveInOneDoge();
            TransformDogeAnimate.gameObject.SetActive(false);
            SingletonMono<PlaceSystem>.Instance.ShowShowBackTipsPlace(TransformThis.parent, true);
            IsOnRace = true;
            DogeRunMy.TutorialShow = ShowTutorial;
            GameSystem.Tutorial.FinishStep(eToturialStep.s10_DragDogToRace);
            GameSystem.Tutorial.FinishStep(eToturialStep.s4_DragDogToRace);
            TutorialSet();

            // The parent slot's index is the save key; the state is read, updated and written
            // back.
            var placeState = Singleton<PlayerDataSystem>.Instance.GetDogePlaceState(SingletonMono<PlaceSystem>.Instance.TransformsDogePlaces.IndexOf(TransformThis.parent));
            placeState.IsOnRace = true;
            placeState.NowPos = DogeRunMy.TransformDogeRun.position;
            placeState.NowAngle = DogeRunMy.TransformDogeRun.rotation;
            placeState.DogeRunStateNow = DogeRunMy.Now;
            Singleton<PlayerDataSystem>.Instance.SetDogePlaceStateAndSave(SingletonMono<PlaceSystem>.Instance.TransformsDogePlaces.IndexOf(TransformThis.parent) , placeState);
        }
    }

    /// <summary>
    /// Takes the first other active slot whose range contains the dog. More than one child means
    /// occupied: ChangePlace makes a dog the slot's first child, which FuseDoge reads as child 0.
    /// The move-back always follows, gliding the armature to rest in whichever slot now holds it.
    /// </summary>
    private void CheckPlace()
    {
        var dogePlaces = SingletonMono<PlaceSystem>.Instance.TransformsDogePlaces;
        var myIndex = dogePlaces.IndexOf(TransformThis.parent);

        for (int i = 0; i < dogePlaces.Count; i++)
        {
            var place = dogePlaces[i];

            if (place == TransformThis.parent || !place.gameObject.activeSelf)
            {
                continue;
            }

            if(IsEnter(place.position))
            {
                if (place.childCount > 1)
                {
                    FuseDoge(i, myIndex);
                }
                else
                {
                    ChangeProcess(i);
                }

                break;
            }
        }

        AnimationMoveBack();
    }

    /// <summary>
    /// Clears the old slot's level and the faded copy before moving.
    /// </summary>
    private void SwitchDogePlace(int idx)
    {
        Clear();
        ChangePlace(idx);
    }

    /// <summary>
    /// Example: RectRange 0.5 and board scale 2 give a range of 1. For a slot at (0, 0), the point
    /// 0.75 above the armature must have x in [-1, 1] and y in [1, 3], since the y window is
    /// centred 1 × scale = 2 above the slot.
    /// </summary>
    private bool IsEnter(Vector2 plecePos)
    {
        var RectRange = SingletonMono<PlaceSystem>.Instance.RectRange;
        var RectRangeScaling = RectRange * TransformThis.parent.parent.localScale.x;
        var dogePos = new Vector2(TransformDogeAnimate.position.x, TransformDogeAnimate.position.y + 0.75f);

        return dogePos.x <= plecePos.x + RectRangeScaling
            && dogePos.x >= plecePos.x - RectRangeScaling
            && dogePos.y <= plecePos.y + (1 * TransformThis.parent.parent.localScale.x) + RectRangeScaling
            && dogePos.y >= plecePos.y + (1 * TransformThis.parent.parent.localScale.x) - RectRangeScaling;
    }

    /// <summary>
    /// Skipped while the armature is hidden (racing or fusing). Otherwise it tweens home in 0.1 s
    /// and clears the faded copy on completion.
    /// </summary>
    private void AnimationMoveBack()
    {
        if(TransformDogeAnimate.gameObject.activeSelf)
        {
            if (TransformDogeAnimate != null)
            {
                TransformDogeAnimate.DOLocalMove(DogeAnimateLocalPos, 0.1f).OnComplete(() =>
                {
                    SpriteRendererStay.color = Color.clear;
                });
            }
        }
    }

    /// <summary>
    /// Nothing happens when this ID has no next level, or the target is fusing or racing. A boxed
    /// target or a different ID swaps the two dogs' slots. Same IDs merge: this dog takes the
    /// target slot, the other is destroyed, and the ID advances.
    /// </summary>
    private void FuseDoge(int index , int myIndex)
    {
        if(TableStation.Load<DogeTable>().IsNoNext(ID))
        {
            return;
        }

        var doge = SingletonMono<PlaceSystem>.Instance.TransformsDogePlaces[index].GetChild(0).GetComponent<Doge>();
        if(doge.IsPlayFuse)
        {
            return;
        }

        if(doge.IsOnRace)
        {
            return;
        }

        if (doge.IsBoxing)
        {
            ChangePlace(index);
            doge.ChangePlacceForOther(myIndex);
            return;
        }
        else if (doge.ID != ID)
        {
            ChangePlace(index);
            doge.ChangePlacceForOther(myIndex);
            return;
        }

        Clear();
        ChangePlace(index);
        Destroy(doge.gameObject);

        // The new-dog tip appears when the next ID exceeds the stored maximum.
        if (Singleton<PlayerDataSystem>.Instance.CheckNextIsMoreThanMaxID(TableStation.Load<DogeTable>().Next(ID)))
        {
            UIStation.Canvas<TipsNewDoge>().Show(ID);
        }

        // ID advances before PlayFuse, so the sound uses the new dog while exp is paid for oldID.
        var oldID = ID;
        var dogePlaceState = new DogePlaceState();
        dogePlaceState.ID = TableStation.Load<DogeTable>().Next(ID);
        ID = dogePlaceState.ID;

        // After ChangePlace, the parent is the target slot, so the new ID is saved there.
        int idx = SingletonMono<PlaceSystem>.Instance.TransformsDogePlaces.IndexOf(TransformThis.parent);
        var placeState = Singleton<PlayerDataSystem>.Instance.GetDogePlaceState(idx);
        placeState.ID = ID;
        Singleton<PlayerDataSystem>.Instance.SetDogePlaceStateAndSave(idx , placeState);
        StartCoroutine(PlayFuse(dogePlaceState, oldID));

        GameSystem.Tutorial.FinishStep(eToturialStep.s9_Fuse);
        GameSystem.Tutorial.FinishStep(eToturialStep.s3_Fuse);
    }

    /// <summary>
    /// Timeline: 0.15 s spreading the copies to ±2, 0.15 s shaking, 0.15 s closing. Then exp,
    /// particles and the SetData reload. IsPlayFuse blocks input and merging for the whole ~0.45 s.
    /// </summary>
    private IEnumerator PlayFuse(DogePlaceState dogePlaceState , string oldID)
    {
        IsPlayFuse =  true;
        UsefullMethod.PlayDogeSound(ID);
        TransformDogeAnimate.gameObject.SetActive(false);

        SpriteRendererStay.color = new Color(1f, 1f, 1f, 0.5f);
        SpriteRendererFuseLeft.color = Color.white;
        SpriteRendererFuseRight.color = Color.white;
        TransformFuseLeft.DOLocalMoveX(-2f, FuseTweenTime);
        TransformFuseRight.DOLocalMoveX(2f, FuseTweenTime);

        yield return WaitForSecondsTween;
        TransformFuseLeft.DOShakePosition(FuseTweenTime , Vector3.one * 0.25f, 100, 90, false, true);
        TransformFuseRight.DOShakePosition(FuseTweenTime , Vector3.one * 0.25f, 100, 90, false, true);
        
        yield return WaitForSecondsTween;
        TransformFuseLeft.DOLocalMoveX(0f, FuseTweenTime);
        TransformFuseRight.DOLocalMoveX(0f, FuseTweenTime);

        yield return WaitForSecondsTween;
        
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.Fuse);
        SingletonMono<ValueSystem>.Instance.AddExp(TableStation.Load<DogeTable>().Exp(oldID), TransformThis.position);
        Instantiate(PrefabParicleFuse, TransformThis.position , Quaternion.identity);
        Instantiate(PrefabParicleShowSmokeFuse, TransformThis.position, Quaternion.identity);

        RecoverSpriteState();
        SetData(dogePlaceState);
        IsPlayFuse = false;
    }

    private void CheckNewDogeAdd()
    {
        if(!Singleton<PlayerDataSystem>.Instance.IsHaveDoge(ID))
        {
            Singleton<PlayerDataSystem>.Instance.AddDogeHave(ID);
        }
    }

    /// <summary>
    /// Undoes PlayFuse's visuals: armature shown at rest, all copy sprites cleared.
    /// </summary>
    private void RecoverSpriteState()
    {
        TransformDogeAnimate.gameObject.SetActive(true);
        TransformDogeAnimate.localPosition = DogeAnimateLocalPos;
        SpriteRendererStay.color = Color.clear;
        SpriteRendererFuseLeft.color = Color.clear;
        SpriteRendererFuseRight.color = Color.clear;
    }

    /// <summary>
    /// Level -1 marks the current slot as showing no level before the dog leaves it.
    /// </summary>
    private void Clear()
    {
        SingletonMono<PlaceSystem>.Instance.SetLevel(TransformThis.parent , -1);
        SpriteRendererStay.color = Color.clear;
    }

    /// <summary>
    /// The armature's world position is kept across the reparent, so it can tween from the drop
    /// point to rest. The root sits 1.35 above the slot at z = -y. A boxed dog shows no level.
    /// </summary>
    public void ChangePlace(int index)
    {
        var nextPlace = SingletonMono<PlaceSystem>.Instance.TransformsDogePlaces[index];
        var nowPos = TransformDogeAnimate.position;
        TransformThis.SetParent(nextPlace);
        TransformThis.localPosition = Vector3.up * 1.35f;
        var newPos = TransformThis.position;
        newPos.z = -newPos.y;
        TransformThis.position = newPos;
        TransformThis.localScale = Vector3.one;
        TransformThis.SetAsFirstSibling();
        TransformDogeAnimate.position = nowPos;

        if(IsBoxing)
        {
            SingletonMono<PlaceSystem>.Instance.SetLevel(TransformThis.parent, -1);
        }
        else
        {
            SingletonMono<PlaceSystem>.Instance.SetLevel(nextPlace, TableStation.Load<DogeTable>().Level(ID));
        }
    }

    /// <summary>
    /// Moves the displaced dog in a swap. The box and armature keep their world positions through
    /// the reparent, then both tween to rest over 0.25 s.
    /// </summary>
    public void ChangePlacceForOther(int index)
    {
        var newPos = TransformThis.position;
        newPos.z = -newPos.y;
        TransformThis.position = newPos;

        TransformThis.localScale = Vector3.one;
        var pos = TransformBox != null ? TransformBox.position : transform.position;

        ChangePlace(index);
        if (TransformBox != null)
        {
            TransformBox.position = pos;
        }

        TransformDogeAnimate.DOLocalMove(DogeAnimateLocalPos, 0.25f);
        if (TransformBox != null)
        {
            TransformBox.DOLocalMove(BoxAnimateLocalPos, 0.25f);
        }
    }

    /// <summary>
    /// An empty state is saved and the dog is unparented at once, so the slot reads as free while
    /// the dog shrinks into the remove target for 0.25 s. On completion it pays BaseCost and
    /// destroys itself.
    /// </summary>
    private void RemoveDoge()
    {
        Singleton<PlayerDataSystem>.Instance.SetDogePlaceStateAndSave(SingletonMono<PlaceSystem>.Instance.TransformsDogePlaces.IndexOf(TransformThis.parent) , new DogePlaceState());
        SingletonMono<PlaceSystem>.Instance.SetLevel(TransformThis.parent , -1);
        TransformThis.SetParent(null);

        TransformDogeAnimate.DOMove(SingletonMono<UISystem>.Instance.RemoveDogePos(), 0.25f);
        TransformDogeAnimate.DOScale(Vector3.zero, 0.25f).OnComplete(() => 
        {
            SingletonMono<UISystem>.Instance.HideRemoveDoge();
            SingletonMono<ValueSystem>.Instance.Money += TableStation.Load<DogeTable>().BaseCost(ID);
            Instantiate(PrefabParicleRemove, TransformDogeAnimate.position, Quaternion.identity);
            Destroy(this.gameObject);
        });
    }

    /// <summary>
    /// The armature reappears at the runner's position and tweens home. The race flag, runner and
    /// saved state are cleared only when that tween completes.
    /// </summary>
    private void MoveOutRace()
    {
        if(IsTransformDogeAnimateTweening)
        {
            return;
        }

        SingletonMono<FootPrintGroup>.Instance.MoveOutOneDoge();
        TransformDogeAnimate.gameObject.SetActive(true);
        TransformDogeAnimate.position = DogeRunMy.TransformDogeRun.position;
        DogeRunMy.gameObject.SetActive(false);
        SingletonMono<PlaceSystem>.Instance.ShowShowBackTipsPlace(TransformThis.parent, false);
        TransformDogeAnimate.DOLocalMove(DogeAnimateLocalPos, 0.25f).OnComplete(() =>
        {
            SpriteRendererStay.color = Color.clear;
            IsOnRace = false;
            DogeRunMy.MoveOut();
            DogeRunMy = null;
            RecallProcessTutorial();
            var placeState = Singleton<PlayerDataSystem>.Instance.GetDogePlaceState(SingletonMono<PlaceSystem>.Instance.TransformsDogePlaces.IndexOf(TransformThis.parent));
            placeState.IsOnRace = false;
            Singleton<PlayerDataSystem>.Instance.SetDogePlaceStateAndSave(SingletonMono<PlaceSystem>.Instance.TransformsDogePlaces.IndexOf(TransformThis.parent), placeState);
        });
    }

    /// <summary>
    /// Disables taps on this dog until the runner's TutorialShow calls ShowTutorial.
    /// </summary>
    private void TutorialMoveOut()
    {
        GetComponent<BoxCollider2D>().enabled = false;
        GameSystem.Tutorial.FinishStep(eToturialStep.s6_RecallDog);
    }

    /// <summary>
    /// Calls CheckBoxing with IsBoxing already false, so the box type argument has no effect there;
    /// EBoxType keeps its value.
    /// </summary>
    private void Unboxing()
    {
        IsBoxing = false;
        Instantiate(PrefabParticleOpenBox, TransformThis.position, Quaternion.identity);
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.OpenBox);
        CheckBoxing(eBoxType.Blue);
        GameSystem.Tutorial.FinishStep(eToturialStep.s8_BoxClick);
        GameSystem.Tutorial.ShowTutorial(eToturialStep.s9_Fuse, FINGER_NORMAL_POS, true);
    }

    /// <summary>
    /// Boxed: load the box named after the enum value (only once), hide the armature by zero scale
    /// and show no level. Unboxed: hide the box, restore the 0.65 scale and show the ID's level.
    /// </summary>
    private void CheckBoxing(eBoxType boxType)
    {
        if(IsBoxing)
        {
            if (TransformBox == null)
            {
                TransformBox = ResourceStation.Load(eSourceDirectory.Box , string.Format("{0}", boxType), this.transform).transform;
                TransformBox.localPosition = BoxAnimateLocalPos;
            }

            if (TransformDogeAnimate != null)
            {
                TransformDogeAnimate.localScale = Vector3.zero;
            }

            Instantiate(PrefabParicleShowSmokeBox, TransformThis.position, Quaternion.identity);
            SingletonMono<PlaceSystem>.Instance.SetLevel(TransformThis.parent, -1);
        }
        else
        {
            if (TransformBox != null)
            {
                TransformBox.gameObject.SetActive(false);
            }

            if (TransformDogeAnimate != null)
            {
                TransformDogeAnimate.localScale = DogeAnimateLocalScale;
            }

            SingletonMono<PlaceSystem>.Instance.SetLevel(TransformThis.parent, TableStation.Load<DogeTable>().Level(ID));
        }
    }

    #endregion
}
