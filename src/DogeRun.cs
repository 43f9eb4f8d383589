/*
 * Drives one running dog. Awake registers it with the update loop and GameSystem, each UpdateDo
 * advances its DogeRunStateContext state, and each trigger hit adds the table profit to
 * ValueSystem.Money. CheckSpeedUp rebuilds the effective speed from StaticSpeed, the global
 * speed-up and a one-second click boost, and the movement states read that value through Speed.
 * The SetData methods load the table data, the animation and a trail color borrowed from
 * GameSystem, then pick the first state; MoveOut undoes all of it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DragonBones;

public class DogeRun : MonoBehaviour, IUpdateMono, ISpeedObserver, IPointerDownHandler
{
    public string ID = string.Empty;
    public DogeRunStateNow Now;
    public Transform TransformDogeRun;
    public TrailRenderer TrailRendererSpeedUpTaril;
    public Transform TransformDogeRunAnimate;
    public UnityArmatureComponent UnityArmatureComponentDogeRun;
    public GameObject PrefabGetMoneyUI;
    [SerializeField]
    private ParticleSystem ParticleSystemSmoke;
    /// <summary>
    /// Effective speed read by the movement states. CheckSpeedUp recomputes it from StaticSpeed,
    /// the unboosted value that the SetData methods take from IniSpeed.
    /// </summary>
    private float speed = 10f;     //一開始就不是靜態速度，會受到強化影響
    public float Speed
    {
        get
        {
            //狗狗最終速度加成
            return speed;
        }
    }
    private float StaticSpeed = 10f;     //記錄靜態速度，並做還原
    private DogeRunStateContext DogeRunStateContext = new DogeRunStateContext();
    private bool IsClickSpeedUp = false;
    private string NowTrailColor = string.Empty;
    /// <summary>
    /// Runs after every payout. It is ShowTutorial until the first stage is finished, and Empty
    /// after that or once SwitchProcess is called.
    /// </summary>
    private Tutorial TutorialProcess;
    public Tutorial TutorialShow;

    #region 教學系統區塊區
    public delegate void Tutorial();

    private void Empty() { }
    #endregion

    #region 基本流程
    private void Awake()
    {
        SingletonMono<UpdateSystem>.Instance.AddUpadteMono(this);
        SingletonMono<GameSystem>.Instance.Register(this);

        if (Singleton<PlayerDataSystem>.Instance.IsFinish_One_Stage)
        {
            TutorialProcess = Empty;
        }
        else
        {
            TutorialProcess = ShowTutorial;
        }
    }

    public void FixedUpdateDo() 
    {
        
    }

    public void UpdateDo()
    {
        DogeRunStateContext.StateUpdate();
    }

    public void LateUpdateDo()
    {
    }

    public bool IsEnable()
    {
        return enabled;
    }

    //取得獲利
    private void OnTriggerEnter2D(Collider2D collider)
    {
        // Payout order is table profit, then the purchased multiplier, then the optional footprint
        // bonus. A profit of 100 on stage 1 with the 4x flag becomes 400, then 440 with the bonus.
        long _Money = TableStation.Load<DogeTable>().Profit(ID);
        _Money = IAP_Magnification(_Money);
        if(SingletonMono<FootPrintGroup>.Instance.IsAdd10Per()) //足跡加倍效果
        { 
            // Goes through double and truncates back to long, so a 1,000 profit becomes 1,100, but
            // 15 becomes 16 (16.5 truncated).
            _Money = (long)(_Money * 1.1);
        }

        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.DogeRunGoEnd);
        //充值錢
        SingletonMono<ValueSystem>.Instance.Money += _Money;
        SingletonMono<FootPrintGroup>.Instance.ShowGetMoneyEffect();
        ShowGetProfit(_Money);
        TutorialProcess();
    }

    //內購錢
    private long IAP_Magnification(long profit)
    {
        // Only stages 1 and 2 have multipliers, each with its own flags. The checks run from 8x
        // down, so the largest owned flag wins and flags never stack; any other stage returns the
        // profit unchanged.
        if (SingletonMono<GameSystem>.Instance.NowStage == 1)
        {
            if (PlayerPrefsSystem.Is8TimesProfit) profit *= 8;
            else if (PlayerPrefsSystem.Is4TimesProfit) profit *= 4;
            else if (PlayerPrefsSystem.Is2TimesProfit) profit *= 2;
        }
        else if(SingletonMono<GameSystem>.Instance.NowStage == 2)
        {
            if (PlayerPrefsSystem.Is8TimesProfit_S2) profit *= 8;
            else if (PlayerPrefsSystem.Is4TimesProfit_S2) profit *= 4;
            else if (PlayerPrefsSystem.Is2TimesProfit_S2) profit *= 2;
        }

        return profit;
    }

    private void ShowTutorial()
    {
        GameSystem.Tutorial.FinishStep(eToturialStep.s5_WaitToGetMoney);
        TutorialShow();
    }

    public void SwitchProcess()
    {
        TutorialProcess = Empty;
    }
    #endregion

    #region 每秒獲利
    //計算出當前獲利
    public long NowProfit()
    {
        // Computed in float and without the purchased multiplier. A table profit of 100 with only
        // the global speed-up gives 200, and a click boost then multiplies by 1.3 before the
        // truncating cast.
        float _Money = TableStation.Load<DogeTable>().Profit(ID);
        
        if (SingletonMono<GameSystem>.Instance.IsSpeedUp)
        {
            _Money = _Money * 2;
        }
       
        if (IsClickSpeedUp)
        {
            _Money = _Money * MULTIPLE_SpeedClick;
        }

        return (long)_Money;
    }

    //計算當前每秒獲利
    public long NowMoneyPerSec()
    {
        // Applies the purchased multiplier but not the global speed-up. The cast after rounding
        // still drops the fraction, so 15 with a click boost gives 19.5 and returns 19.
        long _MoneyPerSec = TableStation.Load<DogeTable>().MoneyPerSec(ID);
        _MoneyPerSec = IAP_Magnification( _MoneyPerSec );

        if (IsClickSpeedUp)
        {
            _MoneyPerSec = (long)System.Math.Round(_MoneyPerSec * MULTIPLE_SpeedClick, 2);
        }

        return _MoneyPerSec;
    }
    #endregion

    #region 點擊刺激
    public void OnPointerDown(PointerEventData eventData)
    {
        if (SingletonMono<UISystem>.Instance.HavePopupOrTipsShow()) return;

        // The sound plays on every accepted click. Clicks during a running boost still make noise
        // but neither restart nor extend its one-second window.
        UsefullMethod.PlayDogeSound(ID);

        //結束計時，中途點擊沒有數值
        if (IsClickSpeedUp) return;

        StartCoroutine(SpeedUpInTime());
    }

    //刺激狗狗們提升速度
    public const float MULTIPLE_SpeedUp = 2f;
    private const float MULTIPLE_SpeedClick = 1.3f;
    /// <summary>
    /// Raises the flag, recomputes speed and income, waits one second of scaled game time, then
    /// reverses both. A time scale of zero therefore holds the boost on.
    /// </summary>
    IEnumerator SpeedUpInTime()
    {
        //開始運作
        IsClickSpeedUp = true;
        //更新速度
        CheckSpeedUp();

        //#更新每秒收入資訊
        SingletonMono<GameSystem>.Instance.RefreshMoneyPerSec();

        //1秒後回到原速度
        yield return new WaitForSeconds(1);
        IsClickSpeedUp = false;

        //更新速度
        CheckSpeedUp();

        //#更新每秒收入資訊
        SingletonMono<GameSystem>.Instance.RefreshMoneyPerSec();
    }
    #endregion

    #region 加速通知
    /// <summary>
    /// The argument is ignored, because CheckSpeedUp reads GameSystem.IsSpeedUp itself.
    /// </summary>
    public void Notify(bool isSpeedUp)
    {
        CheckSpeedUp();
    }

    //站立狗狗檢查目前速度 IsSpeedUp = true 表示加速道具正在使用
    public void CheckSpeedUp()
    {
        // From a StaticSpeed of 10: speed-up plus click gives 10 * 2 * 1.3 = 26, click only gives
        // 13, speed-up only gives 20, and neither gives 10. The trail is on in every boosted case
        // and off only when there is no boost.
        float _NewSpeed = 0;

        //加速器開啟、點擊開啟
        if (SingletonMono<GameSystem>.Instance.IsSpeedUp && IsClickSpeedUp)
        {
            _NewSpeed = StaticSpeed * MULTIPLE_SpeedUp * MULTIPLE_SpeedClick;
            if (!TrailRendererSpeedUpTaril.enabled) TrailRendererSpeedUpTaril.enabled = true;
        }
        //加速器沒開啟，點擊開啟
        else if (!SingletonMono<GameSystem>.Instance.IsSpeedUp && IsClickSpeedUp)
        {
            _NewSpeed = StaticSpeed * MULTIPLE_SpeedClick;
            if (!TrailRendererSpeedUpTaril.enabled) TrailRendererSpeedUpTaril.enabled = true;
        }
        //加速器開啟，點擊沒開啟
        else if (SingletonMono<GameSystem>.Instance.IsSpeedUp && !IsClickSpeedUp)
        {
            _NewSpeed = StaticSpeed * MULTIPLE_SpeedUp;
            if (!TrailRendererSpeedUpTaril.enabled) TrailRendererSpeedUpTaril.enabled = true;
        }
        else
        {
            _NewSpeed = StaticSpeed;
            if (TrailRendererSpeedUpTaril.enabled) TrailRendererSpeedUpTaril.enabled = false;
        }

        speed = _NewSpeed;
    }
    #endregion

    #region 狗狗狀態
    /// <summary>
    /// Each call builds a fresh state object whose constructor sets Now. An enum value not listed
    /// here leaves the current state running.
    /// </summary>
    public void SetState(DogeRunStateNow dogeRunStateNow)
    {
        switch (dogeRunStateNow)
        {
            case DogeRunStateNow.Idle:
                DogeRunStateContext.SetState(new DogeRunStateIdle(this));
                break;
            case DogeRunStateNow.MoveIn:
                DogeRunStateContext.SetState(new DogeRunStateMoveIn(this));
                break;
            case DogeRunStateNow.LineUp:
                DogeRunStateContext.SetState(new DogeRunStateLineUp(this));
                break;
            case DogeRunStateNow.CircleUp:
                DogeRunStateContext.SetState(new DogeRunStateCircleUp(this));
                break;
            case DogeRunStateNow.LineDown:
                DogeRunStateContext.SetState(new DogeRunStateLineDown(this));
                break;
            case DogeRunStateNow.CircleDown:
                DogeRunStateContext.SetState(new DogeRunStateCircleDown(this));
                break;
        }
    }

    /// <summary>
    /// Reverses Awake and SetData. The borrowed trail color is handed back to GameSystem before the
    /// object is destroyed.
    /// </summary>
    public void MoveOut()
    {
        SingletonMono<GameSystem>.Instance.UnRegister(this);
        SingletonMono<GameSystem>.Instance.PutTrailColor(NowTrailColor);
        SingletonMono<UpdateSystem>.Instance.RemoveMono(this);
        Destroy(gameObject);
    }
    #endregion

    #region 設定資料
    /// <summary>
    /// Inverse of the table speed: a table speed of 7.5 gives 5 and 3.75 gives 10, so a larger
    /// table value means a slower dog. A table speed of 0 gives float infinity.
    /// </summary>
    private float IniSpeed { get { return 5f * (7.5f / TableStation.Load<DogeTable>().Speed(ID)); } }
    public void SetDataByDoge(string id)
    {
        ID = id;
        speed = IniSpeed;
        StaticSpeed = speed;
        //#更新每秒收入資訊
        SingletonMono<GameSystem>.Instance.RefreshMoneyPerSec();

        //UI
        TransformDogeRunAnimate = ResourceStation.Load(eSourceDirectory.DogeRun, TableStation.Load<DogeTable>().Name(ID) + "_Run", TransformDogeRun).transform;
        TransformDogeRunAnimate.localPosition = Vector3.zero;
        TransformDogeRunAnimate.localRotation = Quaternion.Euler(0, 0, -90);

        SwitchDogeScale();

        //View
        UnityArmatureComponentDogeRun = TransformDogeRunAnimate.GetComponent<UnityArmatureComponent>();

        UnityArmatureComponentDogeRun.animation.Play(null, -1);
        // The animation runs at double rate. sortingOrder follows the table level, so higher-level
        // dogs draw over lower ones where they overlap.
        UnityArmatureComponentDogeRun.animation.timeScale = 2f;

        UnityArmatureComponentDogeRun.sortingOrder = TableStation.Load<DogeTable>().Level(ID);

        //trail
        NowTrailColor = SingletonMono<GameSystem>.Instance.GetTrailColor();
        // Both trail ends use the borrowed color, so the trail is one solid color.
        TrailRendererSpeedUpTaril.startColor = UsefullMethod.HexToColor(NowTrailColor);
        TrailRendererSpeedUpTaril.endColor = UsefullMethod.HexToColor(NowTrailColor);
        SetSmokeData(TableStation.Load<DogeTable>().Speed(ID));

        SetState(DogeRunStateNow.MoveIn);
    }

    /// <summary>
    /// Mirrors SetDataByDoge step by step except for the starting state, so an edit to one belongs
    /// in the other.
    /// </summary>
    public void SetDataByReClone(string id, DogeRunStateNow dogeRunStateNow)
    {
        ID = id;
        speed = IniSpeed;
        StaticSpeed = speed;
        //#更新每秒收入資訊
        SingletonMono<GameSystem>.Instance.RefreshMoneyPerSec();

        //UI
        TransformDogeRunAnimate = ResourceStation.Load(eSourceDirectory.DogeRun, TableStation.Load<DogeTable>().Name(ID) + "_Run", TransformDogeRun).transform;
        TransformDogeRunAnimate.localPosition = Vector3.zero;
        TransformDogeRunAnimate.localRotation = Quaternion.Euler(0, 0, -90);

        SwitchDogeScale();

        //View
        UnityArmatureComponentDogeRun = TransformDogeRunAnimate.GetComponent<UnityArmatureComponent>();
        UnityArmatureComponentDogeRun.animation.Play(null, -1);
        UnityArmatureComponentDogeRun.animation.timeScale = 2f;
        UnityArmatureComponentDogeRun.sortingOrder = TableStation.Load<DogeTable>().Level(ID);

        //trail
        NowTrailColor = SingletonMono<GameSystem>.Instance.GetTrailColor();
        TrailRendererSpeedUpTaril.startColor = UsefullMethod.HexToColor(NowTrailColor);
        TrailRendererSpeedUpTaril.endColor = UsefullMethod.HexToColor(NowTrailColor);
        SetSmokeData(TableStation.Load<DogeTable>().Speed(ID));

        SetState(dogeRunStateNow);
    }

    //設定煙霧資訊，步伐越快煙霧越密集
    private const float DEFAULT_SPEED = 5.75f;
    private const int MAGNIFICATION_2 = 2;
    private const int MAGNIFICATION_4 = 4;
    private const int MAGNIFICATION_8 = 8;
    private const float MAX_DURATION = 0.1f;
    private const float MIN_DURATION = 0.02f;
    private const float MAX_STARTLIFETIME = 1f;
    private const float MIN_STARTLIFETIME = 0.2f;
    /// <summary>
    /// Both settings scale linearly with tableSpeed / 5.75. A table speed of 5.75 gives duration
    /// 0.1 and lifetime 1.0, while 2.875 gives 0.02 + 0.04 = 0.06 and 0.2 + 0.4 = 0.6; values above
    /// 5.75 push past both maxima. The system is stopped first because Unity rejects duration
    /// changes while it plays.
    /// </summary>
    private void SetSmokeData(float tableSpeed)
    {
        float _Percent = tableSpeed / DEFAULT_SPEED;

        float _Duration = (MAX_DURATION - MIN_DURATION) * _Percent;
        float _LifeTime = (MAX_STARTLIFETIME - MIN_STARTLIFETIME) * _Percent;

        ParticleSystemSmoke.Stop();
        var _MainModule = ParticleSystemSmoke.main;
        _MainModule.duration = MIN_DURATION + _Duration;
        _MainModule.startLifetime = MIN_STARTLIFETIME + _LifeTime;
        ParticleSystemSmoke.Play();
    }

    /// <summary>
    /// Type 0 is drawn at 1.6x, type 1 at 1.4x and type 2 at normal size. Any other type keeps the
    /// scale it was loaded with.
    /// </summary>
    private void SwitchDogeScale()
    {
        switch (TableStation.Load<DogeTable>().Type(ID))
        {
            case 0: TransformDogeRunAnimate.localScale = Vector3.one * 1.6f; break;
            case 1: TransformDogeRunAnimate.localScale = Vector3.one * 1.4f; break;
            case 2: TransformDogeRunAnimate.localScale = Vector3.one; break;
        }
    }

    //顯示目前獲利金額
    public void ShowGetProfit(long profit)
    {
        GameObject getMoneyUI = Instantiate(PrefabGetMoneyUI);
        // The popup is placed at a fixed x of -440 and at the dog's current world y.
        getMoneyUI.GetComponent<GetMoneyUI>().SetData(profit, Vector2.right * -440 + Vector2.up * transform.position.y);
    }
    #endregion
}
