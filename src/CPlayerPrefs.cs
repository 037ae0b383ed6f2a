/*
 * Wraps Unity PlayerPrefs with typed getters that return the caller's default for a missing key.
 * Bools are stored as 0/1 ints and DateTimes as strings. A few helpers handle game-specific keys.
 * Writes are flushed only by Save, which SetFirstTimePlay and RecordInterstialShowTime also call
 * themselves.
 */
using System;
using UnityEngine;
public static class CPlayerPrefs
{

	public static bool HasKey (string key)
	{
		return PlayerPrefs.HasKey (key);
	}

	public static void DeleteKey (string key)
	{
		PlayerPrefs.DeleteKey (key);
	}

	public static void DeleteAll ()
	{
		PlayerPrefs.DeleteAll ();
	}

	public static int GetInt (string key, int defaultValue=0)
	{
		if (!HasKey (key))
		{
			return defaultValue;
		}

		return PlayerPrefs.GetInt (key);
	}

	public static void SetInt (string key, int value)
	{
		PlayerPrefs.SetInt (key, value);
	}

	/// <summary>
	/// A missing key counts as 0, so the first AddInt(key) stores 1.
	/// </summary>
	public static void AddInt (string key, int value=1)
	{
		SetInt (key, GetInt (key) + value);
	}

	public static float GetFloat (string key, float defaultValue=0)
	{
		if (!HasKey (key))
		{
			return defaultValue;
		}

		return PlayerPrefs.GetFloat (key);
	}

	public static void SetFloat (string key, float value)
	{
		PlayerPrefs.SetFloat (key, value);
	}

	public static string GetString (string key, string defaultValue=null)
	{
		if (!HasKey (key))
		{
			return defaultValue;
		}

		return PlayerPrefs.GetString (key);
	}

	public static void SetString (string key, string value)
	{
		PlayerPrefs.SetString (key, value);
	}

	/// <summary>
	/// Falls back to defaultValue, or to DateTime.Now when none is given, both for a missing key
	/// and for text that fails to parse.
	/// </summary>
	public static DateTime GetDateTime (string key, DateTime? defaultValue = default(DateTime?))
	{
		DateTime dateTime;
		if (HasKey (key))
		{
			if (!DateTime.TryParse (PlayerPrefs.GetString (key), out dateTime))
			{
				dateTime = defaultValue != null ? defaultValue.Value : DateTime.Now;
			}
		}
		else
		{
			dateTime = defaultValue != null ? defaultValue.Value : DateTime.Now;
		}

		return dateTime;
	}

	/// <summary>
	/// Passing null removes the key, so later reads get the default.
	/// </summary>
	public static void SetDateTime (string key, DateTime? dateTime)
	{
		if (dateTime == null)
		{
			PlayerPrefs.DeleteKey (key);
			return;
		}
		// Written with the current culture's default format and read back by TryParse with the
		// current culture, so a culture change between runs can make parsing fail.
		PlayerPrefs.SetString (key, dateTime.Value.ToString ());
	}

	public static bool GetBool (string key, bool defaultValue=false)
	{
		if (!HasKey (key))
		{
			return defaultValue;
		}

		// Any stored int other than 1 reads as false.
		return 1 == PlayerPrefs.GetInt (key);
	}

	public static void SetBool (string key, bool value)
	{
		PlayerPrefs.SetInt (key, value ? 1 : 0);
	}

	public static void Save ()
	{
		PlayerPrefs.Save ();
	}



	public static bool IsFirstTimePlay ()
	{

		// Defaults to true, so a fresh install counts as first play until SetFirstTimePlay(false)
		// is stored.
		return GetBool ("is_first_play", true);
	}

	public static void SetFirstTimePlay (bool isFirstTime)
	{

		SetBool ("is_first_play", isFirstTime);
		PlayerPrefs.Save ();
	}

	public static void RecordUseHintOrBomb ()
	{
		// Existing counts are read under this exact key text.
		var count = GetInt ("use_hint_and_bomd_count", 0);
		SetInt ("use_hint_and_bomd_count", count + 1);
	}


    public static void RecordInterstialShowTime()
    {
        SetInt("last_show_interstial_time", TimeUtil.GetCurrentUnixTimeStamp());

        PlayerPrefs.Save();
    }

	public static bool IsOverInterstialInterval()
    {
        // A missing record reads as 0, so the elapsed value is the whole current timestamp.
        var lastShowTime = GetInt("last_show_interstial_time", 0);

        return TimeUtil.GetCurrentUnixTimeStamp() - lastShowTime > ConfigController.GetInterstialInterval();
    }
}
