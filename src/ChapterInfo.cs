/*
 * Builds a chapter's runtime view from a ChapterVO, copying its texts and level ids and deriving
 * the consecutive range of level orders it spans.
 */
using System.Collections.Generic;

public class ChapterInfo {

	public int id;
	private string name;
	public string finish;
	public string task;

	public List<string> NPCSay;
	public List<string> playerSay;

	//解锁下一章节需要的星星数量
	public int unlockNextChapterStarNum;
	public List<int> levels;

	public int startLevel;
	public int endLevel;

    public string Name {
        get { return name; }
    }

	public ChapterInfo(ChapterVO chapterVo) {
		id = chapterVo.Index;
		name = chapterVo.Name;
		finish = chapterVo.Finish;
		task = chapterVo.Task;
		NPCSay = chapterVo.NPCSay;
		playerSay = chapterVo.PlayerSay;
		startLevel = chapterVo.StartLevelOrder;
		// Level orders are taken to be consecutive: a start of 11 with 5 levels gives endLevel 15,
		// the same value GetLastLevel computes.
		endLevel = startLevel + chapterVo.Levels.Count - 1;
		levels = new List<int>();
		foreach (int i in chapterVo.Levels) {
			levels.Add(i);
		}
	}

	//章节的关卡数量
	public int LevelCount { get { return levels.Count; } }

	//起始关卡BUID
	public int StartLevelId { get { return levels[0]; } }

	//解锁后一章节需要的星星数量
	public int UnlockNextChapterStarNum {
		// The constructor never assigns this, so it stays 0 unless the public field is set
		// directly.
		get { return unlockNextChapterStarNum; }
	}
		
	//此章节最后一关的关卡顺序
	public int GetLastLevel() {
		return startLevel + LevelCount - 1;
	}
}
