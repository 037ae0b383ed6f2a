/*
 * Describes a chapter as a contiguous, 1-based range of level orders read from JSON.
 */
using SimpleJSON;
using Core.Extensions;

namespace CrossChallenge {
    public class ChapterInfo {
        public static ChapterInfo CreateWithJson (JSONNode json, int index, int startLevelOrder) {
            var vo = new ChapterInfo () {
                Index = index,
                    LevelCount = json["num_levels"].AsInt,
                    RefTag = json["ref_tag"].Value,
            };
            vo.StartLevel = startLevelOrder;
            // The end is inclusive: a chapter starting at 11 with 10 levels ends at 20, and with 0
            // levels EndLevel is StartLevel - 1, an empty range.
            vo.EndLevel = vo.StartLevel + vo.LevelCount - 1;
            return vo;
        }

        public int Index { get; private set; }
        public int StartLevel { get; private set; }
        public int EndLevel { get; private set; }
        public int LevelCount { get; private set; }
        public string RefTag { get; private set; }
    }
}
