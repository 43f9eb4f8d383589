/*
 * Spawns and restores the player's Doge units on the board's places, and times random spawns of
 * either a Doge or a Rabbit. Initialize picks a tutorial hook and then rebuilds saved Doges from
 * PlayerDataSystem, so it must run before any restored Doge needs that hook. UpdateDo drives a
 * randomized countdown through MathCloneTime, which leads to CheckMaxToCloneDoge and then
 * CloneDoge. Every clone method asks PlaceSystem for empty places, instantiates PrefabDoge under
 * one, fills a DogePlaceState and, except the tutorial variants, saves it by the place's index in
 * the full place list.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class CloneSystem : SingletonMono<CloneSystem>, IUpdateMono
{
    [SerializeField] GameObject PrefabDoge;
    [SerializeField] Rabbit Rabbit;

    /// <summary>
    /// Seconds to wait before the next timed spawn, redrawn in 15 to 25 after each spawn check.
    /// </summary>
    float CloneTargetTime;
    float CloneTimer;
    Tutorial TutorialProcess;

    /// <summary>
    /// While true, timed spawns are held back but CloneTimer keeps counting, so a spawn fires on
    /// the first frame after this is cleared.
    /// </summary>
    public bool CanNotDoCloneTime = false;
    
    static readonly Vector3 Doge_LocPos = Vector3.up * 1.35f;
    const float RABBIT_PROBABILITY = 0.3f;
    /// <summary>
    /// Random.Range over floats includes both ends, so this is true about 30% of the time.
    /// </summary>
    bool IsEnableRabbit => Random.Range(0f, 1f) <= RABBIT_PROBABILITY;
    const int PLACE_IDX_0 = 0;

    #region implement

    void Start()
    {
        UpdateSystem.Instance.AddUpadteMono(this);
        CloneTargetTime = Random.Range(15f, 25f);
    }

    public void Initialize()
    {
        // The hook must be assigned here, before RecoverDoge, because CloneDogeRecover calls it
        // for each restored Doge.
        if (PlayerDataSystem.Instance.IsFinish_One_Stage)
        {
            TutorialProcess = Empty;
        }
        else
        {
            TutorialProcess = ShowTutorial;
        }

        RecoverDoge();
    }

    public void FixedUpdateDo() { }
    public void UpdateDo()
    {
        // Timed spawns only start once the first stage is finished.
        if (!PlayerDataSystem.Instance.IsFinish_One_Stage)
        {
            return;
        }

        MathCloneTime();
    }

    public void LateUpdateDo() { }
    public bool IsEnable()
    {
        return enabled;
    }

    #endregion implement

    #region Update

    void MathCloneTime()
    {
        CloneTimer += Time.deltaTime;
        if (CloneTimer >= CloneTargetTime && !CanNotDoCloneTime)
        {
            // The rabbit branch does nothing if a Rabbit is already active, and it does not fall
            // back to cloning a Doge.
            if (IsEnableRabbit)
            {
                if (!Rabbit.IsEnable())
                {
                    Rabbit.ActiveRabbit();
                }
            }
            else
            {
                if (!PlaceSystem.Instance.IsFull() && !UIStation.Canvas<TipsAdsUpgrade>().IsOpen)
                {
                    CheckMaxToCloneDoge();
                }
            }

            // The timer resets even when nothing spawned (board full, Rabbit already active,
            // upgrade tips open).
            CloneTimer = 0;
            CloneTargetTime = Random.Range(15f, 25f);
        }
    }

    #endregion Update

    #region Non Box - Recover

    void RecoverDoge()
    {
        var places = PlaceSystem.Instance.TransformsDogePlaces;
        DogePlaceState stateDoge;
        for (int i = 0; i < places.Count; i++)
        {
            // Places with no saved ID are left empty.
            stateDoge = PlayerDataSystem.Instance.GetDogePlaceState(i);
            if (string.IsNullOrEmpty(stateDoge.ID))
            {
                continue;
            }

            CloneDogeRecover(places[i], stateDoge, i);
        }
    }

    #endregion Non Box - Recover

    #region Non Box - Can have upgraded, but it will never draw a Doge

    public void CheckMaxToCloneDoge()
    {
        //取得玩家自己擁有的最大狗, ex:1-3
        var maxDogeID = PlayerDataSystem.Instance.GetMaxDogeID();
        //拆分為阶层跟等级, ex:1跟3
        var maxDogeLevel = TableStation.Load<DogeTable>().Level(maxDogeID);
        //從玩家現在大于Lv.X的狗中可產生的狗當中, 随機取得一個等级, ex Lv.0
        var randomCloneLevel = TableStation.Load<CloneTable>().RandomCloneLevel(maxDogeLevel);
        //將隨機到的Lv.X与现在阶层做索引取得ID
        var dogeId = TableStation.Load<DogeTable>().LevelToID(GameSystem.Instance.NowStage, randomCloneLevel);
        // Timed clones arrive boxed as blue boxes.
        CloneDoge(dogeId, eBoxType.Blue);
    }

    #endregion Non Box - Can have upgraded, but it will never draw a Doge

    #region Clone

    Doge GetNewDoge(Transform parent, DogePlaceState dogePlaceState)
    {
        var doge = Instantiate(PrefabDoge, parent).GetComponent<Doge>();
        doge.transform.localPosition = Doge_LocPos;
        doge.transform.SetAsFirstSibling();
        return doge;
    }

    #region 點擊 產生 新寶寶

    public void CloneDoge(string id = "", eBoxType boxType = eBoxType.Blue)
    {
        var places = PlaceSystem.Instance.EmptyDogePlaces;
        if (places.Count <= 0)
        {
            return;
        }

        // Picks among empty places only; the saved slot is then found by IndexOf in the full list,
        // e.g. empty places at full indices 2 and 5 with idx 1 save to slot 5.
        var idx = GetRandomNum(places.Count);
        var dogePlaceState = new DogePlaceState();
        dogePlaceState.IsBoxing = true;
        dogePlaceState.BoxType = boxType;
        var doge = GetNewDoge(places[idx], dogePlaceState);
        // ID is filled before SetData, since the Doge reads the state when it is set; an empty id
        // yields the current stage's Level 1 Doge.
        if (string.IsNullOrEmpty(id))
        {
            dogePlaceState.ID = TableStation.Load<DogeTable>().Level1Doge(GameSystem.Instance.NowStage);
            doge.SetData(dogePlaceState);
        }
        else
        {
            dogePlaceState.ID = id;
            doge.SetData(dogePlaceState);
        }

        PlayerDataSystem.Instance.SetDogePlaceStateAndSave(PlaceSystem.Instance.TransformsDogePlaces.IndexOf(places[idx]), dogePlaceState);
    }

    public void TutorialCloneDoge(string id = "")
    {
        var places = PlaceSystem.Instance.EmptyDogePlaces;
        if (places.Count <= 0)
        {
            return;
        }

        var dogePlaceState = new DogePlaceState();
        dogePlaceState.IsBoxing = true;
        dogePlaceState.BoxType = eBoxType.Blue;
        // Always uses the first empty place rather than a random one, and unlike CloneDoge it does
        // not save the state.
        var doge = GetNewDoge(places[PLACE_IDX_0], dogePlaceState);
        doge.TutorialSet();
        if (string.IsNullOrEmpty(id))
        {
            dogePlaceState.ID = TableStation.Load<DogeTable>().Level1Doge(GameSystem.Instance.NowStage);
            doge.SetData(dogePlaceState);
        }
        else
        {
            dogePlaceState.ID = id;
            doge.SetData(dogePlaceState);
        }
    }

    public void CloneDogeNoBox(string id = "")
    {
        var places = PlaceSystem.Instance.EmptyDogePlaces;
        if (places.Count <= 0)
        {
            return;
        }

        var idx = GetRandomNum(places.Count);
        var dogePlaceState = new DogePlaceState();
        dogePlaceState.IsBoxing = false;
        // Orange box type with IsBoxing false, so this Doge appears already unboxed.
        dogePlaceState.BoxType = eBoxType.Orange;
        var doge = GetNewDoge(places[idx], dogePlaceState);
        if (string.IsNullOrEmpty(id))
        {
            dogePlaceState.ID = TableStation.Load<DogeTable>().Level1Doge(GameSystem.Instance.NowStage);
            doge.SetData(dogePlaceState);
        }
        else
        {
            dogePlaceState.ID = id;
            doge.SetData(dogePlaceState);
        }

        PlayerDataSystem.Instance.SetDogePlaceStateAndSave(PlaceSystem.Instance.TransformsDogePlaces.IndexOf(places[idx]), dogePlaceState);
    }

    int GetRandomNum(int max)
    {
        // Integer Random.Range excludes max, e.g. max 4 gives 0 to 3, so the clamps keep the
        // result within 0 to max-1.
        var idx = Random.Range(0, max);
        if (idx < 0)
        {
            idx = 0;
        }
        else if (idx > max - 1)
        {
            idx = max - 1;
        }

        return idx;
    }

    /// <summary>
    /// Builds a fresh unboxed state holding the current stage's Level 1 Doge ID.
    /// </summary>
    DogePlaceState Lv1NoBoxState()
    {
        var dogePlaceState = new DogePlaceState();
        dogePlaceState.IsBoxing = false;
        dogePlaceState.BoxType = eBoxType.Blue;
        dogePlaceState.ID = TableStation.Load<DogeTable>().Level1Doge(GameSystem.Instance.NowStage);
        return dogePlaceState;
    }

    #endregion 點擊 產生 新寶寶

    #region 購買 Lv.1 寶寶

    public void CloneDoge1MoveIn(Vector3 startPos)
    {
        var places = PlaceSystem.Instance.EmptyDogePlaces;
        if (places.Count <= 0)
        {
            return;
        }

        var idx = GetRandomNum(places.Count);
        var doge = Instantiate(PrefabDoge, places[idx]).GetComponent<Doge>();
        // Starts at the given world position and slides over 0.25 seconds to the standard spot
        // inside its place; the save below happens right away, not after the slide.
        doge.transform.position = startPos;
        doge.transform.DOLocalMove(Doge_LocPos, 0.25f);
        doge.transform.SetAsFirstSibling();
        var dogePlaceState = Lv1NoBoxState();
        doge.SetData(dogePlaceState);
        PlayerDataSystem.Instance.SetDogePlaceStateAndSave(PlaceSystem.Instance.TransformsDogePlaces.IndexOf(places[idx]), dogePlaceState);
    }

    public void TutorialDoge1MoveIn(Vector3 startPos, int placeIdx)
    {
        var places = PlaceSystem.Instance.TransformsDogePlaces;
        // Uses placeIdx directly in the full place list without checking it is empty, and saves
        // nothing.
        var doge = Instantiate(PrefabDoge, places[placeIdx]).GetComponent<Doge>();
        doge.transform.position = startPos;
        doge.transform.DOLocalMove(Doge_LocPos, 0.25f)
             .OnComplete(() =>
             {
                 // After the slide only the Doge in place 0 stays draggable; the tutorial then
                 // closes the buy steps, points at this Doge for fusing and points again at the
                 // buy button.
                 var canDrag = placeIdx == PLACE_IDX_0;
                 doge.GetComponent<BoxCollider2D>().enabled = canDrag;
                 doge.TutorialSet();

                 GameSystem.Tutorial.FinishStep(eToturialStep.s2_Buy_2ndDog);
                 GameSystem.Tutorial.FinishStep(eToturialStep.s1_Buy_1stDog);
                 GameSystem.Tutorial.ShowTutorial(eToturialStep.s3_Fuse, doge.FINGER_NORMAL_POS, true);

                 GameSystem.Tutorial.ShowTutorial(eToturialStep.s2_Buy_2ndDog, UISystem.Instance.FingerOnButtonBuyPos, true);
             });
        doge.transform.SetAsFirstSibling();
        doge.SetData(Lv1NoBoxState());
    }

    #endregion 購買 Lv.1 寶寶

    delegate void Tutorial(Doge doge, int placeIdx);
    /// <summary>
    /// placeIdx defaults to -1, which in ShowTutorial matches neither place 0 nor 1, so the Doge's
    /// collider is turned off.
    /// </summary>
    void CloneDogeRecover(Transform parent, DogePlaceState dogePlaceState, int placeIdx = -1)
    {
        var doge = GetNewDoge(parent, dogePlaceState);
        if (string.IsNullOrEmpty(dogePlaceState.ID))
        {
            dogePlaceState.ID = TableStation.Load<DogeTable>().ListID[0];
            doge.SetData(dogePlaceState);
        }
        else
        {
            doge.SetData(dogePlaceState);
            // Runs Empty once the first stage is done, otherwise ShowTutorial.
            TutorialProcess(doge, placeIdx);
        }
    }

    void Empty(Doge doge, int placeIdx) { }
    void ShowTutorial(Doge doge, int placeIdx)
    {
        var canTapClick = placeIdx == PLACE_IDX_0;
        // Place 0 can always be tapped; place 1 is only draggable when the saved DragStep flag is
        // set, and every other place's collider is off.
        var canDrag = PlayerDataSystem.Instance.DragStep && placeIdx == 1;
        doge.GetComponent<BoxCollider2D>().enabled = (canTapClick) ? true : canDrag;
        doge.TutorialSet();

        GameSystem.Tutorial.ShowTutorial(eToturialStep.s3_Fuse, doge.FINGER_NORMAL_POS, true);
        GameSystem.Tutorial.ShowTutorial(eToturialStep.s9_Fuse, doge.FINGER_NORMAL_POS, true);
    }

    #endregion Clone

}
