/*
 * Runs a step-by-step tutorial by moving an animated finger pointer over game objects, keyed to
 * the current tutorial step stored in PlayerDataSystem. ShowTutorial acts only when the requested
 * step equals the current step. It places the finger and may start a coroutine that slides the
 * finger in a loop until that step stops being current. FinishStep advances the step and hides the
 * finger, which also lets any running loop exit. Start either keeps the UI in tutorial mode or,
 * once the first stage is done, unlocks buttons from the highest doge level.
 */
using DragonBones;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialSystem : MonoBehaviour
{
    [SerializeField]
    Transform TransformFinger = null;
    /// <summary>
    /// Armature on the finger object, fetched in Start; every finger coroutine polls until its
    /// animation is non-null before using it.
    /// </summary>
    UnityArmatureComponent FingerUAC;

    /// <summary>
    /// Seconds before the finger appears or starts sliding.
    /// </summary>
    const float DELAY = 0.5f;
    /// <summary>
    /// Highest-doge-level thresholds. ChecNewDogeTutorial tests the first three with equality and
    /// the stage switch with &gt;=; CheckOpenButton tests speed-up and stage switch with &gt;=.
    /// </summary>
    const int OpenSpeed_MaxDogeLv = 4;
    const int OpenShop__MaxDogeLv = 6;
    const int RatePopup_MaxDogeLv = 7;
    const int SwitchStage_MaxDogeLv = 13;
    /// <summary>
    /// 拖拽到賽跑區域距離短的 速度
    /// </summary>
    const float SHORT_MOVE_SPEED = 3;
    /// <summary>
    /// 拖拽到赛跑区域距离长的 速度
    /// </summary>
    const float LONG_MOVE_SPEED = 6;
    /// <summary>
    /// 拖拽到赛跑区域距离长与短 的 距离判断值
    /// </summary>
    const float Distance = 2.5f;
    /// <summary>
    /// FingerUAC is assigned here, so the finger coroutines can only run after Start.
    /// </summary>
    private void Start()
    {
        FingerUAC = TransformFinger.GetComponent<UnityArmatureComponent>();
        SingletonMono<UISystem>.Instance.CheckButtonStatus();

        Debug.LogError(string.Format("CurrStep({0})", Singleton<PlayerDataSystem>.Instance.CurrStep));
        // After the first stage, the finger is hidden and unlocks are recomputed from saved
        // progress; before that, the UI is put into tutorial mode.
        if (Singleton<PlayerDataSystem>.Instance.IsFinish_One_Stage)
        {
            HideFinger();
            ChecNewDogeTutorial();
            CheckOpenButton();
        }
        else
        {
            SingletonMono<UISystem>.Instance.TutorialingSet(true);
        }

    }

    /// <summary>
    /// Does nothing unless step equals the saved current step. That lets callers try several steps
    /// in a row, with only the matching one taking effect. Steps without a branch below just show
    /// the finger.
    /// </summary>
    public void ShowTutorial(eToturialStep step, Vector3 fingerPos, bool showFinger = true)
    {
        var currStep = Singleton<PlayerDataSystem>.Instance.CurrStep;
        if (currStep == step)
        {
            if (showFinger)
            {
                TransformFinger.position = fingerPos;
                // The position is set now and the finger appears DELAY seconds later. Invoke
                // refers to ShowFinger by name, so renaming that method stops the finger
                // appearing.
                Invoke("ShowFinger", DELAY);
            }

            if (step == eToturialStep.s2_Buy_2ndDog)
            {
                SingletonMono<UISystem>.Instance.SetTutorialBuy(true);
            }
            if (step == eToturialStep.s3_Fuse)
            {
                ShowTutorialFuse(step);
            }
            if (step == eToturialStep.s4_DragDogToRace)
            {
                StartCoroutine(ShowTutorialDragToRace(step));
            }
            if (step == eToturialStep.s9_Fuse)
            {
                ShowTutorialFuse(step);
            }
            if (step == eToturialStep.s10_DragDogToRace)
            {
                StartCoroutine(ShowTutorialDragToRace(step));
            }
            if (step == eToturialStep.s13_RatePopup)
            {
                StartCoroutine(CheckToPopupRate());
                SingletonMono<UISystem>.Instance.ShowButtonIAP();
            }
            if (step == eToturialStep.s14_OpenStage2)
            {
                // showFinger doubles as the button's activation flag; CheckToPopupNewStage leaves
                // it at its default of true.
                SingletonMono<UISystem>.Instance.ActiveButtonSwitchStage(showFinger);
            }
        }
    }

    /// <summary>
    /// 檢查是否彈出評分視窗
    /// </summary>
    IEnumerator CheckToPopupRate()
    {
        // Waits one fixed step, then waits out each open tip in turn; the rate popup opens only
        // after the new-doge and level-up tips have both closed.
        yield return new WaitForFixedUpdate();
        while (UIStation.Canvas<TipsNewDoge>().IsOpen) { yield return new WaitForFixedUpdate(); }
        while (UIStation.Canvas<TipsLevelUp>().IsOpen) { yield return new WaitForFixedUpdate(); }

        UIStation.Canvas<PopupRate>().Show();
    }

    /// <summary>
    /// Same waiting pattern, with the offline tip added. It then shows the new-stage tip and runs
    /// step s14 with the finger on the stage-switch button.
    /// </summary>
    IEnumerator CheckToPopupNewStage()
    {
        yield return new WaitForFixedUpdate();
        while (UIStation.Canvas<TipsNewDoge>().IsOpen) { yield return new WaitForFixedUpdate(); }
        while (UIStation.Canvas<TipsLevelUp>().IsOpen) { yield return new WaitForFixedUpdate(); }
        while (UIStation.Canvas<TipsOffline>().IsOpen) { yield return new WaitForFixedUpdate(); }

        UIStation.Canvas<TipsNewStage>().Show();
        ShowTutorial(eToturialStep.s14_OpenStage2, SingletonMono<UISystem>.Instance.FingerOnButtonSwitchPos);
    }

    void ShowFinger()
    {
        TransformFinger.gameObject.SetActive(true);
    }

    void HideFinger()
    {
        TransformFinger.gameObject.SetActive(false);
    }

    /// <summary>
    /// Finish_All and any step other than the current one return with no effect, so a repeated call
    /// for an already passed step changes nothing.
    /// </summary>
    public void FinishStep(eToturialStep step)
    {
        if (step == eToturialStep.Finish_All)
        {
            return;
        }

        var currStep = Singleton<PlayerDataSystem>.Instance.CurrStep;
        if (step != currStep)
        {
            return;
        }
        // Once progress advances, a finger loop running for this step sees CurrStep change on its
        // next frame, resumes the animation and exits.
        Singleton<PlayerDataSystem>.Instance.FinishStep(step);
        HideFinger();
        Debug.LogError(string.Format("FinishStep({0}) => {1}", step, Singleton<PlayerDataSystem>.Instance.CurrStep));

        // Finishing s6 clones the level-2 doge of the current stage.
        if (step == eToturialStep.s6_RecallDog)
        {
            var id = TableStation.Load<DogeTable>().LevelToID(SingletonMono<GameSystem>.Instance.NowStage, 2);
            SingletonMono<CloneSystem>.Instance.TutorialCloneDoge(id);
        }
        else if (step == eToturialStep.s10_DragDogToRace)
        {
            // Finishing s10 ends the first-stage tutorial. The recursive call then passes the
            // guard only if PlayerDataSystem now reports Finish_One_Stage as the current step.
            Finish_One_Stage();
            FinishStep(eToturialStep.Finish_One_Stage);
        }
    }

    void Finish_One_Stage()
    {
        HideFinger();
        // Re-enables clicking on the doge currently racing.
        var onRace = SingletonMono<PlaceSystem>.Instance.GetOnReaceDoge();
        onRace.GetComponent<BoxCollider2D>().enabled = true;
        SingletonMono<UISystem>.Instance.TutorialingSet(false);
    }

    /// <summary>
    /// 克隆 doge 新手提示
    /// </summary>
    public void CheckCloneDogeTutorial(bool isBoxing, Vector3 pos)
    {
        // s8 is shown only if finishing s7 made s8 the current step.
        if (isBoxing)
        {
            FinishStep(eToturialStep.s7_NewBox);
            ShowTutorial(eToturialStep.s8_BoxClick, pos, true);
        }
        else
        {
            // Both drag steps are tried; the current-step check lets at most one show.
            ShowTutorial(eToturialStep.s4_DragDogToRace, pos, true);
            ShowTutorial(eToturialStep.s10_DragDogToRace, pos, true);
        }
    }

    /// <summary>
    /// 新 doge 出生新手提示
    /// </summary>
    public void ChecNewDogeTutorial()
    {
        // Once the whole tutorial is finished, no level-based unlock or prompt runs from here.
        if (Singleton<PlayerDataSystem>.Instance.IsFinishTutorialAll)
        {
            return;
        }

        var maxDogeID = Singleton<PlayerDataSystem>.Instance.GetMaxDogeID();
        var level = TableStation.Load<DogeTable>().Level(maxDogeID);

        // Equality means these fire only at exactly that highest level; for example, level 5
        // triggers none of them. Level 13 or higher starts the new-stage popup on every call.
        if (level == OpenSpeed_MaxDogeLv)
        {
            SingletonMono<UISystem>.Instance.ActiveButtonSpeedUp(SingletonMono<FootPrintGroup>.Instance.HasDogeRun);
        }

        if (level == OpenShop__MaxDogeLv)
        {
            SingletonMono<UISystem>.Instance.ShowButtonShop();
            ShowTutorial(eToturialStep.s12_OpenShop, SingletonMono<UISystem>.Instance.FingerOnButtonShopPos);
        }

        if (level == RatePopup_MaxDogeLv)
        {
            ShowTutorial(eToturialStep.s13_RatePopup, Vector3.zero, false);
        }

        if (level >= SwitchStage_MaxDogeLv)
        {
            Debug.Log(string.Format("ShowTutorial({0}, {1}, {2}", eToturialStep.s14_OpenStage2, Vector3.zero, false));
            StartCoroutine(CheckToPopupNewStage());
        }
    }

    /// <summary>
    /// Buttons are enabled by &gt;= thresholds. For example, a highest level of 5 enables speed-up
    /// but not stage switching.
    /// </summary>
    public void CheckOpenButton()
    {
        //若进入 St2 则开放
        if (SingletonMono<GameSystem>.Instance.NowStage == 1)
        {
            var maxDogeID = Singleton<PlayerDataSystem>.Instance.GetMaxDogeID();
            var level = TableStation.Load<DogeTable>().Level(maxDogeID);
            SingletonMono<UISystem>.Instance.ActiveButtonSpeedUp((level >= OpenSpeed_MaxDogeLv));
            SingletonMono<UISystem>.Instance.ActiveButtonSwitchStage((level >= SwitchStage_MaxDogeLv));
        }
    }

    /// <summary>
    /// Slides the finger from where ShowTutorial placed it toward the race area, looping until the
    /// step changes. The wait uses scaled time.
    /// </summary>
    IEnumerator ShowTutorialDragToRace(eToturialStep step)
    {
        var start = TransformFinger.position;
        yield return new WaitForSeconds(DELAY);

        while (FingerUAC.animation == null) { yield return new WaitForEndOfFrame(); }

        var aniName = FingerUAC.animation.animationNames[0];
        // Holds the first animation frame while sliding; Play on exit resumes the animation.
        FingerUAC.animation.GotoAndStopByTime(aniName, 0);
        // The target is one unit right of the footprint group at the start's height, so the finger
        // moves horizontally.
        var end = SingletonMono<FootPrintGroup>.Instance.transform.position;
        end.x += 1;
        end.y = start.y;
        TransformFinger.position = start;

        // For example, start.x = 0 and end.x = 3 gives a gap of 3 > 2.5, so speed is 6 units/s;
        // end.x = 2 gives 3 units/s.
        var speed = (end.x - start.x) > Distance ? LONG_MOVE_SPEED : SHORT_MOVE_SPEED;
        while (true)
        {
            TransformFinger.position = Vector3.MoveTowards(TransformFinger.position, end, speed * Time.deltaTime);

            if (Singleton<PlayerDataSystem>.Instance.CurrStep != step)
            {
                FingerUAC.animation.Play(aniName);
                break;
            }

            // On reaching the target x, the finger jumps back to start and the slide repeats.
            if (TransformFinger.position.x >= end.x)
            {
                TransformFinger.position = start;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Needs two idle doges, and the finger slides from the first to the second. With fewer, no
    /// slide starts, though ShowTutorial has already scheduled the finger to appear.
    /// </summary>
    void ShowTutorialFuse(eToturialStep step)
    {
        Doge[] doges;
        if (GetIdleDoges(2, out doges))
        {
            StartCoroutine(ShowTutorialFuse(doges[0].FINGER_NORMAL_POS, doges[1].FINGER_NORMAL_POS, step));
        }
    }

    /// <summary>
    /// Scans places in order, skipping empty ones and doges that are racing, fusing or boxing, and
    /// stops as soon as enough are collected.
    /// </summary>
    bool GetIdleDoges(int needed, out Doge[] doges)
    {
        var places = SingletonMono<PlaceSystem>.Instance.TransformsDogePlaces;

        doges = new Doge[needed];
        int count = 0;
        for (int i = 0; i < places.Count; i++)
        {
            var doge = places[i].GetComponentInChildren<Doge>();

            if (doge == null)
            {
                continue;
            }

            if (doge.IsOnRace || doge.IsPlayFuse || doge.IsBoxing)
            {
                continue;
            }

            doges[count] = doge;
            count++;
            if (count >= doges.Length)
            {
                break;
            }
        }

        // Returns true only if exactly needed dogs were found; the array may be partly filled when
        // false.
        return count >= doges.Length;
    }

    /// <summary>
    /// The wait uses real time, so Time.timeScale does not affect it. The slide speed is fixed at 3
    /// units/s.
    /// </summary>
    public IEnumerator ShowTutorialFuse(Vector3 start, Vector3 end, eToturialStep step)
    {
        TransformFinger.position = start;
        yield return new WaitForSecondsRealtime(DELAY);

        while (FingerUAC.animation == null) { yield return new WaitForEndOfFrame(); }

        var aniName = FingerUAC.animation.animationNames[0];
        FingerUAC.animation.GotoAndStopByTime(aniName, 0);
        while (true)
        {
            TransformFinger.position = Vector3.MoveTowards(TransformFinger.position, end, 3 * Time.deltaTime);

            if (Singleton<PlayerDataSystem>.Instance.CurrStep != step)
            {
                FingerUAC.animation.Play(aniName);
                break;
            }

            // MoveTowards returns the target exactly once within one step of it, so this exact
            // comparison is reached.
            if (TransformFinger.position == end)
            {
                TransformFinger.position = start;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// A hint independent of tutorial steps. FingerUAC lives on the finger object, so this sets the
    /// same transform as TransformFinger.
    /// </summary>
    public void ShowTipDragToRace(Vector3 pos)
    {
        FingerUAC.transform.position = pos;
        ShowFinger();
        StartCoroutine(ShowTipDragToRace());
    }

    /// <summary>
    /// Starts the tip with no delay and loops until GameSystem reports the tip hidden, then hides
    /// the finger.
    /// </summary>
    IEnumerator ShowTipDragToRace()
    {
        SingletonMono<GameSystem>.Instance.ShowTip();
        Vector3 start = TransformFinger.position;

        while (FingerUAC.animation == null) { yield return new WaitForEndOfFrame(); }

        var aniName = FingerUAC.animation.animationNames[0];
        FingerUAC.animation.GotoAndStopByTime(aniName, 0);
        // The height comes from GetEndPos instead of the start height used by the tutorial drag.
        var end = GetEndPos(start);
        TransformFinger.position = start;

        var speed = (end.x - start.x) > Distance ? LONG_MOVE_SPEED : SHORT_MOVE_SPEED;
        while (true)
        {
            TransformFinger.position = Vector3.MoveTowards(TransformFinger.position, end, speed * Time.deltaTime);

            if (SingletonMono<GameSystem>.Instance.IsHideTip)
            {
                FingerUAC.animation.Play(aniName);
                HideFinger();
                break;
            }

            if (TransformFinger.position.x >= end.x)
            {
                TransformFinger.position = start;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Targets one unit right of the footprint group, with y kept at least one unit below the first
    /// footprint. For example, FirstFootPos.y = 2 and start.y = 1.5 gives 2.5 &gt;= 2, so end.y =
    /// 1; start.y = 0 keeps end.y = 0.
    /// </summary>
    Vector3 GetEndPos(Vector3 startPos)
    {
        var end = SingletonMono<FootPrintGroup>.Instance.transform.position;
        end.x += 1;
        var endMaxY = SingletonMono<FootPrintGroup>.Instance.FirstFootPos.y;

        if ((startPos.y + 1) >= endMaxY)
        {
            end.y = (endMaxY - 1);
        }
        else
        {
            end.y = startPos.y;
        }

        return end;
    }
}
