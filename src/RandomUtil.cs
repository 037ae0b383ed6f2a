/*
 * Random helpers over UnityEngine.Random. GetBool is true with the given probability (0 never,
 * 1 always).
 */
public static class RandomUtil
{
    public static bool GetBool(float probability)
    {
        return UnityEngine.Random.value < probability;
    }
}
