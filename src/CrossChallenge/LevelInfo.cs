/*
 * Builds a level from JSON: its id, its order in play, its normalized letters, its grid size in
 * cells, and the answers placed on the grid.
 */
using System.Collections.Generic;
using SimpleJSON;
using Core.Extensions;

namespace CrossChallenge {
    public class LevelInfo {

        /// <summary>
        /// The order is passed in rather than read from JSON, so a wrapped lap reuses the same JSON
        /// under a higher order.
        /// </summary>
        public static LevelInfo CreateWithJson (JSONNode levelJson, int order) {
            var vo = new LevelInfo () {
                Order = order,
                Id = levelJson["id"].AsInt,
                Letters = AnswerVO.Transfer(levelJson["letters"].Value),
                NumX = levelJson["numX"].AsInt,
                NumY = levelJson["numY"].AsInt,
                AnswerInfos = new List<AnswerVO> ()
            };

            foreach (var answerJson in levelJson["answers"].AsArray)
            {
                vo.AnswerInfos.Add(AnswerVO.CreateWithJson(answerJson));
            }

            return vo;
        }

        public int Id { get; private set; }
        public int Order { get; private set; }
        public string Letters { get; private set; }
        public int NumX { get; private set; }
        public int NumY { get; private set; }

        public List<AnswerVO> AnswerInfos { get; private set; }

        /// <summary>
        /// Compares case-insensitively, so a typed "cat" finds the stored "CAT".
        /// </summary>
        public bool Exists(string word)
        {
            return AnswerInfos.Exists(x => AnswerVO.Equals(x.Word, word));
        }
    }
}
