/*
 * Holds the player's level, experience, money and money per second. Each setter saves its value to
 * PlayerDataSystem and refreshes a serialized Text or Slider. AwakeValue loads the saved values.
 * Setting Exp to the current level's threshold or more calls LevelUp, which raises the level,
 * grants places and a money reward, shows a tip and subtracts the threshold, possibly repeating.
 * On-screen money is a separate value that tweens toward the real amount, and registered listeners
 * hear every money set.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

public class ValueSystem : SingletonMono<ValueSystem>
{

    #region Level
    /// <summary>
    /// LevelUp adds places for levels 2 to 12 and footprint places for 2 to 10. It opens the drag
    /// tip at 3 and grants money from 13.
    /// </summary>
    public static readonly int LEVLE_2 = 2;
    public static readonly int LEVLE_3 = 3;
    public static readonly int LEVLE_10 = 10;
    public static readonly int LEVLE_12 = 12;
    public static readonly int LEVLE_13 = 13;

    int level;
    [SerializeField]
    Text TextLevel;
    public int Level
    {
        get { return level; }
        set
        {
            level = value;
            // Values above MaxLevel are stored as MaxLevel.
            if (level >= GameSystem.MaxLevel)
                level = GameSystem.MaxLevel;
            Singleton<PlayerDataSystem>.Instance.SetLevel(level);
            TextLevel.text = level.ToString();
            // The bar's maximum becomes the experience threshold for the new level, looked up by
            // the level as a string key.
            SliderExp.maxValue = TableStation.Load<ExpTable>().Exp(level.ToString());
        }
    }
    #endregion

    #region Exp
    long exp;
    [SerializeField]
    Slider SliderExp;
    public long Exp
    {
        get => exp;
        set
        {
            exp = value;
            Singleton<PlayerDataSystem>.Instance.SetExp(exp);
            // At MaxLevel, LevelUp returns at once, so experience keeps growing without being
            // subtracted.
            if (exp >= TableStation.Load<ExpTable>().Exp(Level.ToString()))
            {
                LevelUp();
            }
        }
    }
    #endregion 

    #region Money
    long money;
    long showmoney;
    [SerializeField]
    Text TextMoney;
    public long Money
    {
        get => money;
        set
        {
            money = value;
            if (money >= UsefullMethod.MAX_MONEY)
            {
                money = UsefullMethod.MAX_MONEY;
            }
            Singleton<PlayerDataSystem>.Instance.SetMoney(money);

            // Fires on every set, including one that leaves the amount unchanged.
            UnityEventMoneyOnChange.Invoke();

            // A decrease, or no change, shows at once; only an increase counts up over half a
            // second. An earlier count-up still running stops first.
            this.DOKill();
            if (ShowMoney >= money)
                ShowMoney = money;
            else
                DOTween.To(() => ShowMoney, x => ShowMoney = x, money, 0.5f).SetTarget(this);
        }
    }

    private UnityEvent UnityEventMoneyOnChange = new UnityEvent();

    public long ShowMoney
    {
        get => showmoney;
        set
        {
            showmoney = value;
            // Only the text follows this value; the stored Money is unaffected.
            TextMoney.text = UsefullMethod.MoneyString4Digit(showmoney);
        }
    }

    long moneypersec;
    [SerializeField]
    Text TextMoneyPerSec;
    public long MoneyPerSec
    {
        get => moneypersec;
        set
        {
            moneypersec = value;
            TextMoneyPerSec.text = UsefullMethod.MoneyString4Digit(moneypersec) + "/s";
        }
    }

    #endregion 

    [SerializeField]
    GameObject PrefabParticleExp;
    [SerializeField]
    RectTransform RectTransformExpFlyTarget;

    void Start()
    {
    }

    public void AwakeValue()
    {
        // Level comes first so that Exp is checked against the loaded level's threshold.
        Level = Singleton<PlayerDataSystem>.Instance.GetLevel();
        Exp = Singleton<PlayerDataSystem>.Instance.GetExp();
        // ShowMoney is filled before Money, so the Money setter sees no increase and shows the
        // loaded amount at once instead of counting up from zero.
        ShowMoney = Singleton<PlayerDataSystem>.Instance.GetMoney();
        Money = Singleton<PlayerDataSystem>.Instance.GetMoney();

        MoneyPerSec = 0;

        SliderExp.value = Exp;
    }

    public void AddExp(long exp, Vector3 clonePos)
    {
        // Experience, and any level-up, applies immediately; the bar moves only once the particle
        // arrives.
        Exp += exp;
        GameObject cloneParticleExp = Instantiate(PrefabParticleExp, clonePos, Quaternion.identity);
        cloneParticleExp.transform.DOMove(RectTransformExpFlyTarget.position, 0.5f).OnComplete(() =>
        {
            // The bar tweens to Exp as it is on arrival, which already includes later gains and
            // any subtracted threshold.
            SliderExp.DOValue(Exp, 0.25f);
            // The particle lingers half a second at the target before it is destroyed.
            StartCoroutine(ParticleExpWaitDestroy(cloneParticleExp));
        });
    }

    IEnumerator ParticleExpWaitDestroy(GameObject particleExp)
    {
        yield return new WaitForSeconds(0.5f);
        Destroy(particleExp);
    }

    void LevelUp()
    {
        if (Level >= GameSystem.MaxLevel) { return; }
        // The threshold of the level being left; it is taken off once the level has risen.
        long need = TableStation.Load<ExpTable>().Exp(Level.ToString());
        long moneyAdd = 0;
        Level = Level + 1;

        if (Level >= LEVLE_2 && Level <= LEVLE_12)
        {
            SingletonMono<PlaceSystem>.Instance.AddPlace();
        }
        if (Level >= LEVLE_2 && Level <= LEVLE_10)
        {
            SingletonMono<FootPrintGroup>.Instance.AddOnePlace();
        }

        if (Level == LEVLE_3)
        {
            SingletonMono<GameSystem>.Instance.OpenDragTip();
        }

        if (Level >= LEVLE_13)
        {
            DogeTable dogeTable = TableStation.Load<DogeTable>();
            int stage = SingletonMono<GameSystem>.Instance.NowStage;
            // The reward uses the doge four levels below the player's best in the current stage.
            // For example, a best of level 9 picks level 5. At level 13, a BaseCost of 1000 gives
            // 2000 + 15 * 100000 = 1502000.
            int rewardDogeLevel = dogeTable.Level(Singleton<PlayerDataSystem>.Instance.GetMaxDogeID()) - 4;
            string dogeID = dogeTable.LevelToID(stage, rewardDogeLevel);
            moneyAdd = dogeTable.BaseCost(dogeID) * 2 + (Level + 2) * 100000;
        }

        // While the new-doge tip is open, the level-up tip is shown through a coroutine instead of
        // directly.
        if (UIStation.Canvas<TipsNewDoge>().IsOpen)
        {
            StartCoroutine(UIStation.Canvas<TipsLevelUp>().ShowWhenNewDogeOpen(Level, moneyAdd));
        }
        else
        {
            UIStation.Canvas<TipsLevelUp>().Show(Level, moneyAdd);
        }
        
        AnalyticsSystem.LevelUp(Level);

        // Leftover experience carries into the next level and is checked against its threshold;
        // the setter may call LevelUp again.
        Exp -= need;
    }


    public void AddEventMoneyOnChange(UnityAction moneyOnChange)
    {
        UnityEventMoneyOnChange.AddListener(moneyOnChange);
    }

    public void RemoveEventMoneyOnChange(UnityAction moneyOnChange)
    {
        // Removal only matches the same delegate that was added.
        UnityEventMoneyOnChange.RemoveListener(moneyOnChange);
    }

}
