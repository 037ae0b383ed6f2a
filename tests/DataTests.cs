/*
 * Boots the game and walks every level order from 1 to GameData's count. It checks that chapters
 * cover the levels with no gaps, that each answer is a known word and that only the final order is
 * the last level. Then it checks what lies past the end.
 */
using Xunit;

// The game's data in src/Resources, loaded by the game's own Init calls (SplashController's list).
public class DataTests
{
    [Fact]
    public void SplashLoadsEveryLevelOfEveryChapterAndItsWords()
    {
        using (var run = new GameRun())
        {
            run.Do("wait 3");
            int count = GameData.GetLevelsCount();
            Assert.True(count >= 21);
            ChapterInfo previous = null;
            for (int order = 1; order <= count; order++)
            {
                ChapterInfo chapter = GameData.GetChapterByLevel(order);
                Assert.NotNull(chapter);
                if (chapter != previous)
                {
                    // The first chapter starts at level 1, and each later one starts right after
                    // the previous chapter's end level.
                    Assert.Equal(previous == null ? 1 : previous.endLevel + 1, chapter.startLevel);
                    previous = chapter;
                }
                LevelVO level = GameData.GetLevelInfoByOrder(order);
                Assert.True(GameData.ContainsWord(level.Answer), level.Answer);
                Assert.Equal(order == count, GameData.IsLastLevel(order));
            }
            Assert.Equal(count, previous.endLevel);
            Assert.Null(GameData.GetChapterByLevel(count + 1));
            Assert.False(GameData.ContainsWord("QZXJ"));
            Assert.NotEqual("", GameData.GetSupplyLetter("ABC"));
        }
    }
}
