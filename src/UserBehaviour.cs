/*
 * Keeps, per story, in-memory counts of wrong answers, illegal attempts, hint uses and bomb uses
 * for one current level, and reports them with other game state to the platform API. Recording for
 * a different level zeroes all four counts first. Reading for any level other than the current one
 * returns 0. UserInfos is null until Instance is first read, because the getter builds it.
 * UserInfo also converts to and from JSON.
 */
using System.Collections.Generic;
using SimpleJSON;

public class UserBehaviour
{
	private static UserBehaviour instance;
	public static Dictionary<Story ,UserInfo> UserInfos;
	public static UserBehaviour Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new UserBehaviour();
				UserInfos = new Dictionary<Story ,UserInfo>();
				var storyCount = 4;
				// Only the first four Story values (0 to 3) get an entry; indexing any other Story
				// throws KeyNotFoundException.
				for ( int i=0; i< storyCount; i++)
				{
					Story story=(Story)i;
					UserInfos.Add(story,new UserInfo());
				}
			}

			return instance;
		}
	}
	/// <summary>
	/// Leaves currentLevel unchanged; the Record methods set it right after calling this.
	/// </summary>
	public void Reset(Story story=Story.stickman )
	{
		UserInfos[story].wrongCount = 0;
		UserInfos[story].illegalCount = 0;
		UserInfos[story].useHintCount = 0;
		UserInfos[story].useBombCount = 0;
	}

	/// <summary>
	/// Example: illegalCount 2 at level 5. Recording level 6 zeroes the counts, sets level 6 and
	/// makes illegalCount 1.
	/// </summary>
	public void RecordIllegalLevel(int level,Story story=Story.stickman )
	{
		if(level!=UserInfos[story].currentLevel)
		{
			Reset(story);
		}
		UserInfos[story].currentLevel = level;
		UserInfos[story].illegalCount ++;
	}

	public void RecordWrongLevel(int level,Story story=Story.stickman )
	{
		if(level!= UserInfos[story].currentLevel)
		{
			Reset(story);
		}
		UserInfos[story].currentLevel = level;
		UserInfos[story].wrongCount ++;
	}

	public void RecordUseHint(int level,Story story=Story.stickman )
	{
		if(level!= UserInfos[story].currentLevel)
		{
			Reset(story);
		}
		UserInfos[story].currentLevel = level;
		UserInfos[story].useHintCount ++;
	}
	public void RecordUseBomb(int level,Story story=Story.stickman )
	{
		if(level!= UserInfos[story].currentLevel)
		{
			Reset(story);
		}
		UserInfos[story].currentLevel = level;
		UserInfos[story].useBombCount ++;
	}
	/// <summary>
	/// Only the current level's counts are kept, so an earlier level always reads 0.
	/// </summary>
	public int GetUseHintCount(int level,Story story=Story.stickman )
	{
		if(UserInfos[story].currentLevel != level)
		{
			return 0;
		}
		return UserInfos[story].useHintCount;
	}
	public int GetUseBombCount(int level,Story story=Story.stickman )
	{
		if(UserInfos[story].currentLevel != level)
		{
			return 0;
		}
		return UserInfos[story].useBombCount;
	}
	public int GetIllegalCount(int level ,Story story=Story.stickman )
	{
		if(UserInfos[story].currentLevel != level)
		{
			return 0;
		}
		return UserInfos[story].illegalCount;
	}

	public int GetWrongCount(int level ,Story story=Story.stickman )
	{
		if(UserInfos[story].currentLevel != level)
		{
			return 0;
		}
		return UserInfos[story].wrongCount;
	}

	public void RecordCurrentStatus(Story story=Story.stickman )
	{
		int diamondCount = CurrencyManager.DiamondCount;

		string answer = string.Empty;
		string word = string.Empty;
		// Without level progress, answer and word stay empty.
		if (GameData.LevelProgressInfo != null)
		{
			answer = GameData.LevelProgressInfo.Answer;
			if (!string.IsNullOrEmpty (GameData.LevelProgressInfo.Letters))
			{
				word = GameData.LevelProgressInfo.Letters;
			}
		}

		ItemVO itemVo=ObjectManager.GetNextUnLockItem();
		ToolVO toolVo=ObjectManager.GetNextUnLockTool();

		// A missing object gets int.MaxValue so the other one wins, and a tie goes to the tool. If
		// both are missing, nextLevel is 0 and the name is empty.
		int itemLevel = itemVo != null ? itemVo.UnlockLevel : int.MaxValue;
		int toolLevel = toolVo != null ? toolVo.UnlockLevel : int.MaxValue;
		ICollectable nextObject = itemLevel < toolLevel ? (ICollectable)itemVo : toolVo;
		int nextLevel = nextObject != null ? nextObject.GetUnlockLevel() : 0;
		string objectName = nextObject != null ? nextObject.GetName() : string.Empty;
		// Sends the counts, diamonds, current level, answer, letters and next unlock in this
		// argument order.
		Reg.PlatformAPI.RecordCurrentStatus (UserInfos[ story].wrongCount, UserInfos[ story].illegalCount, UserInfos[ story].useHintCount,
			diamondCount, GameData.CurrentLevel, answer, word, nextLevel, objectName, UserInfos[story].useBombCount);

	}
}




public class UserInfo
{
	public string id="";
	public string name = "";
	/// <summary>
	/// Starts at 1, so the first Record call for level 1 does not reset anything.
	/// </summary>
	public int currentLevel = 1;
	public int wrongCount = 0;
	public int illegalCount = 0;
	public int useHintCount = 0;
	public int useBombCount = 0;
	public AuthType AuthType;

	/// <summary>
	/// Returns null for empty input; otherwise reads the same keys ConvertToJson writes, with
	/// AuthType stored as an int under auth_type.
	/// </summary>
	public static UserInfo Parse(string jsonStr)
	{
		if (string.IsNullOrEmpty(jsonStr))
		{
			return null;
		}
		var json = JSONNode.Parse(jsonStr);
		UserInfo userInfo = new UserInfo ();

		userInfo.id = json ["id"];
		userInfo.name = json ["name"];
		userInfo.currentLevel = json ["currentLevel"].AsInt;
		userInfo.wrongCount = json ["wrongCount"].AsInt;
		userInfo.illegalCount = json ["illegalCount"].AsInt;
		userInfo.useHintCount = json ["useHintCount"].AsInt;
		userInfo.useBombCount = json ["useBombCount"].AsInt;
		userInfo.AuthType = (AuthType)json ["auth_type"].AsInt;
		return userInfo;
	}

	public static JSONNode ConvertToJson(UserInfo userInfo)
	{
		var json = new JSONObject ();

		json.Add ("id",userInfo.id);
		json.Add ("name", userInfo.name);
		json.Add ("currentLevel", userInfo.currentLevel);
		json.Add ("wrongCount", userInfo.wrongCount);
		json.Add ("illegalCount", userInfo.illegalCount);
		json.Add ("useHintCount", userInfo.useHintCount);
		json.Add ("useBombCount", userInfo.useBombCount);
		json.Add ("auth_type" ,(int)userInfo.AuthType);
		return json;
	}

	/// <summary>
	/// Turns null into an empty string; non-empty values pass through unchanged.
	/// </summary>
	public static string GetNotNullValue(string value)
	{
		if (!string.IsNullOrEmpty (value))
		{
			return value;
		}
		return "";
	}
}
