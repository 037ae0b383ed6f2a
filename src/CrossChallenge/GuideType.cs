/*
 * Only one guide kind, SwipeToFormAWord, which is also the default value.
 */
namespace CrossChallenge {
    public enum GuideType { SwipeToFormAWord, }
}
