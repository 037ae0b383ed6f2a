/*
 * Sets up one entry of a chapter list from GameData. Init picks the highlighted chapter:
 * Reg.chapterIndex when it is zero or more, otherwise the chapter whose level range holds the
 * current level. The highlighted entry gets a frame. Chapters that start past the level after the
 * highest passed one show a lock and a disabled button, and the rest show plainly. With
 * isEndLevel, the highlighted entry plays an unlock sequence that fades the lock out and the frame
 * in, then enables the button.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ChapterListItem : MonoBehaviour
{
	public Button myButton;

	[SerializeField]
	private Image sceneImage;

	[SerializeField]
	private Image frame;

	[SerializeField]
	private Image lockLevel;

	[SerializeField]
	private Text text;

	[SerializeField]
	private Sprite[] chapterSprites;

	private Story currentStory;

	private int index;

	private int startLevelPageIndex;

	private int endLevelPageIndex;

	private int currentLevel;

	private int maxLevel;

	private float levelCount = 12f;

	private Sequence tweener;

	private Animator lockAnimator;

	public void Init(int chapterIndex, Story story = Story.stickman, bool isEndLevel = false)
	{
		this.index = chapterIndex;
		this.currentStory = story;
		this.lockAnimator = this.lockLevel.GetComponent<Animator>();
		ChapterInfo chapterByIndex = GameData.GetChapterByIndex(chapterIndex);
		this.currentLevel = GameData.CurrentLevel;
		this.maxLevel = GameData.MaxPassedLevel;
		int chapterCount = GameData.GetChapterCount();
		// Stays 0 when no chapter range contains the current level.
		int highlightedIndex = 0;
		for (int i = 0; i < chapterCount; i++)
		{
			ChapterInfo candidate = GameData.GetChapterByIndex(i);
			if (this.currentLevel >= candidate.startLevel && this.currentLevel <= candidate.endLevel)
			{
				highlightedIndex = i;
				break;
			}
		}
		highlightedIndex = ((Reg.chapterIndex >= 0) ? Reg.chapterIndex : highlightedIndex);
		if (chapterIndex == highlightedIndex)
		{
			this.text.text = string.Format("{0}. {1}", chapterByIndex.id, chapterByIndex.Name.ToUpper());
			if (!isEndLevel)
			{
				this.frame.gameObject.SetActive(true);
				this.lockLevel.gameObject.SetActive(false);
			}
			else
			{
				this.frame.gameObject.SetActive(true);
				this.lockLevel.gameObject.SetActive(true);
				this.myButton.interactable = false;
				// The frame starts invisible and the lock opaque, so the sequence can swap them.
				UnityUtil.SetAlpha(this.frame, 0f);
				UnityUtil.SetAlpha(this.lockLevel, 1f);
				// Waits 1.8 s, then plays LockAnim. The lock fades out over 1 s and the frame
				// fades in over 0.5 s. After about 3.3 s the lock is hidden and the button works
				// again.
				this.tweener = DOTween.Sequence();
				this.tweener.AppendInterval(1.8f);
				this.tweener.AppendCallback(delegate
				{
					this.lockAnimator.Play("LockAnim");
				});
				this.tweener.Append(this.lockLevel.DOFade(0f, 1f));
				this.tweener.Append(this.frame.DOFade(1f, 0.5f));
				this.tweener.OnComplete(delegate
				{
					this.lockLevel.gameObject.SetActive(false);
					this.myButton.interactable = true;
				});
			}
		}
		else if (this.maxLevel + 1 < chapterByIndex.startLevel)
		{
			// With 20 as the highest passed level, a chapter starting at 22 is locked and one
			// starting at 21 is not.
			this.text.text = string.Format("{0}", chapterByIndex.id);
			this.frame.gameObject.SetActive(false);
			this.lockLevel.gameObject.SetActive(true);
			this.myButton.interactable = false;
		}
		else
		{
			this.text.text = string.Format("{0}. {1}", chapterByIndex.id, chapterByIndex.Name.ToUpper());
			this.frame.gameObject.SetActive(false);
			this.lockLevel.gameObject.SetActive(false);
		}
		// Indices past the sprite array reuse the first sprite.
		if (chapterIndex < this.chapterSprites.Length)
		{
			this.sceneImage.sprite = this.chapterSprites[chapterIndex];
		}
		else
		{
			this.sceneImage.sprite = this.chapterSprites[0];
		}
	}

	public void Dispose()
	{
		// Removes every click listener on the button, including ones added elsewhere.
		this.myButton.onClick.RemoveAllListeners();
	}
}
