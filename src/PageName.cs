/*
 * Names the page a game HUD reports its analytics under. The main story is the "Play" page of
 * the Firebase page names (Play_luckspin_click, Play_freehint_...); the other modes use the
 * categories their game views already report under.
 */
public static class PageName
{
    public static string GetPageNameByStory(Story story)
    {
        switch (story)
        {
            case Story.stickman:
                return "Play";
            case Story.uniform:
                return "side_story";
            case Story.challenge:
                return "challenge";
            case Story.cross:
                return "cross";
            default:
                return story.ToString();
        }
    }
}
