/*
 * Tracks which test experiments the player is in: currentTesting is a flag set of MultiTesting
 * values and testingDict maps each experiment to its variant. The static constructor starts with
 * no active tests and every enum value mapped to None; Check then reads the group from
 * Reg.PlatformAPI and updates only the GamePlay entry.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 多AB测试具体策略
/// </summary>
public static class TestStrategy
{
    private static MultiTesting currentTesting;
    static private Dictionary<MultiTesting, TestingMode> testingDict;
    static TestStrategy()
    {
        currentTesting = MultiTesting.None;
        testingDict = new Dictionary<MultiTesting, TestingMode>();
        foreach (MultiTesting multiTesting in Enum.GetValues(typeof(MultiTesting)))
        {
            testingDict[multiTesting] = TestingMode.None;
        }
    }

    public static bool TryEnter(MultiTesting testing)
    {
        // Requires every flag in testing to be set, so a combined value passes only if each of its
        // parts is active.
        return (currentTesting & testing) == testing;
    }

    public static TestingMode GetTestingMode(MultiTesting testing)
    {
        // Kept as a guard although the static constructor fills an entry for every enum value.
        if (!testingDict.ContainsKey(testing))
        {
            return TestingMode.None;
        }

        return testingDict[testing];
    }

    public static void Check(bool first = false)
    {
        MultiTesting testing;
        // Needs Reg.PlatformAPI set; a group of 0 removes GamePlay from the active tests.
        int group = Reg.PlatformAPI.GetColorHintMarkTestGroup();
        if (group != 0)
        {
            testing = MultiTesting.GamePlay;
            currentTesting |= testing;
            // Groups 2 to 8 map to variants B to H; group 1 or anything above 8 still adds
            // GamePlay to currentTesting but maps it to None.
            switch (group)
            {
                case 2: testingDict[testing] = TestingMode.B; break;
                case 3: testingDict[testing] = TestingMode.C; break;
                case 4: testingDict[testing] = TestingMode.D; break;
                case 5: testingDict[testing] = TestingMode.E; break;
                case 6: testingDict[testing] = TestingMode.F; break;
                case 7: testingDict[testing] = TestingMode.G; break;
                case 8: testingDict[testing] = TestingMode.H; break;
                default: testingDict[testing] = TestingMode.None; break;
            }
        }
        else
        {
            testing = MultiTesting.GamePlay;
            currentTesting &= ~testing;
            testingDict[testing] = TestingMode.None;
        }
    }
}
