/*
 * Runs one stage scene's session. It sets up the other systems in a fixed order on launch and
 * grants offline earnings and clone boxes from the time since the stored leave time. It also
 * drives the timed speed-up state, telling registered ISpeedObserver objects and recomputing
 * ValueSystem.MoneyPerSec whenever that state flips. Per-frame work arrives through UpdateDo, and
 * the leave time is saved on pause and quit for the next grant. Smaller duties are an idle
 * countdown that shows a drag-to-race tip and a pool of trail colours that are lent out and handed
 * back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameSystem : SingletonMono<GameSystem>, IUpdateMono, ISpeedSubject
{
    public const long MaxMoeny = 999999999999999999;
    public const int MaxLevel = 99;

    [SerializeField]
    private Text TextSpeedUpTime = null;
    [SerializeField]
    private Animator AnimatorSpeedUpGruop = null;
    [SerializeField]
    private ParticleSystem ParticleSystemTipsSpeedUp = null;
    [SerializeField]
    private Image ImageButtonSpeedUp = null;
    [SerializeField]
    private Image ImageSpeedUpUnderLight = null;
    [SerializeField]
    private Sprite[] SpritesButtonSpeedUP = new Sprite[2];
    [SerializeField]
    private RectTransform RectTransformBigDamnBlock = null;

    TutorialSystem tutorial = null;
    List<ISpeedObserver> observers = null;
    NetworkReachability networkStatus;
    bool isInitialized = false;
    /// <summary>
    /// Pool of colours lent out by GetTrailColor and handed back by PutTrailColor, so a colour sits
    /// in the list only while no one holds it.
    /// </summary>
    private List<string> ListTrailColor = new List<string>() { "FF3232", "FF9000", "FFF600", "2AFF00", "00FF9C", "5CFFF5", "259BFF", "4D5EFF", "CC00FF", "FE82FF" };

    /// <summary>
    /// The scene build index is used as the stage number. Code below treats 1 and 2 as stages, and
    /// any other index gets stage 1 music.
    /// </summary>
    public int NowStage => SceneManager.GetActiveScene().buildIndex;

    public bool IsSpeedUp { get; private set; }

    public static TutorialSystem Tutorial => Instance.tutorial;

    /// <summary>
    /// If saved data is not loaded yet, scene 0 is loaded instead. Start then returns early, so
    /// this object never joins UpdateSystem and never initializes the game. The observer list is
    /// still created here so Register calls do not hit null.
    /// </summary>
    private void Awake()
    {
        ResourceStation.Instance.Initialize();

        if(!PlayerPrefsSystem.IsLoaded)
        {
            SceneManager.LoadScene(0);
        }

        tutorial = GetComponent<TutorialSystem>();
        observers = new List<ISpeedObserver>();
    }

    private void Start()
    {
        if (!PlayerPrefsSystem.IsLoaded)
        {
            return;
        }

        UpdateSystem.Instance.AddUpadteMono(this);

        CheckCountDownIdleToTip();

        InitializeGame();
    }

    /// <summary>
    /// Order matters: values, places and clones are set up before MathOffline and OfflineBox read
    /// the saved places and leave time. isInitialized is set last so OnApplicationPause only grants
    /// offline rewards after this first grant.
    /// </summary>
    private void InitializeGame()
    {
        StartCoroutine(DelayHideBigDamnBlock());

        DpiSystem.Instance.SetupDpi();
        
        ValueSystem.Instance.AwakeValue();
        FootPrintGroup.Instance.AwakePlace();
        PlaceSystem.Instance.DefaultPlace();
        CloneSystem.Instance.Initialize();
        
        MathOffline();
        OfflineBox();
        StartCoroutine(CheckSpeedUp());
        StartCoroutine(CheckOtherStageOfflineFull());

        networkStatus = Application.internetReachability;
        UISystem.Instance.ShowSpeedVedioIcon(Application.internetReachability != NetworkReachability.NotReachable);
        isInitialized = true;
    }

    /// <summary>
    /// After half a second the blocking panel is moved 10000 units to the right, off screen,
    /// instead of being disabled.
    /// </summary>
    IEnumerator DelayHideBigDamnBlock()
    {
        yield return new WaitForSeconds(0.5f);

        RectTransformBigDamnBlock.anchoredPosition = Vector2.right * 10000f;
    }

    /// <summary>
    /// Past the stage 2 tutorial step, this waits each frame until the other stage has been left
    /// for at least its offline limit in minutes, then shows the full tip. Stage 1 checks stage 2,
    /// and stage 2 and any other index check stage 1. Note that CheckTimeLimit uses the current
    /// stage's boosts, not the other stage's.
    /// </summary>
    IEnumerator CheckOtherStageOfflineFull()
    {
        UISystem.Instance.HideOfflineFullTips();
        if (Singleton<PlayerDataSystem>.Instance.CurrStep > eToturialStep.s14_OpenStage2)
        {
            int otherStage = 1;
            switch(NowStage)
            {
                case  1:
                    otherStage = 2;
                    break;
                case  2:
                    otherStage = 1;
                    break;
            }

            bool isBelowLimit = new System.TimeSpan(UnbiasedTime.Instance.Now().Ticks - Singleton<PlayerDataSystem>.Instance.GetLeaveStageTime(otherStage).Ticks).TotalMinutes < CheckTimeLimit();
            while (isBelowLimit)
            {
                isBelowLimit = new System.TimeSpan(UnbiasedTime.Instance.Now().Ticks - Singleton<PlayerDataSystem>.Instance.GetLeaveStageTime(otherStage).Ticks).TotalMinutes < CheckTimeLimit();
                yield return null;
            }
            UISystem.Instance.ShowOfflineFullTips();
        }
    }

    public void FixedUpdateDo()
    {

    }

    public void UpdateDo()
    {
        CheckEscape();
        CheckNetwork();
    }

    void CheckEscape()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            UISystem.Instance.DoPopupOrTipsEscapeDo();
        }
    }

    /// <summary>
    /// The video icon is refreshed only when reachability changes from the value cached at startup,
    /// not every frame.
    /// </summary>
    void CheckNetwork()
    {
        if(networkStatus != Application.internetReachability)
        {
            UISystem.Instance.ShowSpeedVedioIcon(Application.internetReachability != NetworkReachability.NotReachable);
            networkStatus = Application.internetReachability;
        }
    }

    public void LateUpdateDo()
    {

    }

    public bool IsEnable()
    {
        return enabled;
    }

    /// <summary>
    /// Each call adds 150 seconds of speed-up. If the old end time has passed, the clock restarts
    /// from now and the popup is shown. Otherwise it extends the old end time, so an end time 60 s
    /// away becomes 210 s away.
    /// </summary>
    public void AddSpeedUpEndTime()
    {
        AnalyticsSystem.FinishUseSpeedUp();

        ShopOpenTimes.Times = 0;
        if(System.DateTime.Compare(UnbiasedTime.Instance.Now(), Singleton<PlayerDataSystem>.Instance.GetSpeedUpEndTime()) > 0)
        {
            UIStation.Canvas<PopupSpeedUp>().Show();
            Singleton<PlayerDataSystem>.Instance.SetSpeedUpEndTime(UnbiasedTime.Instance.Now().AddSeconds(150));
        }
        else
        {
            Singleton<PlayerDataSystem>.Instance.SetSpeedUpEndTime(Singleton<PlayerDataSystem>.Instance.GetSpeedUpEndTime().AddSeconds(150));
        }

        StartCoroutine(DelayPlayAdsSound());
    }

    /// <summary>
    /// Plays the ads-finish sound a tenth of a second later rather than at once.
    /// </summary>
    public IEnumerator DelayPlayAdsSound()
    {
        yield return new WaitForSeconds(0.1f);
        MusicSystem.Instance.PlaySound(SoundName.AdsFinish);
    }

    /// <summary>
    /// Runs every frame for the life of the object. Observers, the animator, the button sprite and
    /// the light change only on the frame the state flips, so NotifySpeed fires once per
    /// transition. The remaining-seconds label and the BGM call run on every frame of the state.
    /// </summary>
    IEnumerator CheckSpeedUp()
    {
        while (true) 
        {
            if (System.DateTime.Compare(UnbiasedTime.Instance.Now(), Singleton<PlayerDataSystem>.Instance.GetSpeedUpEndTime()) <= 0)
            {
                if(!IsSpeedUp)
                {
                    IsSpeedUp = true;
                    NotifySpeed(IsSpeedUp);
                    AnimatorSpeedUpGruop.Play("Idle");
                    ImageButtonSpeedUp.sprite = SpritesButtonSpeedUP[1];
                    ImageSpeedUpUnderLight.color = Color.white;
                }

                if(!ParticleSystemTipsSpeedUp.isPlaying)
                {
                    ParticleSystemTipsSpeedUp.Play();
                }

                TextSpeedUpTime.text = UsefullMethod.TimeString((int)new System.TimeSpan(Singleton<PlayerDataSystem>.Instance.GetSpeedUpEndTime().Ticks - UnbiasedTime.Instance.Now().Ticks).TotalSeconds);

                PlaySpeedUpBGM();
            }
            else
            {
                if (IsSpeedUp)
                {
                    IsSpeedUp = false;
                    NotifySpeed(IsSpeedUp);
                    AnimatorSpeedUpGruop.Play("Tips");
                    ImageButtonSpeedUp.sprite = SpritesButtonSpeedUP[0];
                    ImageSpeedUpUnderLight.color = Color.clear;
                    TextSpeedUpTime.text = string.Empty;
                }

                if (ParticleSystemTipsSpeedUp.isPlaying)
                {
                    ParticleSystemTipsSpeedUp.Stop();
                }

                PlayCommonBGM();
            }

            yield return null;
        }
    }

    void PlayCommonBGM()
    {
        switch (NowStage)
        {
            case 1:
                MusicSystem.Instance.PlayBGM(BGMName.Stage1, true);
                break;
            case 2:
                MusicSystem.Instance.PlayBGM(BGMName.Stage2, true);
                break;
            default:
                MusicSystem.Instance.PlayBGM(BGMName.Stage1, true);
                break;
        }
    }

    void PlaySpeedUpBGM()
    {
        switch (NowStage)
        {
            case 1:
                MusicSystem.Instance.PlayBGM(BGMName.SpeedUp1, true);
                break;
            case 2:
                MusicSystem.Instance.PlayBGM(BGMName.SpeedUp2, true);
                break;
            default:
                MusicSystem.Instance.PlayBGM(BGMName.SpeedUp1, true);
                break;
        }
    }

    /// <summary>
    /// Duplicates are ignored. Unlike UnRegister, this does not recompute the money rate; that
    /// happens at the next NotifySpeed or UnRegister.
    /// </summary>
    public void Register(ISpeedObserver observer)
    {
        if(!observers.Contains(observer))
        {
            observers.Add(observer);
        }
    }

    public void UnRegister(ISpeedObserver observer)
    {
        if (observers.Contains(observer))
        {
            observers.Remove(observer);
        }

        RefreshMoneyPerSec();
    }

    /// <summary>
    /// If any observer throws, the remaining observers are not notified and RefreshMoneyPerSec is
    /// skipped for this transition. The exception is only logged.
    /// </summary>
    private void NotifySpeed(bool isSpeedUp)
    {
        try
        {
            for (int i = 0; i < observers.Count; i++)
            {
                observers[i].Notify(isSpeedUp);
            }

            RefreshMoneyPerSec();
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }

    /// <summary>
    /// Sums NowMoneyPerSec of the DogeRun observers only, then doubles it during speed-up and
    /// multiplies by MULTIPLE_Bonus when the footprint bonus is on. For example, 100 becomes 200
    /// and then 220. Each cast to long drops the fraction, so 15 × 1.1 = 16.5 gives 16.
    /// </summary>
    long CalculateTotalMoneyPerSec()
    {
        long value = 0;
        for (int i = 0; i < observers.Count; i++)
        {
            if (observers[i] is DogeRun)
            {
                value += (observers[i] as DogeRun).NowMoneyPerSec();
            }
        }

        if (IsSpeedUp)
        {
            value = (long)System.Math.Round((value * 2d),2);
        }

        if (FootPrintGroup.Instance.IsAdd10Per())
        {
            value = (long)System.Math.Round((value * MULTIPLE_Bonus), 2);
        }

        return value;
    }

    public void RefreshMoneyPerSec()
    {
        ValueSystem.Instance.MoneyPerSec = CalculateTotalMoneyPerSec();
    }

    private void OnApplicationQuit()
    {
        ClosePauseSave();
        Debug.Log("Game Quit");
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            ClosePauseSave();
            Debug.Log("Game Pause");
        }
        else if (isInitialized)
        {
            // Unity also sends the resume just after Awake; the launch's grant is InitializeGame's.
            MathOffline();
            OfflineBox();
        }
    }

    /// <summary>
    /// Stores the leave time that MathOffline, OfflineBox and CheckOtherStageOfflineFull measure
    /// from on the next launch or resume. Nothing is written if saved data was never loaded.
    /// </summary>
    public void ClosePauseSave()
    {
        if (!PlayerPrefsSystem.IsLoaded)
        {
            return;
        }

        PlaceSystem.Instance.CheckPlace();
        Singleton<PlayerDataSystem>.Instance.SetLeaveStageTime(UnbiasedTime.Instance.Now());
        Singleton<PlayerDataSystem>.Instance.AppVersion = Application.version;
        Singleton<PlayerDataSystem>.Instance.Save();
    }

    private const double MULTIPLE_Bonus = 1.1;

    /// <summary>
    /// Offline times below are in minutes: the minimum before anything is granted, the base cap,
    /// and the amounts each boost adds to the cap.
    /// </summary>
    public const int OFFLINE_TIME_MIN = 3;
    public const int OFFLINE_TIME_LIMIT = 240;
    public const int OFFLINE_TIME_ADD_2X = 120;
    public const int OFFLINE_TIME_ADD_4X = 240;
    public const int OFFLINE_TIME_ADD_8X = 480;
    public const int OFFLINE_TIME_ADD_NOADS = 120;
    /// <summary>
    /// 全線Dogz需要多少閒置時間才會有分身箱子產生
    /// </summary>
    private const int CLONE_BOX_NEED_MIN = 31;

    /// <summary>
    /// Whole minutes since leaving, plus minutes deferred earlier in OfflineSaveMin, are capped at
    /// CheckTimeLimit. For example, 10 minutes away plus 5 saved gives 15, under the base cap of
    /// 240. Anything under 3 minutes is dropped. If a tips canvas is already showing, the minutes
    /// are stored back in OfflineSaveMin for the next call instead of being shown.
    /// </summary>
    void MathOffline()
    {
        if (!PlayerPrefsSystem.IsLoaded)
        {
            return;
        }

        // A clock that is at or before the leave time grants nothing.
        if (System.DateTime.Compare(UnbiasedTime.Instance.Now(), Singleton<PlayerDataSystem>.Instance.GetLeaveStageTime()) <= 0)
        {
            return;
        }

        int totalMin = (int)new System.TimeSpan(UnbiasedTime.Instance.Now().Ticks - Singleton<PlayerDataSystem>.Instance.GetLeaveStageTime().Ticks).TotalMinutes;
        Debug.Log("Open Time:" + UnbiasedTime.Instance.Now());
        Debug.Log("Leave Time:" + Singleton<PlayerDataSystem>.Instance.GetLeaveStageTime());
        Debug.Log("Total Min:" + totalMin);
        int limitMin = CheckTimeLimit();

        if (PlayerPrefsSystem.OfflineSaveMin > 0)
        {
            totalMin += PlayerPrefsSystem.OfflineSaveMin;
            PlayerPrefsSystem.OfflineSaveMin = 0;
        }

        if (totalMin < OFFLINE_TIME_MIN)
        {
            return;
        }

        if (totalMin > limitMin)
        {
            totalMin = limitMin;
        }
        Debug.Log("Final Total Min:" + totalMin);

        if(UIStation.Instance.HaveTipsShow())
        {
            PlayerPrefsSystem.OfflineSaveMin += totalMin;
        }
        else
        {
            ShowOffline(totalMin);
        }
    }

    /// <summary>
    /// The cap starts at 240 minutes, and each profit boost bought for the current stage adds to
    /// it, with stage 2 reading the _S2 flags. The no-ads purchase adds to it on any stage. For
    /// example, stage 1 with 2x, 4x and no ads gives 240 + 120 + 240 + 120 = 720.
    /// </summary>
    int CheckTimeLimit()
    {
        int limitMin = OFFLINE_TIME_LIMIT;
        if (NowStage == 1)
        {
            if (PlayerPrefsSystem.Is2TimesProfit)
            {
                limitMin += OFFLINE_TIME_ADD_2X;
            }

            if (PlayerPrefsSystem.Is4TimesProfit)
            {
                limitMin += OFFLINE_TIME_ADD_4X;
            }

            if (PlayerPrefsSystem.Is8TimesProfit)
            {
                limitMin += OFFLINE_TIME_ADD_8X;
            }
        }
        else if (NowStage == 2)
        {
            if (PlayerPrefsSystem.Is2TimesProfit_S2)
            {
                limitMin += OFFLINE_TIME_ADD_2X;
            }

            if (PlayerPrefsSystem.Is4TimesProfit_S2)
            {
                limitMin += OFFLINE_TIME_ADD_4X;
            }

            if (PlayerPrefsSystem.Is8TimesProfit_S2)
            {
                limitMin += OFFLINE_TIME_ADD_8X;
            }
        }

        if (PlayerPrefsSystem.IsNoVideoAd)
        {
            limitMin += OFFLINE_TIME_ADD_NOADS;
        }

        return limitMin;
    }

    /// <summary>
    /// Adds each racing dog's per-minute profit times totalMin as a double, then casts to long for
    /// the tips panel. Dogs not on the race earn nothing offline.
    /// </summary>
    public void ShowOffline(int totalMin)
    {
        double totalMoney = 0;
        for (int i = 0, count = Singleton<PlayerDataSystem>.Instance.GetDogePlaceStateCount(); i < count; i++)
        {
            DogePlaceState state = Singleton<PlayerDataSystem>.Instance.GetDogePlaceState(i);
            if (state.IsOnRace)
            {
                totalMoney += TableStation.Load<DogeTable>().ProfitPerUnit(state.ID) * totalMin;
            }
        }

        UIStation.Canvas<TipsOffline>().Show((long)totalMoney, totalMin);
    }

    /// <summary>
    /// Grants one clone box per full 31 minutes away, once the first stage is finished. Boxes are
    /// limited to the empty slots among the first level − 1 places, with at most 11 from the level,
    /// plus 4. For example, 100 minutes gives 3 boxes, and level 20 checks 15 slots. The deferred
    /// OfflineSaveMin minutes are not counted here.
    /// </summary>
    void OfflineBox()
    {
        if (!PlayerPrefsSystem.IsLoaded)
        {
            return;
        }

        if (!Singleton<PlayerDataSystem>.Instance.IsFinish_One_Stage)
        {
            return;
        }

        if (System.DateTime.Compare(UnbiasedTime.Instance.Now(), Singleton<PlayerDataSystem>.Instance.GetLeaveStageTime()) <= 0)
        {
            return;
        }

        int totalMin = (int)new System.TimeSpan(UnbiasedTime.Instance.Now().Ticks - Singleton<PlayerDataSystem>.Instance.GetLeaveStageTime().Ticks).TotalMinutes;
        int cloneBoxCount = totalMin / CLONE_BOX_NEED_MIN;
        int dogeDarkPlaceCount = Singleton<PlayerDataSystem>.Instance.GetLevel() - 1;
        if(dogeDarkPlaceCount > 11)
        {
            dogeDarkPlaceCount = 11;
        }
        dogeDarkPlaceCount += 4;//group of dogze place count

        int limitCloneBox = 0;
        for (int i = 0; i < dogeDarkPlaceCount; i++)
        {
            if(Singleton<PlayerDataSystem>.Instance.GetDogePlaceState(i).ID == null)
            {
                limitCloneBox++;
            }
        }

        if (cloneBoxCount > limitCloneBox)
        {
            cloneBoxCount = limitCloneBox;
        }

        for (int i = 0; i < cloneBoxCount; i++)
        {
            CloneSystem.Instance.CheckMaxToCloneDoge();
        }
    }

    /// <summary>
    /// Starts the idle countdown only if the drag tutorial is not done and the player has reached
    /// LEVLE_3. IsHideTip starts true so the first countdown can show the tip.
    /// </summary>
    void CheckCountDownIdleToTip()
    {
        if (!PlayerPrefsSystem.HadDragTutorial && Singleton<PlayerDataSystem>.Instance.GetLevel() >= ValueSystem.LEVLE_3)
        {
            IsHideTip = true;
            StartCoroutine(CountDownIdleToTip());
        }
    }

    /// <summary>
    /// If more than one footprint exists the tutorial is marked done; otherwise another countdown
    /// coroutine is started.
    /// </summary>
    public void OpenDragTip()
    {
        if (FootPrintGroup.Instance.IsMoreThanOne)
        {
            PlayerPrefsSystem.HadDragTutorial = true;
        }
        else
        {
            StartCoroutine(CountDownIdleToTip());
        }
    }

    const float IDLE_CD = 8f;
    float cdIng;
    public bool IsHideTip { get; private set; }

    /// <summary>
    /// Each fixed step, cdIng counts down from 8 seconds. The tip shows once, on the step it drops
    /// below zero, and only if IsHideTip is still true then. It stays negative afterwards, so the
    /// tip does not repeat until ResetIdleCD. The loop ends only when more than one footprint
    /// exists.
    /// </summary>
    IEnumerator CountDownIdleToTip()
    {
        cdIng = IDLE_CD;
        while (true)
        {
            yield return new WaitForFixedUpdate();
            if (FootPrintGroup.Instance.IsMoreThanOne)
            {
                PlayerPrefsSystem.HadDragTutorial = true;
                break;
            }
            else
            {
                if(cdIng > 0)
                {
                    cdIng -= Time.fixedDeltaTime;
                    if(cdIng < 0 && IsHideTip)
                    {
                        ShowTipDragToRace();
                    }
                }
            }
        }
    }
    
    void ShowTipDragToRace()
    {
        Doge doge = PlaceSystem.Instance.GetMaxLvDoge();
        if(doge == null)
        {
            return;
        }
        // The finger hint is placed at the highest-level dog's normal finger position; with no
        // dog, nothing is shown.
        tutorial.ShowTipDragToRace(doge.FINGER_NORMAL_POS);
    }

    public void HideAndResetIdleCD()
    {
        HideTip();
        ResetIdleCD();
    }

    /// <summary>
    /// Restarts the 8-second countdown only while the tip is hidden.
    /// </summary>
    public void BackToIdle()
    {
        if (IsHideTip)
        {
            ResetIdleCD();
        }
    }

    public void ResetIdleCD()
    {
        cdIng = IDLE_CD;
    }

    /// <summary>
    /// Setting -1 stops the countdown without showing the tip, because it only decrements while
    /// above zero.
    /// </summary>
    public void ResidentIdle()
    {
        cdIng = -1;
    }

    public void HideTip()
    {
        IsHideTip = true;
    }

    public void ShowTip()
    {
        IsHideTip = false;
    }

    /// <summary>
    /// The chosen colour is removed so concurrent holders get different colours. An empty pool
    /// returns "000000" without removing anything. Random.Range with int bounds excludes the upper
    /// bound, so the index falls in 0 to Count − 1.
    /// </summary>
    public string GetTrailColor()
    {
        string color = string.Empty;

        if (ListTrailColor.Count <= 0)
        {
            return "000000";
        }
        else if(ListTrailColor.Count == 1)
        {
            color = ListTrailColor[0];
        }
        else
        {
            int index = Random.Range(0, ListTrailColor.Count);
            if (index < 0)
            {
                index = 0;
            }

            if (index > ListTrailColor.Count - 1)
            {
                index = ListTrailColor.Count - 1;
            }
            color = ListTrailColor[index];
        }

        ListTrailColor.Remove(color);

        return color;
    }

    /// <summary>
    /// Any string is appended, so returning a colour twice leaves a duplicate in the pool.
    /// </summary>
    public void PutTrailColor(string color)
    {
        ListTrailColor.Add(color);
    }
}
