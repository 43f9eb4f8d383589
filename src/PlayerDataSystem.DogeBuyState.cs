/*
 * Keeps each stage's doge purchase and ownership data inside the shared PlayerData, reaching the
 * entry for the active scene through StageNow - 1 after CheckStage has made sure it exists. A buy
 * state is created the first time it is looked up, and its purchase count sets the next price
 * through an exponential growth rate. Mutators change the in-memory stage entry and then call
 * Save; GetDogeHave hands out the live list itself. MaxDogeID only moves forward when DogeTable
 * ranks the new id above the stored one, and the save and load code in PlayerDataSystem checks
 * that id against placed doges.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class PlayerDataSystem
{
	#region (Stage) DogeBuyState
	/// <summary>
	/// Creates an empty buy state on a first lookup, so callers never see a missing key. The new
	/// entry stays in memory until some later call to Save.
	/// </summary>
	public DogeBuyState GetDogeBuyStates(string id)
	{
		CheckStage();
		// CheckStage adds at most one StageData, so this index only holds when the active build
		// index is no more than one past the stored stage count.
		var stageData = PlayerData.StageDatas[StageNow - 1];
		if (!stageData.DogeBuyStates.ContainsKey(id))
		{
			stageData.DogeBuyStates.Add(id, new DogeBuyState());
		}
		return stageData.DogeBuyStates[id];
	}

	/// <summary>
	/// Growth rate per purchase: 7% for level-1 doges and 17.5% for every other level.
	/// </summary>
	const float LEVEL1_COST_GCN = 1.07f;
	const float LEVELn_COST_GCN = 1.175f;
	/// <summary>
	/// Price is baseCost * rate^times, where times is the purchase count. With baseCost 100 and
	/// times 2, a level-1 doge costs 100 * 1.07^2 ≈ 114.49, and any other level costs 100 * 1.175^2
	/// ≈ 138.06. Calling this also creates the buy state if it is missing.
	/// </summary>
	public float GetNewCost(string id)
	{
		long baseCost = TableStation.Load<DogeTable>().BaseCost(id);
		float rate = TableStation.Load<DogeTable>().Level(id) != 1 ? LEVELn_COST_GCN : LEVEL1_COST_GCN;
		float times = GetDogeBuyStates(id).Times;

		return baseCost * Mathf.Pow(rate, times);
	}

	public void AddDogeBuyStatesTime(string id)
	{
		CheckStage();
		// Uses the indexer directly, so the buy state must already exist, for example from
		// GetDogeBuyStates or GetNewCost.
		DogeBuyState buyState = PlayerData.StageDatas[StageNow - 1].DogeBuyStates[id];
		buyState.Times += 1;
		// Writing buyState back keeps the change whether DogeBuyState is a struct or a class.
		PlayerData.StageDatas[StageNow - 1].DogeBuyStates[id] = buyState;

		Save();
	}

	public void SetDogeBuyStatesIs10Per(string id, bool is10Per)
	{
		CheckStage();
		// Same precondition and write-back pattern as AddDogeBuyStatesTime.
		DogeBuyState buyState = PlayerData.StageDatas[StageNow - 1].DogeBuyStates[id];
		buyState.Is10Per = is10Per;
		PlayerData.StageDatas[StageNow - 1].DogeBuyStates[id] = buyState;
		Save();
	}
	#endregion

	#region (Stage) DogeHave
	public bool IsHaveDoge(string id)
	{
		CheckStage();
		return PlayerData.StageDatas[StageNow - 1].DogeHave.Contains(id);
	}

	/// <summary>
	/// Returns the stage's own list rather than a copy, so changes made by callers land in
	/// PlayerData and go to disk at the next Save.
	/// </summary>
	public List<string> GetDogeHave()
	{
		CheckStage();
		return PlayerData.StageDatas[StageNow - 1].DogeHave;
	}

	public void AddDogeHave(string id)
	{
		CheckStage();
		PlayerData.StageDatas[StageNow - 1].DogeHave.Add(id);

		Save();
	}
	#endregion

	#region (Stage) MaxDogeID

	public string GetMaxDogeID()
	{
		CheckStage();

		return PlayerData.StageDatas[StageNow - 1].MaxDogeID;
	}

	/// <summary>
	/// Stage is 1-based. When it is past the stored stages, one empty StageData is appended, so
	/// stage may exceed the count by at most one.
	/// </summary>
	public string GetMaxDogeID(int stage)
	{
		if (stage > PlayerData.StageDatas.Count)
		{
			PlayerData.StageDatas.Add(new StageData());
		}
		return PlayerData.StageDatas[stage - 1].MaxDogeID;
	}

	/// <summary>
	/// "None" is ignored. Any other id replaces the max, is reported to analytics and is saved only
	/// when the table says it outranks the current max; otherwise nothing changes.
	/// </summary>
	public void SetMaxdDogeID(string id)
	{
		if (id == "None")
		{
			return;
		}

		CheckStage();
		string stashID = PlayerData.StageDatas[StageNow - 1].MaxDogeID;
		var table = TableStation.Load<DogeTable>();
		bool isNewMaxID = table.IsNewMaxDogeID(stashID, id);

		if (!isNewMaxID)
		{
			return;
		}

		AnalyticsSystem.MaxDoge(id);

		PlayerData.StageDatas[StageNow - 1].MaxDogeID = id;

		Save();
	}
	/// <summary>
	/// Read-only check with the same "None" guard. It compares id with the stored max through the
	/// table.
	/// </summary>
	public bool CheckNextIsMoreThanMaxID(string id)
	{
		if (id == "None")
		{
			return false;
		}
		CheckStage();
		string stashID = PlayerData.StageDatas[StageNow - 1].MaxDogeID;
		var table = TableStation.Load<DogeTable>();
		return table.IsNextMoreThanMaxID(stashID, id);
	}
	#endregion
}
