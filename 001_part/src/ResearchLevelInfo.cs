/*
 * Pairs a data log reward with the number of entries it requires, which is copied into
 * EntriesNeeded at construction.
 */
using UnityEngine;

public class ResearchLevelInfo {

	public int EntriesNeeded;
	public DataLogReward reward;
	
	public ResearchLevelInfo(DataLogReward _reward)
	{
		this.EntriesNeeded = _reward.entriesRequired;
		this.reward = _reward;
	}
}
