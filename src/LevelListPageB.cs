/*
 * Fills one page of a level list that covers only a level range from startIndex to endIndex, such
 * as one story's levels. SetLevelIndex sets the page number and range, then Init builds up to
 * twelve items once. A click on an unlocked item chooses the game scene from the story given to
 * Init.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LevelListPageB : MonoBehaviour
{
    [SerializeField]
    private LevelListItem levelListItem;

    [SerializeField]
    private ScrollRect scrollRect;

    /// <summary>
    /// Blocks later Init calls from rebuilding the page, though they still update currentStory.
    /// </summary>
    private bool isFirstOpen = false;

    private int countPerPage = 12;

    private int levelIndex;
    /// <summary>
    /// The first and last level numbers of the range, both inclusive, as given to SetLevelIndex.
    /// </summary>
    private int startIndex;
    private int endIndex;

    private Story currentStory;

    public void Init(Story story, int maxPassedLevel, int currentLevelOrder)
    {
        currentStory = story;
        if (!isFirstOpen)
        {
            // This local hides the startIndex field and holds the first level number of this page.
            int startIndex = levelIndex * countPerPage + this.startIndex;
            // Shortens the last page of a range. With range 101–130 on page 2, the page starts at
            // 125, 125 + 12 = 137 exceeds 130, so the count becomes 130 − 125 + 1 = 6, giving
            // levels 125–130. The field itself is overwritten, which the once-only build allows.
            countPerPage = startIndex + countPerPage > endIndex ? endIndex - startIndex + 1 : countPerPage;
            int totalLevelSize = GameData.GetLevelsCount();
            for (int i = 0; i < countPerPage; i++)
            {
                int levelOrder = startIndex + i;
                if (levelOrder <= totalLevelSize)
                {
                    var item = Instantiate(levelListItem, scrollRect.content);
                    item.SetData(maxPassedLevel, currentLevelOrder, levelOrder);
                    if (item.IsUnlocked)
                    {
                        item.MyButton.onClick.AddListener(() => { OnItemClicked(item); });
                    }
                }
            }
            isFirstOpen = true;
        }
    }

    private void OnItemClicked(LevelListItem item)
    {
        SoundHelper.Button();

        if (GameData.TryGotoLevel(item.LevelOrder))
        {
            // The stickman story opens the main game and challenge opens the challenge scene; any
            // other story opens the side-story scene.
            switch (currentStory)
            {
                case Story.stickman:
                    SceneNavigator.GoGame(TransitionType.Blind);
                    break;
                case Story.challenge:
                    SceneNavigator.GoChallenge(TransitionType.Blind);
                    break;
                default:
                    SceneNavigator.GoSideStory(TransitionType.Blind);
                    break;
            }
        }
        else
        {
            Reg.PlatformAPI.ShowToast(string.Format("Level {0} is not unlocked", item.LevelOrder));
        }
    }

    public void SetLevelIndex(int index, int thisStartIndex, int thisEndIndex)
    {
        this.levelIndex = index;
        this.startIndex = thisStartIndex;
        this.endIndex = thisEndIndex;
    }
}
