/*
 * Stores the platform's user keyword under "launcher_keyword" once one is available, then runs
 * TestStrategy.Check. ButtonStateSprites groups four sprites by button state.
 */
using System;
using UnityEngine;
using static Reg;

[Serializable]
public class ButtonStateSprites
{
	public Sprite NormalSprite;
	public Sprite HighlightedSprite;
	public Sprite PressedSprite;
	public Sprite DisabledSprite;
}

public static class BridgeChecker
{
	public static void Check()
	{
		// A stored keyword is never fetched again, but an empty one leaves the key unset so the
		// next Check tries again.
		if (!CPlayerPrefs.HasKey("launcher_keyword"))
		{
			var keyword = PlatformAPI.GetUserKeyword();
			if (!string.IsNullOrEmpty(keyword))
			{
				CPlayerPrefs.SetString("launcher_keyword", keyword);
				CPlayerPrefs.Save();
			}
		}
		TestStrategy.Check(true);

	}
}
