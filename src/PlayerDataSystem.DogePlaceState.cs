/*
 * Manages the per-stage list of doge placement slots. The list is filled with 15 default entries
 * whenever it is found empty, and slots are then read or replaced by index. IsMaxDogeStill checks
 * whether a stage's recorded max doge id still sits in any slot. Save and Load use that result to
 * decide whether data looks sound enough to write a backup, or whether to fall back to the other
 * copy.
 */
using System.Collections.Generic;

public partial class PlayerDataSystem
{
	#region (Stage) DogePlaceState
	public int GetDogePlaceStateCount()
	{
		CheckStage();
		CheckDogePalce();
		return PlayerData.StageDatas[StageNow - 1].DogePlaceStates.Count;
	}

	public DogePlaceState GetDogePlaceState(int index)
	{
		CheckStage();
		CheckDogePalce();
		return PlayerData.StageDatas[StageNow - 1].DogePlaceStates[index];
	}

	/// <summary>
	/// Changes memory only. Use SetDogePlaceStateAndSave or a later Save to persist it.
	/// </summary>
	public void SetDogePlaceState(int index, DogePlaceState dogePlaceState)
	{
		CheckStage();
		CheckDogePalce();
		PlayerData.StageDatas[StageNow - 1].DogePlaceStates[index] = dogePlaceState;

	}
	public void SetDogePlaceStateAndSave(int index, DogePlaceState dogePlaceState)
	{

		SetDogePlaceState(index, dogePlaceState);

		Save();
	}
	/// <summary>
	/// Replaces an empty list with 15 default-valued slots, so valid indices for a fresh stage are
	/// 0 to 14.
	/// </summary>
	private void CheckDogePalce()
	{
		if (PlayerData.StageDatas[StageNow - 1].DogePlaceStates.Count <= 0)
		{
			PlayerData.StageDatas[StageNow - 1].DogePlaceStates = new List<DogePlaceState>(new DogePlaceState[15]);
		}
	}
	/// <summary>
	/// Scans the active stage's slots for the current max id. An empty list returns false.
	/// </summary>
	private bool IsMaxDogeStill()
	{
		for (int i = 0; i < PlayerData.StageDatas[StageNow - 1].DogePlaceStates.Count; i++)
		{
			if (PlayerData.StageDatas[StageNow - 1].DogePlaceStates[i].ID == GetMaxDogeID())
			{
				return true;
			}
		}

		return false;
	}
	/// <summary>
	/// A missing stage, or no stages at all, counts as true, so loaders don't reject data just for
	/// lacking stage 2. For existing stages, GetMaxDogeID(stage) never appends, because stage is
	/// within the count.
	/// </summary>
	private bool IsMaxDogeStill(int stage)
	{
		if (PlayerData.StageDatas.Count <= 0)
		{
			return true;
		}

		if (stage - 1 >= PlayerData.StageDatas.Count)
		{
			return true;
		}

		for (int i = 0; i < PlayerData.StageDatas[stage - 1].DogePlaceStates.Count; i++)
		{
			if (PlayerData.StageDatas[stage - 1].DogePlaceStates[i].ID == GetMaxDogeID(stage))
			{
				return true;
			}
		}

		return false;
	}
	#endregion
}
