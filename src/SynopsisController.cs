/*
 * Drives the story scene around the word game by listening for EnterLevel and Win events and
 * setting the backdrop by whether the escape is finished. On entering a level it resolves the
 * newly unlocked object and the drama to play, and it sets which escape tools and items are
 * visible. On a win it chooses among a progress drama, a next-animation dialog, a lyric or
 * level-clear dialog, an upgrade dialog, or the prepared drama. PlayDramas runs drama steps on
 * child objects and chains follow-ups through DramaCallback, ending in OnDramaCompleted, which
 * opens the level-clear dialog, another drama, or the escape-success animation.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class SynopsisController : SceneBaseController<SceneContext> {

	[SerializeField]
	private RectTransform viewTransform;

	[SerializeField]
	protected GameView gameView;

	[SerializeField]
	private Image dropObject;

	[SerializeField]
	private Image holeImage;

	[SerializeField]
	private Tool[] escapeTools;

	[SerializeField]
	private Item[] escapeItems;

    [SerializeField]
    private Image normalBg;

    [SerializeField]
    private Image escapeSuccessGameBg;

    [SerializeField]
    private Image escapeAnimBg;

    [SerializeField]
    private Image escapeNewspaper;

    [SerializeField]
    private RectTransform stickMan;

    [SerializeField]
    private Sprite stickManDefault;

	/// <summary>
	/// Set in OnEnterLevel and read by the win and drama handlers, so they rely on an EnterLevel
	/// event having arrived first.
	/// </summary>
	private int currentLevelOrder;
	private ICollectable preCollectableObject;
	/// <summary>
	/// The object unlocked at the current level, or null; it is reset on each level entry.
	/// </summary>
	private ICollectable newUnlockObject;
	private DramaVO currentDrama;
    /// <summary>
    /// Read once in Initialize; setting the escaped pref later in ShowEscapeSuccessAnim does not
    /// change it.
    /// </summary>
    private bool isEscapeFinish = false;
	private bool isFirst = false;

	public override void Initialize(SceneContext context) {
		base.Initialize(context);
		// Listeners are registered by method name and removed by the same names in Dispose, so
		// renaming OnEnterLevel or OnWin requires changing both places.
		Reg.EventDispatcher.AddEventListener(AppEventType.EnterLevel, "OnEnterLevel", this);
		Reg.EventDispatcher.AddEventListener(AppEventType.Win, "OnWin", this);

        gameView.Initialize(true, sceneContext.MessageTracking);

        isEscapeFinish = GameData.IsEscaped;

        // After the escape only the sea backdrop shows; before it, the blurred backdrop shows
        // together with the hole sprite when ObjectList supplies one.
        if (isEscapeFinish) {
            normalBg.sprite = Resources.Load<Sprite>("Images/game_sea_blur_bg");
            normalBg.gameObject.SetActive(true);
        } else {
            normalBg.sprite = Resources.Load<Sprite>("Images/game_blur");
            normalBg.gameObject.SetActive(true);
            var holeSprite = MonoSingleton<ObjectList>.Instance.GetHoleSprite();
            if (holeSprite != null) {
                holeImage.sprite = holeSprite;
                holeImage.gameObject.SetActive(true);
            } else {
                holeImage.gameObject.SetActive(false);
            }
        }
	}

	public override void Dispose() {
		gameView.Dispose();
		Reg.EventDispatcher.RemoveEventListener(AppEventType.EnterLevel, "OnEnterLevel", this);
		Reg.EventDispatcher.RemoveEventListener(AppEventType.Win, "OnWin", this);
		base.Dispose();
	}

	private void OnEnterLevel(AppEvent<int> evt) {
        escapeSuccessGameBg.gameObject.SetActive(false);

        // Restores the stick figure's default size, position and sprite on every level entry.
        if (stickMan != null) {
            stickMan.sizeDelta = new Vector2(900, 900);
            stickMan.anchoredPosition = new Vector2(180, 0);
            stickMan.GetComponent<Image>().sprite = stickManDefault;
        }

		currentLevelOrder = evt.Data;

        MessageTracking chapterMessageTracking = new MessageTracking {
            Name = "synopsis",
            Parent = sceneContext.MessageTracking,
        };

        ChapterInfo current = GameData.GetChapterByLevel(currentLevelOrder);
        // pre is the chapter that holds the level just before this chapter's first level.
        ChapterInfo pre = GameData.GetChapterByLevel(current.startLevel - 1);
		// The new-mission transition opens only at a chapter's first level or at level 2, and only
		// when the level is beyond the highest passed level, for example entering 11 with 10
		// passed.
		if (currentLevelOrder == current.startLevel || currentLevelOrder == 2) {
			int maxPassedLevel = GameData.MaxPassedLevel;
			if (currentLevelOrder >= maxPassedLevel + 1) {
				TransitionUtil.OpenNewMission(
					currentLevelOrder,
					false, current, pre,
					chapterMessageTracking);
			}
		}
		newUnlockObject = null;
		currentDrama = null;
		// Objects are fetched only when one unlocks at this level and carries a tag; otherwise
		// newUnlockObject stays null and preCollectableObject keeps its earlier value.
		if (ObjectManager.IsUnlockingObjectAtLevel(currentLevelOrder)
			&& ObjectManager.IsObjectHaveTag(currentLevelOrder)) {
			ObjectManager.GetRangeObjects(currentLevelOrder, out preCollectableObject, out newUnlockObject);
		}
		// Once escaped, the drop object, drama choice, tools, items, ad preload and IAP guide are
		// all skipped.
		if (isEscapeFinish){return;}
        dropObject.gameObject.SetActive(false);
		SetDropObject();

		// Drama choice: an unlocked object's tag wins; otherwise the escape drama is used when
		// UserStrategy asks for it, else the level's scene drama tag if one is set.
		if (newUnlockObject == null) {
            if (UserStrategy.ShouldShowEscapeAnim()) {
                currentDrama = DramaManager.GetDramaVoByTag("A00111");
            } else {
                LevelVO levelVo = GameData.GetLevelInfoByOrder(currentLevelOrder);
                if (!string.IsNullOrEmpty(levelVo.SceneDramaTag)) {
                    currentDrama = DramaManager.GetDramaVoByTag(levelVo.SceneDramaTag);
                }
            }
		} else {
			currentDrama = DramaManager.GetDramaVoByTag(newUnlockObject.GetDramaTag());
		}
		// Dramas flagged ShouldReset first play their scene's default steps before the chosen
		// drama runs.
		if (currentDrama!=null && currentDrama.ShouldReset) {
			// 场景有特殊演出的话
			DramaVO defaultDramaVo = DramaManager.GetDefaultDramaVo(currentDrama.Scene);
			PlayDramas(defaultDramaVo.Steps);
		}

		// Shows only the tool tied to the previous level order, so entering 8 shows level 7's
		// tool, and shows each item the player currently holds.
		var currentToolId = ObjectManager.GetToolId(currentLevelOrder - 1);
		if (!CollectionHelper.IsNullOrEmpty(escapeTools)) {
			foreach (Tool tool in escapeTools) {
				tool.gameObject.SetActive(currentToolId == tool.Id);
			}
		}
		if (!CollectionHelper.IsNullOrEmpty(escapeItems)) {
			foreach (var item in escapeItems) {
				item.gameObject.SetActive(ObjectManager.CurrentItems.Exists(x => x.Id == item.Id));
			}
		}

	    // Preloads the upgrade reward ad under the same conditions OnWin uses to open the upgrade
	    // dialog.
	    if (newUnlockObject!=null
	        && GiftManager.Instance.canUpgradeLevels.Contains(currentLevelOrder)
	        && !string.IsNullOrEmpty(newUnlockObject.GetDesc())
	        && !AppHintRewardAd.ObjectUpgrade.IsLoaded()) {
            AppHintRewardAd.ObjectUpgrade.LoadAd();
        }

        ShowIAPGuide();
	}

	private void SetDropObject() {
		if (newUnlockObject != null) {
			dropObject.sprite =  MonoSingleton<ObjectList>.Instance.GetDropObjectSprite(newUnlockObject);
			dropObject.SetNativeSize();
		}
	}

	private void OnWin(AppEvent<bool> evt) {
		// While the normal container is active, a win goes straight to dialogs; otherwise the
		// story branch may first play the upgrade dialog or the drama.
		if (gameView.normalContainer.activeSelf) {
            MessageTracking gameMessageTracking = new MessageTracking {
                Name = "game",
                Parent = sceneContext.MessageTracking,
            };

			LevelVO levelInfo = GameData.GetLevelInfoByOrder(currentLevelOrder);
			// A progress drama on the level takes priority and ends handling here.
			if (!string.IsNullOrEmpty(levelInfo.ProgressDramaTag)) {
				DramaVO dramaVo = DramaManager.GetDramaVoByTag(levelInfo.ProgressDramaTag);
				if (dramaVo != null) {
					DramaManager.ShowDramaAnimDialog(new DramaContext(currentLevelOrder, dramaVo,
                        gameView.GetFloatVideoAd(), gameView.GetInHouseAdLargeImg(), false, gameMessageTracking), null);
					return;
				}
			}

		    if (NextAnimationManager.IsShowAnimation(currentLevelOrder)) {
                var context = new NextAnimationDialogContext(currentLevelOrder);
                DialogManager.ShowDialog(DialogType.NextAnimationDialog, context);
		        return;
		    }

            // After the escape, every tenth level, for example 20, shows the lyric dialog instead
            // of level clear.
            if (isEscapeFinish && currentLevelOrder % 10 == 0) {
                var lyricContext = new LyricDialogContext(currentLevelOrder, GameData.IsLastLevel(currentLevelOrder), gameMessageTracking);
                DialogManager.ShowDialog(DialogType.LyricDialog, lyricContext);
			} else {
                DialogManager.ShowDialog(DialogType.LevelClearDialog,
                    new LevelClearDialogContext(currentLevelOrder,
                        GameData.IsLastLevel(currentLevelOrder),
                        gameView.GetFloatVideoAd(),
                        gameView.GetInHouseAdLargeImg(),
                        gameMessageTracking));
            }
		} else {
		    if (isEscapeFinish) {
		        var gameMessageTracking = new MessageTracking {
		            Name = "game",
		            Parent = sceneContext.MessageTracking,
		        };

		        if (currentLevelOrder%10 == 0) {
		            var lyricContext = new LyricDialogContext(currentLevelOrder, GameData.IsLastLevel(currentLevelOrder), gameMessageTracking);
		            DialogManager.ShowDialog(DialogType.LyricDialog, lyricContext);
		        } else {
		            var levelContext = new LevelClearDialogContext(currentLevelOrder,
		                GameData.IsLastLevel(currentLevelOrder),
		                gameView.GetFloatVideoAd(),
		                gameView.GetInHouseAdLargeImg(),
		                gameMessageTracking);
		            DialogManager.ShowDialog(DialogType.LevelClearDialog, levelContext);
		        }
		    } else {
		        // The upgrade dialog defers to its callback, which runs the same drama-or-complete
		        // step as the branches below.
		        if (GiftManager.Instance.canUpgradeLevels.Contains(currentLevelOrder)
		            && newUnlockObject != null
		            && !string.IsNullOrEmpty(newUnlockObject.GetDesc())) {
		            var context = new UpgradeDialogContext {
		                LevelOrder = currentLevelOrder,
		                unlockObject = newUnlockObject,
		                callback = () => {
		                    if (currentDrama != null) {
		                        PlayDramas(currentDrama.Steps);
		                    } else {
		                        OnDramaCompleted(null);
		                    }
		                }
		            };
		            DialogManager.ShowDialog(DialogType.ObjectUpgradeDialog, context);
		        } else if (currentDrama != null) {
		            PlayDramas(currentDrama.Steps);
		        } else {
		            OnDramaCompleted(null);
		        }
		        // Hides every escape tool for this particular drama tag, right after the drama has
		        // started.
		        if (currentDrama!=null && currentDrama.Tag == "A00128") {
		            // 逃离成功的时候隐藏newspaper
		            foreach (Tool tool in escapeTools)
		            {
		                tool.gameObject.SetActive(false);
		            }
		        }
            }
		}
	}

	/// <summary>
	/// Steps whose Target is not found under viewTransform are skipped. Animated steps swap in a
	/// controller when the asset loads and play the Value state, while other steps parse Value as a
	/// bool for the target's active state.
	/// </summary>
	private void PlayDramas(params DramaStepVO[] values) {
		for (int i = 0; i < values.Length; i++) {
			DramaStepVO vo = values[i];
			Transform targetObj = viewTransform.Find(vo.Target);
			if (null != targetObj) {
				if (vo.Animated) {
					var animator = targetObj.GetComponent<Animator>();

					var targetController =
						Resources.Load<RuntimeAnimatorController>(DramaManager.GetAnimControllerAssetName(vo));
                    if (null != targetController) {
						animator.runtimeAnimatorController = targetController;
					}

					var callback = animator.GetComponent<DramaCallback>();
					if (null != callback) {
						// count starts at -1, so completion fires when count equals the reported
						// loops, for example on the third call when loops is 2. The handler then
						// detaches itself so it runs only once.
						int count = -1;
						callback.OnDramaStepCompleted = loops => {
							++count;
							if (count == loops) {
								callback.OnDramaStepCompleted = null;
								callback = null;

								// Step sets start their NextDramas only after this step finishes.
								var stepSet = vo as DramaStepSetVO;
								if (stepSet != null) {
									PlayDramas(stepSet.NextDramas);
								}

								if (vo.TriggerComplete) {
									// 如果是Complete
									OnDramaCompleted(vo);
								}
							}
						};
					}

					targetObj.gameObject.SetActive(true);
					animator.Play(vo.Value);
				} else {
					targetObj.gameObject.SetActive(bool.Parse(vo.Value));
					if (vo.TriggerComplete) {
						// 如果是Complete
						OnDramaCompleted(vo);
					}
				}
			}
		}
	}

	private void OnDramaCompleted(DramaStepVO dramaStepVo) {
		// A null step means no drama ran, so the level-clear dialog opens directly without message
		// tracking.
		if (dramaStepVo == null) {
			DialogManager.ShowDialog(DialogType.LevelClearDialog,
				new LevelClearDialogContext(currentLevelOrder,
					GameData.IsLastLevel(currentLevelOrder),
					gameView.GetFloatVideoAd(),
					gameView.GetInHouseAdLargeImg()));
			return;
		}

        MessageTracking gameMessageTracking = new MessageTracking {
            Name = "game",
            Parent = sceneContext != null ? sceneContext.MessageTracking : null,
        };

		if (string.IsNullOrEmpty(dramaStepVo.SkipTo)) {
			DialogManager.ShowDialog(DialogType.LevelClearDialog,
				new LevelClearDialogContext(currentLevelOrder,
					GameData.IsLastLevel(currentLevelOrder),
					gameView.GetFloatVideoAd(),
					gameView.GetInHouseAdLargeImg(),
                    gameMessageTracking));
			return;
		}
		// A SkipTo of "escape", compared ignoring case, plays the escape-success animation; any
		// other value names the next drama by tag.
		if (StringUtil.IsEqualToIgnoreCase("escape", dramaStepVo.SkipTo)) {
            ShowEscapeSuccessAnim();
		    return;
		}
		var nextDramaVo = DramaManager.GetDramaVoByTag(dramaStepVo.SkipTo);
		DramaManager.ShowDramaAnimDialog(new DramaContext(currentLevelOrder, nextDramaVo,
            gameView.GetFloatVideoAd(), gameView.GetInHouseAdLargeImg(), false, gameMessageTracking), null);
	}

    private void ShowEscapeSuccessAnim() {
        // Zero-duration tweens set the newspaper to double scale and full transparency before the
        // sequence starts.
        escapeNewspaper.transform.DOScale(2f, 0);
        escapeNewspaper.DOFade(0, 0);
        escapeAnimBg.gameObject.SetActive(true);
        // Timeline: a 0.5 s wait, then over 0.5 s the backdrop fades to 0.6 while the newspaper
        // fades in and shrinks to normal. Its three full turns take 1 s, and a further 1 s hold
        // follows.
        var seq = DOTween.Sequence();
        seq.AppendInterval(0.5f);
        seq.Append(escapeAnimBg.DOFade(0.6f, 0.5f));
        seq.Join(escapeNewspaper.transform.DOLocalRotate(new Vector3(0, 0, 360 * 3), 1, RotateMode.FastBeyond360).SetEase(Ease.OutCirc));
        seq.Join(escapeNewspaper.DOFade(1f, 0.5f));
        seq.Join(escapeNewspaper.transform.DOScale(1f, 0.5f));
        seq.AppendInterval(1.0f);
        // When the sequence ends, opens the escape drama, sets the escaped pref and reports the
        // event.
        seq.OnComplete(() => {
            var dramaVo = new DramaVO {
                Scene = "escape",
            };
            DramaManager.ShowDramaAnimDialog(new DramaContext(currentLevelOrder,
                dramaVo, gameView.GetFloatVideoAd(),
                gameView.GetInHouseAdLargeImg(), true, ""), null);
            CPlayerPrefs.SetBool("pref_key_escaped", true);
            Reg.PlatformAPI.ReportEvent("escaped", GameData.GetLevelName(currentLevelOrder), "");
        });
    }

    protected override void GoBack() {
	    SceneNavigator.GoHome(false);
	    UserBehaviorUtil.TrackUserBehavior("game", "back_key", true);
	} 

	private void OnApplicationQuit() {
		UserBehaviour.Instance.RecordCurrentStatus(Story.stickman);
	} 

	/// <summary>
	/// Status is recorded on pause as well as on quit, because a mobile app can be ended while
	/// paused without a quit callback.
	/// </summary>
	private void OnApplicationPause(bool pause) {
		if(pause) {
			UserBehaviour.Instance.RecordCurrentStatus(Story.stickman);
		}
	}

	private void ShowIAPGuide() {
        // The suppress flag is checked both now and after the scheduled delay, so a flag raised in
        // between still cancels the guide.
        if (TestHelper.ShouldShowIAPGuide(false)) {
            if (Reg.ShouldNotShowIAPGuide) {
                return;
            }
            Timer.Schedule(1, () => {
                    if (Reg.ShouldNotShowIAPGuide) {
                        return;
                    }
                    var unit = TestHelper.GetIAPGuidePayableUnit();
                    // Records the guide end time, shows the dialog, broadcasts the discount for
                    // the floating bar, and counts one more showing.
                    IapStrategy.RecordIAPGuideEndTime(unit.LimitTime,unit);
                    var context = new IAPGuideDialogNewContext(Scences.Game, unit, true);
                    DialogManager.ShowDialog(DialogType.IAPGuideDialogNew, context);
                    //exp:{"off":30} 浮动条使用的折扣信息
                    Reg.EventDispatcher.DispatchEvent(AppEventType.SHOW_FLOAT_IAP_GUIDE, unit.Off);
                    IapStrategy.AddHillShowTimes();
                }, this);
        }
    }
}
