/*
 * Fills one page of the level list with up to twelve LevelListItem buttons. SetLevelIndex must be
 * called before Init, because Init works out the first level number from the page index. The items
 * are built only on the first Init. A click moves to the chosen level or shows a toast.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LevelListPage : MonoBehaviour
{
    [SerializeField]
    private LevelListItem levelListItem;

    [SerializeField]
    private ScrollRect scrollRect;

    private bool isFirstOpen = false;

    /// <summary>
    /// Twelve levels per page: page 0 holds levels 1–12 and page 2 holds levels 25–36.
    /// </summary>
    private readonly int countPerPage = 12;

    private int levelIndex;

    public bool Freeze;

    public void Init()
    {
        if (!isFirstOpen)
        {
            int startIndex = levelIndex * countPerPage + 1;
            int totalLevelSize = GameData.GetLevelsCount();
            for (int i = 0; i < countPerPage; i++)
            {
                // Slots beyond the total level count are skipped, so the last page can hold fewer
                // than twelve items.
                if (startIndex + i <= totalLevelSize)
                {
                    var item = Instantiate(levelListItem, scrollRect.content);
                    item.SetData(GameData.MaxPassedLevel, GameData.CurrentLevel, startIndex + i);
                    if (item.IsUnlocked)
                    {
                        // Locked items get no listener, so clicking them does nothing.
                        item.MyButton.onClick.AddListener(() => { OnItemClicked(item); });
                    }
                }
            }
            isFirstOpen = true;
        }
    }

    private void OnItemClicked(LevelListItem item)
    {
        // While Freeze is set, clicks are ignored without a sound.
        if (Freeze)
        {
            return;
        }

        SoundHelper.Button();

        // A level that TryGotoLevel refuses produces a toast instead of a scene change.
        if (GameData.TryGotoLevel(item.LevelOrder))
        {
            SceneNavigator.GoGame(TransitionType.Blind);
        }
        else
        {
            Reg.PlatformAPI.ShowToast(string.Format("Level {0} is not unlocked", item.LevelOrder));
        }
    }

    public void SetLevelIndex(int index)
    {
        this.levelIndex = index;
    }
}
