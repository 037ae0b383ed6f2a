/*
 * Serializable record of the extra words found in each level, whether each was rewarded, and a
 * rewarded count.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ExtraWordsProgressInfo {

    public List<ExtraWordRecord> extraWordRecords;

    public int rewardedCount;

    public ExtraWordsProgressInfo() {
    }
}

[Serializable]
public class ExtraWordRecord {
    public int level; //关卡
    public string word; //彩蛋的单词
    public bool rewarded; //是否发过奖励
}
