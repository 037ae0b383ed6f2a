using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstLaunchPlaysTheStoryAndALaterOneOpensHome()
    {
        string dataDir = Directory.CreateTempSubdirectory("game-").FullName;
        string first = PlayerProcess.Run(dataDir, "wait 1", "screen", "quit");
        Assert.Contains("StoryBg", first);
        string second = PlayerProcess.Run(dataDir, "wait 5", "screen", "quit");
        Assert.Contains("Home", second);
    }
}
