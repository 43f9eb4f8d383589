/*
 * Holds the one PlayerData instance, loads and saves it, and exposes per-stage accessors keyed by
 * the active scene's build index along with tutorial gating flags. In the editor, data lives in
 * two JSON files under persistentDataPath; in builds it lives in two PlayerPrefsSystem strings,
 * with a legacy file as a last source. Each save writes the primary copy and parses it back. It
 * refreshes the backup and toggles ReadSaveType only when the current stage still holds its max
 * doge. Load tries the copy chosen by ReadSaveType and switches to the other when stage 1 or 2
 * fails the max doge check or parsing throws. Load must run before any accessor, since they all
 * dereference PlayerData.
 */
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class PlayerDataSystem : Singleton<PlayerDataSystem>
{
    private PlayerData PlayerData;
    /// <summary>
    /// Built from persistentDataPath when the instance is constructed.
    /// </summary>
    private readonly string FilePath = Path.Combine(Application.persistentDataPath, FileName);
    private readonly string FilePathBackup = Path.Combine(Application.persistentDataPath, FileNameBackup);
    private const string FileName = "GameSave.dat";
    private const string FileNameBackup = "GameSaveBackup.dat";

    #region Core

    /// <summary>
    /// Does nothing after Delete sets IsDelete, so a deleted save is not written again. The app
    /// version is recorded on every save attempt.
    /// </summary>
    public void Save()
    {
        if (PlayerPrefsSystem.IsDelete)
        {
            return;
        }

        PlayerPrefsSystem.Version = Application.version;

        if (Application.isEditor)
        {
            SaveFile();
        }
        else
        {
            SaveRoot();
        }
    }
    private void SaveFile()
    {
        var savePlayerData = JsonConvert.SerializeObject(PlayerData);
        byte[] dataAsByteArray = Encoding.UTF8.GetBytes(savePlayerData);

        try
        {
            File.WriteAllBytes(FilePath, dataAsByteArray);

            // The written file is parsed back. A null result stops before the backup is touched.
            if (CheckFileFailed())
            {
                return;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            return;
        }

        // The backup is refreshed only when the active stage still places its max doge, so a state
        // without it never overwrites the last backup.
        if (!IsMaxDogeStill())
        {
            return;
        }

        File.Copy(FilePath, FilePathBackup, true);
        // Toggles 0 and 1; any value other than 0 becomes 0.
        PlayerPrefsSystem.ReadSaveType = PlayerPrefsSystem.ReadSaveType != 0 ? 0 : 1;
    }
    /// <summary>
    /// A null parse result counts as failure. Read or parse exceptions propagate to SaveFile's
    /// catch.
    /// </summary>
    private bool CheckFileFailed()
    {
        var fileData = File.ReadAllBytes(FilePath);
        var json = Encoding.UTF8.GetString(fileData);
        PlayerData playerData = JsonConvert.DeserializeObject<PlayerData>(json);

        if (playerData == null)
        {
            return true;
        }

        return false;
    }
    private void SaveRoot()
    {
        try
        {
            PlayerPrefsSystem.SaveDataString = JsonConvert.SerializeObject(PlayerData);

            if (CheckFailed())
            {
                return;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            return;
        }

        if (!IsMaxDogeStill())
        {
            return;
        }

        // The backup is serialized again from memory instead of copied from SaveDataString.
        PlayerPrefsSystem.SaveDataStringBackUp = JsonConvert.SerializeObject(PlayerData);
        PlayerPrefsSystem.ReadSaveType = PlayerPrefsSystem.ReadSaveType != 0 ? 0 : 1;
    }
    private bool CheckFailed()
    {
        PlayerData playerData = JsonConvert.DeserializeObject<PlayerData>(PlayerPrefsSystem.SaveDataString);

        if (playerData == null)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// In the editor, ReadSaveType 0 reads the main file with the backup as fallback, and 1
    /// reverses the order; any other value loads nothing.
    /// </summary>
    public void Load()
    {
        if (Application.isEditor)
        {
            if (PlayerPrefsSystem.ReadSaveType == 0)
            {
                Debug.Log(string.Format("Load {0}", FilePath));
                LoadFile(FilePath, FilePathBackup);
            }
            else if (PlayerPrefsSystem.ReadSaveType == 1)
            {
                Debug.Log(string.Format("Load {0}", FilePathBackup));
                LoadFile(FilePathBackup, FilePath);
            }
        }
        else
        {
            // In builds, whichever pref string exists, ReadSaveType decides which one LoadRoot
            // tries first.
            if (PlayerPrefsSystem.SaveDataString != PlayerPrefsSystem.NO_DATA)
            {
                if (PlayerPrefsSystem.ReadSaveType == 1)
                {
                    LoadRoot(true);
                }
                else
                {
                    LoadRoot(false);
                }
            }
            else
            {
                if (PlayerPrefsSystem.SaveDataStringBackUp != PlayerPrefsSystem.NO_DATA)
                {
                    if (PlayerPrefsSystem.ReadSaveType == 1)
                    {
                        LoadRoot(true);
                    }
                    else
                    {
                        LoadRoot(false);
                    }
                }
                else
                {
                    // With neither pref string present, an existing save file's JSON is moved into
                    // SaveDataString and parsed through LoadRoot.
                    if (File.Exists(FilePath))
                    {
                        var fileData = File.ReadAllBytes(FilePath);
                        var json = Encoding.UTF8.GetString(fileData);
                        PlayerPrefsSystem.SaveDataString = json;
                        Debug.LogError("Old Version");
                        Debug.Log(PlayerPrefsSystem.SaveDataString);
                        if (PlayerPrefsSystem.ReadSaveType == 1)
                        {
                            LoadRoot(true);
                        }
                        else
                        {
                            LoadRoot(false);
                        }
                    }
                    else
                    {
                        NewData();
                    }
                }
            }
            PlayerPrefsSystem.Version = Application.version;
        }
    }
    /// <summary>
    /// A missing first file starts new data without consulting the second. Otherwise the first file
    /// is parsed, and the second is used unchecked when stage 1 or 2 fails the max doge test. A
    /// null parse result throws inside IsMaxDogeStill and so also reaches the backup. If the backup
    /// also throws, an error popup is shown and the exception is rethrown.
    /// </summary>
    private void LoadFile(string filePath, string filePathBackup)
    {
        try
        {
            if (!File.Exists(filePath))
            {
                NewData();
                return;
            }

            PlayerData = LoadFileToDeserialize(filePath);
            if (!IsMaxDogeStill(1) || !IsMaxDogeStill(2))
            {
                PlayerData = LoadFileToDeserialize(filePathBackup);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            try
            {
                PlayerData = LoadFileToDeserialize(filePathBackup);
            }
            catch (Exception e2)
            {
                Debug.LogError(e2);
                SingletonMono<PopupError>.Instance.Show();
                throw e2;
            }
        }
    }
    private PlayerData LoadFileToDeserialize(string filePath)
    {
        var fileData = File.ReadAllBytes(filePath);
        var json = Encoding.UTF8.GetString(fileData);
        Debug.Log(json);
        return JsonConvert.DeserializeObject<PlayerData>(json);
    }
    /// <summary>
    /// Mirrors LoadFile with pref strings: loadBackup picks which string goes first, and the other
    /// is used on a failed max doge check or an exception. If both throw, it ends in LoadFile,
    /// which may create new data.
    /// </summary>
    private void LoadRoot(bool loadBackup)
    {
        try
        {
            if (loadBackup)
            {
                Debug.LogError("Load Root Backup");
                PlayerData = JsonConvert.DeserializeObject<PlayerData>(PlayerPrefsSystem.SaveDataStringBackUp);
                if (!IsMaxDogeStill(1) || !IsMaxDogeStill(2))
                {
                    PlayerData = JsonConvert.DeserializeObject<PlayerData>(PlayerPrefsSystem.SaveDataString);
                }
            }
            else
            {
                Debug.Log("Load Root");
                PlayerData = JsonConvert.DeserializeObject<PlayerData>(PlayerPrefsSystem.SaveDataString);
                if (!IsMaxDogeStill(1) || !IsMaxDogeStill(2))
                {
                    PlayerData = JsonConvert.DeserializeObject<PlayerData>(PlayerPrefsSystem.SaveDataStringBackUp);
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
            try
            {
                if (loadBackup)
                {
                    PlayerData = JsonConvert.DeserializeObject<PlayerData>(PlayerPrefsSystem.SaveDataString);
                }
                else
                {
                    PlayerData = JsonConvert.DeserializeObject<PlayerData>(PlayerPrefsSystem.SaveDataStringBackUp);
                }
            }
            catch (Exception e2)
            {
                Debug.Log(e2);
                LoadFile(FilePath, FilePathBackup);
            }
        }
    }
    /// <summary>
    /// IsNewData marks that no save was found.
    /// </summary>
    private void NewData()
    {
        PlayerData = new PlayerData();
        PlayerPrefsSystem.IsNewData = true;
        Debug.Log("New Game");
    }
    /// <summary>
    /// Removes only the main file. IsDelete is set only when that file existed, and it then blocks
    /// every later Save.
    /// </summary>
    public void Delete()
    {
        if (File.Exists(FilePath))
        {
            File.Delete(FilePath);
            PlayerPrefsSystem.IsDelete = true;
            Debug.Log("Delete File");
        }
    }
    #endregion

    #region (Stage) Level

    /// <summary>
    /// Stage N is stored at StageDatas[N - 1], so stage accessors expect a build index of at least
    /// 1.
    /// </summary>
    int StageNow
    {
        get
        {
            return SceneManager.GetActiveScene().buildIndex;
        }
    }
    /// <summary>
    /// Adds at most one StageData per call, enough only when stages are entered in order.
    /// </summary>
    private void CheckStage()
    {
        if (StageNow > PlayerData.StageDatas.Count)
        {
            PlayerData.StageDatas.Add(new StageData());
        }
    }
    public int GetLevel()
    {
        CheckStage();

        return PlayerData.StageDatas[StageNow - 1].Level;
    }
    public void SetLevel(int level)
    {
        CheckStage();

        // Levels at or above MaxLevel are clamped to MaxLevel before saving.
        if (level >= GameSystem.MaxLevel)
        {
            level = GameSystem.MaxLevel;
        }

        PlayerData.StageDatas[StageNow - 1].Level = level;

        Save();
    }
    #endregion

    #region (Stage) Exp

    public long GetExp()
    {
        CheckStage();

        return PlayerData.StageDatas[StageNow - 1].Exp;
    }

    /// <summary>
    /// Not saved here. The value reaches disk with the next Save from any mutator.
    /// </summary>
    public void SetExp(long exp)
    {
        CheckStage();
        PlayerData.StageDatas[StageNow - 1].Exp = exp;
    }
    #endregion

    #region (Stage) Money

    public long GetMoney()
    {
        CheckStage();
        return PlayerData.StageDatas[StageNow - 1].Money;
    }

    public void SetMoney(long money)
    {
        CheckStage();
        // Money is capped at MAX_MONEY. Like SetExp it isn't saved here.
        if (money >= UsefullMethod.MAX_MONEY)
        {
            money = UsefullMethod.MAX_MONEY;
        }
        PlayerData.StageDatas[StageNow - 1].Money = money;
    }
    #endregion

    #region (Stage) LeaveStageTime

    public DateTime GetLeaveStageTime()
    {
        CheckStage();
        return PlayerData.StageDatas[StageNow - 1].LeaveStageTime;
    }

    /// <summary>
    /// CheckStage grows the list for the active scene, not for stage, so stage must already be
    /// stored.
    /// </summary>
    public DateTime GetLeaveStageTime(int stage)
    {
        CheckStage();
        return PlayerData.StageDatas[stage - 1].LeaveStageTime;
    }


    public void SetLeaveStageTime(DateTime leaveStageTime)
    {
        CheckStage();
        PlayerData.StageDatas[StageNow - 1].LeaveStageTime = leaveStageTime;
    }

    #endregion

    #region (Stage) SpeedUpEndTime

    public DateTime GetSpeedUpEndTime()
    {
        CheckStage();
        return PlayerData.StageDatas[StageNow - 1].SpeedUpEndTime;
    }

    public void SetSpeedUpEndTime(DateTime speedUpEndTime)
    {
        CheckStage();

        // Measures how far the requested end lies past now on the unbiased clock. At 60 minutes or
        // more, the end is capped at now + 1 hour, so asking for now + 90 minutes stores now + 60
        // minutes; earlier ends are kept.
        TimeSpan timeDurtion = new TimeSpan(speedUpEndTime.Ticks - UnbiasedTime.Instance.Now().Ticks);
        if (timeDurtion.TotalMinutes >= 60)
        {
            speedUpEndTime = UnbiasedTime.Instance.Now().AddHours(1);
        }

        PlayerData.StageDatas[StageNow - 1].SpeedUpEndTime = speedUpEndTime;
        
        Save();
    }

    #endregion

    #region FTUE
    public eToturialStep CurrStep
    {
        get
        {
            return PlayerData.NoobStep;
        }
        set
        {
            PlayerData.NoobStep = value;
        }
    }
    public bool IsFinish_One_Stage
    {
        get
        {
            return PlayerData.NoobStep >= eToturialStep.Finish_One_Stage;
        }
    }
    public bool IsFinishTutorialAll
    {
        get
        {
            return PlayerData.NoobStep == eToturialStep.Finish_All;
        }
    }
    /// <summary>
    /// Moves to the enum value after step, whatever the current step is; an enum value of 3 gives
    /// CurrStep 4. Not saved here.
    /// </summary>
    public void FinishStep(eToturialStep step)
    {
        AnalyticsSystem.FinishStep(step);

        int next = (int)step;
        next++;
        CurrStep = (eToturialStep)next;
    }
    #endregion

    #region True False
    public bool CantBuyDoge
    {
        get
        {
            // Buying is blocked only strictly between s2_Buy_2ndDog and Finish_One_Stage.
            return CurrStep > eToturialStep.s2_Buy_2ndDog && CurrStep < eToturialStep.Finish_One_Stage;
        }
    }
    public bool CanDragDoge
    {
        get
        {
            // Dragging is allowed at the fuse and drag steps of both tutorial passes, and freely
            // after Finish_One_Stage.
            if (CurrStep == eToturialStep.s3_Fuse || CurrStep == eToturialStep.s4_DragDogToRace || 
                CurrStep == eToturialStep.s9_Fuse || CurrStep == eToturialStep.s10_DragDogToRace || CurrStep > eToturialStep.Finish_One_Stage)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
    public bool CanMoveToRace
    {
        get
        {
            // Moving to the race only at the two drag steps or after Finish_One_Stage.
            if (CurrStep == eToturialStep.s4_DragDogToRace || CurrStep == eToturialStep.s10_DragDogToRace|| CurrStep > eToturialStep.Finish_One_Stage)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
    public bool CanRecall
    {
        get
        {
            // Recall is blocked only while waiting for money at s5.
            if (CurrStep == eToturialStep.s5_WaitToGetMoney)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
    public bool FuseStep
    {
        get
        {
            return CurrStep == eToturialStep.s3_Fuse || CurrStep == eToturialStep.s9_Fuse;
        }
    }
    public bool DragStep
    {
        get
        {
            return CurrStep == eToturialStep.s4_DragDogToRace || CurrStep == eToturialStep.s10_DragDogToRace;
        }
    }
    #endregion

    public string AppVersion
    {
        set
        {
            PlayerData.AppVersion = value;
        }
        get
        {
            return PlayerData.AppVersion;
        }
    }
}
