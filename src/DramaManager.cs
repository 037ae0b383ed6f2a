/*
 * Loads the drama scripts from the Configs/dramas text asset into DramaVO objects and looks them
 * up by tag, scene or side-story level. Init must run first. It builds the self_defined lookup,
 * then for each scene config a default drama plus the listed dramas, parsing their step trees
 * through a recursive local function. GetAnimControllerAssetName uses the self_defined lookup to
 * choose a shared or a per-drama controller path. ShowDramaAnimDialog plays a transition and then
 * opens the dialog for the drama's scene.
 */
using DG.Tweening;
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public static class DramaManager
{
    /// <summary>
    /// Stays null until Init runs, so the lookup methods need Init first.
    /// </summary>
    private static DramaListVO dramaListVO;

	/// <summary>
	/// Maps a step target name to the values that use one controller shared across dramas.
	/// </summary>
	private static Dictionary<string, List<string>> selfDefinedDict = new Dictionary<string, List<string>>();

    public static void Init()
    {
        TextAsset jsonAsset = Resources.Load<TextAsset>("Configs/dramas");
        JSONNode dramasJson = JSON.Parse(jsonAsset.text);

		// Rebuilt on each call so a second Init keeps no entries from the first.
		DramaManager.selfDefinedDict = new Dictionary<string, List<string>>();
		JSONNode selfDefinedJson = dramasJson["self_defined"];
		if (selfDefinedJson != null)
		{
			foreach (KeyValuePair<string, JSONNode> kv in selfDefinedJson.AsObject)
			{
				List<string> definedValues = new List<string>();
				foreach (JSONNode arrValue in kv.Value.AsArray)
				{
					definedValues.Add(arrValue.Value);
				}
				DramaManager.selfDefinedDict[kv.Key] = definedValues;
			}
		}

        dramaListVO = new DramaListVO();
        dramaListVO.Dramas = new List<DramaVO>();

        // Holds the refs of the config being parsed. The step parser reads it through the closure,
        // and it is cleared per config so refs stay local to one scene.
        Dictionary<string, string> refsDict = new Dictionary<string, string>();
        string curSceneName = null;

        // Recursive parse
        Func<JSONNode, string, List<DramaStepVO>> parseSteps = null;
        // Declared as null first so the lambda can call itself for nested next lists. Every step
        // in a tree, nested ones included, gets the drama's tag.
        parseSteps = (stepsJson, dramaTag) =>
        {
            List<DramaStepVO> steps = new List<DramaStepVO>();

            foreach (JSONNode stepJson in stepsJson.AsArray)
            {
                // A step with a next array becomes a DramaStepSetVO whose NextDramas hold the
                // parsed child steps. Any other step becomes a plain DramaStepVO with the same
                // fields.
                if (stepJson["next"] != null)
                {
                    DramaStepSetVO setStepVo = new DramaStepSetVO();

                    setStepVo.DramaTag = dramaTag;
                    setStepVo.Name = stepJson["target"].Value;
                    // A $ prefix marks a ref. The name loses the $, and the target is looked up in
                    // the current config's refs. With refs {"a":"obj_a"}, target "$a" gives Name
                    // "a" and Target "obj_a". A ref name absent from refs makes the dictionary
                    // indexer throw KeyNotFoundException.
                    if (setStepVo.Name.StartsWith("$"))
                    {
                        setStepVo.Name = setStepVo.Name.Substring(1);
                        setStepVo.Target = refsDict[setStepVo.Name];
                    }
                    else
                    {
                        setStepVo.Target = setStepVo.Name;
                    }

                    if (stepJson["value"] != null)
                    {
                        setStepVo.Value = stepJson["value"].Value;
                    }

                    // A missing flag reads as false.
                    setStepVo.Animated = stepJson["animated"] != null && stepJson["animated"].AsBool;
                    setStepVo.TriggerComplete = stepJson["trigger_complete"] != null && stepJson["trigger_complete"].AsBool;

                    if (stepJson["skip_to"] != null)
                    {
                        setStepVo.SkipTo = stepJson["skip_to"].Value;
                    }

                    setStepVo.NextDramas = parseSteps(stepJson["next"], dramaTag).ToArray();

                    steps.Add(setStepVo);
                }
                else
                {
                    DramaStepVO stepVo = new DramaStepVO();

                    stepVo.DramaTag = dramaTag;
                    stepVo.Name = stepJson["target"].Value;
                    if (stepVo.Name.StartsWith("$"))
                    {
                        stepVo.Name = stepVo.Name.Substring(1);
                        stepVo.Target = refsDict[stepVo.Name];
                    }
                    else
                    {
                        stepVo.Target = stepVo.Name;
                    }

                    if (stepJson["value"] != null)
                    {
                        stepVo.Value = stepJson["value"].Value;
                    }

                    stepVo.Animated = stepJson["animated"] != null && stepJson["animated"].AsBool;
                    stepVo.TriggerComplete = stepJson["trigger_complete"] != null && stepJson["trigger_complete"].AsBool;

                    if (stepJson["skip_to"] != null)
                    {
                        stepVo.SkipTo = stepJson["skip_to"].Value;
                    }

                    steps.Add(stepVo);
                }
            }


            return steps;
        };

        foreach (JSONNode configJson in dramasJson["configs"].AsArray)
        {
            curSceneName = configJson["scene"].Value;
            refsDict.Clear();
			if (configJson["refs"] != null)
			{
				foreach (KeyValuePair<string, JSONNode> kv in configJson["refs"].AsObject)
				{
					refsDict[kv.Key] = kv.Value;
				}
			}

            // Each scene's default drama is tagged scene_default and never resets;
            // GetDefaultDramaVo rebuilds the same tag.
            JSONNode defJson = configJson["default"];
            DramaVO defVo = new DramaVO();
            {
                defVo.Scene = curSceneName;
                defVo.Tag = string.Format("{0}_{1}", curSceneName, "default");
                defVo.ShouldReset = false;
                defVo.Steps = parseSteps(defJson, defVo.Tag).ToArray();

                dramaListVO.Dramas.Add(defVo);
            }

            foreach (JSONNode dramaJson in configJson["dramas"].AsArray)
            {
                DramaVO vo = new DramaVO();
                {
                    vo.Scene = curSceneName;
                    vo.Tag = dramaJson["tag"].Value;
                    // Reset defaults to true when the key is absent, the opposite of the default
                    // drama.
                    vo.ShouldReset = dramaJson["reset"] == null || dramaJson["reset"].AsBool;
                    vo.Steps = parseSteps(dramaJson["steps"], vo.Tag).ToArray();

                    dramaListVO.Dramas.Add(vo);
                }
            }
        }

        dramaListVO.DramaCount = dramaListVO.Dramas.Count;
    }

	public static string GetAnimControllerAssetName(DramaStepVO stepVo)
	{
		// For Name "guard" and Value "idle" in drama S00001, the path is
		// AnimationControllers/guard when self_defined lists "idle" under "guard". Otherwise it is
		// AnimationControllers/guard_S00001.
		if (DramaManager.selfDefinedDict.ContainsKey(stepVo.Name) && DramaManager.selfDefinedDict[stepVo.Name].Contains(stepVo.Value))
		{
			return string.Format("AnimationControllers/{0}", stepVo.Name);
		}

		return string.Format("AnimationControllers/{0}_{1}", stepVo.Name, stepVo.DramaTag);
	}

    public static DramaVO GetDramaVoByTag(string dramaTag)
    {
        // Returns the first drama with this tag, or null when none matches.
        return dramaListVO.Dramas.Find(x => x.Tag == dramaTag);
    }

    public static DramaVO GetDefaultDramaVo(string sceneName)
    {
        return GetDramaVoByTag(string.Format("{0}_{1}", sceneName, "default"));
    }

    public static void ShowDramaAnimDialog(DramaContext context, Action callback = null)
    {
        // The five listed scenes use the Blind transition and any other scene uses None. The enum
        // name forms the Resources path, such as Transitions/Blind.
        TransitionType transitionType = TransitionType.None;
        string sceneName = context.CurrentDrama.Scene;
        switch (sceneName)
        {
            case "prison":
                transitionType = TransitionType.Blind;
                break;

            case "outdoor":
                transitionType = TransitionType.Blind;
                break;

            case "opendoor":
                transitionType = TransitionType.Blind;
                break;

            case "burrow":
                transitionType = TransitionType.Blind;
                break;

            case "escape":
                transitionType = TransitionType.Blind;
                break;
        }

        TransitionBase prefab = Resources.Load<TransitionBase>(string.Format("Transitions/{0}", transitionType));
        TransitionBase transition = UnityEngine.Object.Instantiate(prefab);

        transition.Initialize();
        transition.OnEnter();
        // The callback is cleared after its first run, so it fires at most once.
        transition.OnEnterDidFinish = (x) =>
        {
            if (callback != null)
            {
                callback();
                callback = null;
            }

            // OnExit runs from a DOTween sequence callback rather than directly inside this
            // handler.
            DOTween.Sequence().AppendCallback(() =>
            {
                transition.OnExit();
            });

            // Opens the scene's dialog stacked, with the same context; a scene outside these five
            // gets no dialog.
            switch (context.CurrentDrama.Scene)
            {
                case "prison":
                    // show prison anim dialog
                    DialogManager.ShowDialog(DialogType.PrisonAnimDialog, context, DialogShowOption.STACK);
                    break;

                case "outdoor":
                    DialogManager.ShowDialog(DialogType.OutDoorAnimDialog, context, DialogShowOption.STACK);
                    break;

                case "opendoor":
                    DialogManager.ShowDialog(DialogType.OpenDoorAnimDialog, context, DialogShowOption.STACK);
                    break;

                case "burrow":
                    DialogManager.ShowDialog(DialogType.BurrowAnimDialog, context, DialogShowOption.STACK);
                    break;

                case "escape":
                    DialogManager.ShowDialog(DialogType.EscapeSuccessDialog, context, DialogShowOption.STACK);
                    break;
            }
        };

        transition.OnExitDidFinish = (x) =>
        {
            UnityEngine.Object.Destroy(transition.gameObject);
            transition = null;
        };
    }

    public static DramaVO GetDramaBySidestoryLevel(int level, bool isEnter = false)
    {
        // Levels outside 1 to 6 keep the empty tag, so the lookup returns the first drama with an
        // empty tag, or null. Level 4 gives S00005 on enter and S00004 otherwise, which is also
        // level 5's tag.
        string tag = string.Empty;
        switch (level)
        {
            case 1:
                if (isEnter)
                {
                    tag = "S00001";

                }else
                {
                    tag = "S00002";
                }
                break;
            case 2:
                tag = "S00011";
                break;
            case 3:
                tag = "S00003";
                break;
            case 4:
                if (isEnter)
                {
                    tag = "S00005";
                }
                else
                {
                    tag = "S00004";
                }
                break;
            case 5:
                tag = "S00004";
                break;
            case 6:
                tag = "S00006";
                break;
            default:
                break;
        }

        return GetDramaVoByTag(tag);
    }
}
