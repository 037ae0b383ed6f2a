/*
 * Stores the login streak in CPlayerPrefs as the last visit time and a streak day. ReadData
 * compares the present time with the stored date through GameData.TimeSpace, saves the new state
 * and returns the day to reward.
 */
using System;

public class RewardData
{
	public DateTime lastlandingDate;

	public int progress;

	public int ReadData()
	{
		this.lastlandingDate = CPlayerPrefs.GetDateTime("last_challenge_time", new DateTime?(DateTime.MinValue));
		this.progress = CPlayerPrefs.GetInt("challenge_continuous_win", 1);
		// A difference greater than 1 restarts the streak at day 1 and returns 1.
		if (GameData.TimeSpace(DateTime.Now, this.lastlandingDate) > 1L)
		{
			this.SaveData(DateTime.Now, 1);
			return 1;
		}
		// On a difference of exactly 1 the streak advances, wrapping from 7 to 1. SaveData updates
		// the field, so the new day is returned: a stored 3 returns 4.
		if (GameData.TimeSpace(DateTime.Now, this.lastlandingDate) == 1L)
		{
			if (this.progress >= 7)
			{
				this.SaveData(DateTime.Now, 1);
			}
			else
			{
				this.SaveData(DateTime.Now, this.progress + 1);
			}
			return this.progress;
		}
		// A difference of zero or less returns 0 and saves nothing.
		if (GameData.TimeSpace(DateTime.Now, this.lastlandingDate) <= 0L)
		{
			return 0;
		}
		return -1;
	}

	private void SaveData(DateTime lastlandingDay, int progress)
	{
		this.lastlandingDate = lastlandingDay;
		this.progress = progress;
		CPlayerPrefs.SetDateTime("last_challenge_time", new DateTime?(lastlandingDay));
		CPlayerPrefs.SetInt("challenge_continuous_win", progress);
		CPlayerPrefs.Save();
	}
}
