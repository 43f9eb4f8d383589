/*
 * Save data for a player: tutorial step, app version and one StageData per stage, each holding
 * that stage's money, level, experience, dog placement and purchases.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerData
{
    public eToturialStep NoobStep;
    public List<StageData> StageDatas = new List<StageData>(); 
    public string AppVersion = string.Empty;
} 

//Stage별 플레이어 정보
public class StageData
{
    public long Exp;
    public List<DogePlaceState> DogePlaceStates = new List<DogePlaceState>();
    public int Level = 1;
    public long Money = 2000;
    public Dictionary<string, DogeBuyState> DogeBuyStates = new Dictionary<string, DogeBuyState>();
    public List<string> DogeHave = new List<string>();
    public string MaxDogeID = string.Empty;
    /// <summary>
    /// Both times start at creation, so a new stage has no offline time and no speed-up left.
    /// </summary>
    public DateTime LeaveStageTime = UnbiasedTime.Instance.Now();
    public System.DateTime SpeedUpEndTime = UnbiasedTime.Instance.Now();
}
