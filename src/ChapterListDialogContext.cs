/// <summary>
/// Context for the chapter list dialog: the story to open, and whether the list is shown after a
/// finished level, along with the source passed to the base context.
/// </summary>
public class ChapterListDialogContext : DialogContext
{
    /// <summary>
    /// 要去到的章节
    /// </summary>
    public Story Story { get; private set; }

    /// <summary>
    /// 在战斗场景时，是否为战斗结束后返回章节列表，
    /// 是的话当前关卡已经打通了
    /// </summary>
    public bool IsEndLevel { get; private set; }
    /// <summary>
    /// isEndLevel defaults to false and from defaults to null.
    /// </summary>
    public ChapterListDialogContext(Story story, bool isEndLevel = false, string from = null) : base(from)
    {
        Story = story;
        IsEndLevel = isEndLevel;
    }
}
