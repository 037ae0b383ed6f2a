/*
 * Loads, from the Configs/next_animation JSON resource, the levels that have a next animation, and
 * answers lookups by level. Init fills a static list that is never cleared, so each further call
 * appends the entries again. GetTextureWithName decodes image bytes kept as TextAsset resources
 * under AnimationScence.
 */
using System.Collections.Generic;
using SimpleJSON;
using DG.Tweening;
using UnityEngine;


public static class NextAnimationManager
{
  
    static List<NextAnimationVO> nextAnimationVoList = new List<NextAnimationVO>();
    public static void Init()
    {
        ReadNextAnimation ();
    }
    private static void ReadNextAnimation()
    {
        JSONNode node = JSON.Parse(Resources.Load<TextAsset>("Configs/next_animation").text);
        JSONArray array = node["animations"].AsArray;

        foreach (JSONNode sub in array)
        {
            NextAnimationVO nextvo = new NextAnimationVO();

            // Only the level field of each entry is read.
            nextvo.Level = sub["level"].AsInt;
            nextAnimationVoList.Add(nextvo);
        }

    }
    public static List<NextAnimationVO>GetNextAnimationVoList(){
        return nextAnimationVoList;
    }
    public static bool IsShowAnimation(int level)
    {
        foreach (NextAnimationVO item in nextAnimationVoList)
        {
            // The first matching entry decides.
            if (item.Level == level)
            {
                return true;
            }
        }
        return false;
    }
    public static NextAnimationVO GetNextAnimationVo(int level)
    {
        foreach (NextAnimationVO nextAnimationVo in nextAnimationVoList)
        {
            if (nextAnimationVo.Level == level)
            {
                return nextAnimationVo;
            }
        }

        return null;
    }

    public static Texture GetTextureWithName(string name)
    {
        byte[] bytes = Resources.Load<TextAsset>("AnimationScence/" + name).bytes;
        // LoadImage replaces the 1x1 size with the decoded image's dimensions.
        Texture2D tex = new Texture2D(1, 1);
		ImageConversion.LoadImage(tex, bytes);
        return tex;
    }
}
