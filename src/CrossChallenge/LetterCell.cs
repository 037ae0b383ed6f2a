/*
 * Drives one letter tile of a crossword-style grid: it holds an AnswerLetterInfo, maps it to a
 * ShowType, and renders that state through the Alphabet component, the star image and the
 * background sprite. SetInfo must run first, because Letter, IsShown and every show method read
 * letterInfo. Some state changes are instant (SetInfo, Show, TrySetProgress). Others run through
 * DOTween sequences kept in tweener, which KillTween cancels before a new one starts, while
 * isAnimating blocks overlapping animations. GetProgress and TrySetProgress round-trip only the
 * ShowType as JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Extensions;

namespace CrossChallenge
{
    public class LetterCell : MonoBehaviour
    {
        public Image maskImage;
        
        [SerializeField] public RectTransform myRectTransform;
        [SerializeField] public CanvasGroup canvasGroup;
        [SerializeField] public Image backgroundImage;
        [SerializeField] public Alphabet alphabet;
        [SerializeField] public Image starImage;
        [SerializeField] public Sprite[] backgroundSprites;
        [SerializeField] private Image lightMask;
        [SerializeField] private Image lightning;
        [SerializeField] private ParticleSystem newParticle;

        private AnswerLetterInfo letterInfo;
        private ShowType showType;
        public char Letter => letterInfo.Letter;

        /// <summary>
        /// Reads and writes the flag on letterInfo. The setter also swaps the background to sprite
        /// 0 when shown and sprite 1 when hidden, but only when at least two sprites are assigned.
        /// </summary>
        public bool IsShown
        {
            get => letterInfo.IsShown;
            private set
            {
                if (backgroundSprites != null && backgroundSprites.Length > 1)
                    backgroundImage.sprite = value ? backgroundSprites[0] : backgroundSprites[1];
                letterInfo.IsShown = value;
            }
        }

        /// <summary>
        /// The one sequence this cell can cancel. The sequence built by PlayHintAnim is not stored
        /// here, so KillTween does not stop it.
        /// </summary>
        private Sequence tweener;
        /// <summary>
        /// True while AnimShowLetter or Animate are running. Most show methods return early while
        /// it is set.
        /// </summary>
        private bool isAnimating;
        private bool isLastCell;
        /// <summary>
        /// Multiplies the hint particle lifetime range in PlayHintAnim. At 1 the range is 1.4 to
        /// 2.2 seconds.
        /// </summary>
        private float sizeScale = 1f;

        private void Awake()
        {
            // Falls back to the component's own RectTransform when none was assigned in the
            // inspector.
            if (null == myRectTransform)
                myRectTransform = GetComponent<RectTransform>();
        }

        public void SetSize(Vector2 size)
        {
            myRectTransform.sizeDelta = size;
        }

        /// <summary>
        /// Binds the cell to a letter and renders it at once, without animation.
        /// </summary>
        public void SetInfo(AnswerLetterInfo info)
        {
            letterInfo = info;
            
            isAnimating = false;

            // Bit test: any BonusType that includes the Letter flag shows as Placeholder, whatever
            // IsShown says or whatever other flags it carries.
            if ((letterInfo.BonusType & BonusType.Letter) == BonusType.Letter)
                SetShowType(ShowType.Placeholder);
            else
            {
                if (letterInfo.IsShown)
                    SetShowType(ShowType.Answer);
                else
                    SetShowType(ShowType.None);
            }
        }

        /// <summary>
        /// Applies a state immediately. Every case resets the scale to one. None blanks the letter
        /// and may show the star. Answer, Placeholder and Hint render identically and differ only
        /// in the recorded showType that GetProgress saves.
        /// </summary>
        private void SetShowType(ShowType type)
        {
            showType = type;
            switch (showType)
            {
                case ShowType.None:
                    IsShown = false;
                    // Exact equality, unlike the bit test in SetInfo, so a Star combined with
                    // another flag leaves the star hidden.
                    if (letterInfo.BonusType == BonusType.Star)
                        this.starImage.gameObject.SetActive(true);
                    else
                        this.starImage.gameObject.SetActive(false);
                    myRectTransform.localScale = Vector3.one;
                    SetLetter(null);
                    break;
                case ShowType.Answer:
                    IsShown = true;
                    this.starImage.gameObject.SetActive(false);
                    myRectTransform.localScale = Vector3.one;
                    SetLetter(letterInfo.Letter);
                    break;
                case ShowType.Placeholder:
                    IsShown = true;
                    this.starImage.gameObject.SetActive(false);
                    myRectTransform.localScale = Vector3.one;
                    SetLetter(letterInfo.Letter);
                    break;
                case ShowType.Hint:
                    IsShown = true;
                    this.starImage.gameObject.SetActive(false);
                    myRectTransform.localScale = Vector3.one;
                    SetLetter(letterInfo.Letter);
                    break;
            }
        }
        
        /// <summary>
        /// Restores a state saved by GetProgress, renders it through SetShowType and also reports
        /// it through the out parameter, which shadows the field of the same name.
        /// </summary>
        public void TrySetProgress(string value, out ShowType showType)
        {
            var info = JsonUtility.FromJson<ProgressInfo>(value);
            SetShowType(info.type);
            showType = info.type;
        }
        
        [Serializable]
        public class ProgressInfo
        {
            public ShowType type;
        }

        public string GetProgress()
        {
            // Only the ShowType is saved, as JSON with a single type field.
            return JsonUtility.ToJson(new ProgressInfo { type = showType });
        }

        /// <summary>
        /// Stops any stored tween and jumps straight to Answer, ignoring the isAnimating guard that
        /// the animated paths respect.
        /// </summary>
        public void Show()
        {
            KillTween();
            isAnimating = false;
            SetShowType(ShowType.Answer);
        }

        /// <summary>
        /// Records Answer and swaps the background through IsShown, but leaves the letter, star and
        /// scale as they were until another call renders them.
        /// </summary>
        public void SetShowAnswer()
        {
            showType = ShowType.Answer;
            IsShown = true;
        }

        /// <summary>
        /// Shows the letter at once. With isAnswerFound it waits 0.6 s before clearing isAnimating
        /// and invoking action; otherwise it invokes action immediately. It changes neither
        /// showType nor IsShown.
        /// </summary>
        public void AnimShowLetter(bool isAnswerFound = true, Action action = null)
        {
            if (isAnimating)
                return;
            
            isAnimating = true;
            
            KillTween();
            
            this.starImage.gameObject.SetActive(false);
            
            SetLetter(letterInfo.Letter);
            
            if (isAnswerFound)
            {
                tweener = DOTween.Sequence();
           
                tweener.AppendInterval(0.6f);
                tweener.OnComplete(() =>
                {
                    isAnimating = false;
                    action?.Invoke();
                });
            }
            else
            {
                isAnimating = false;
                action?.Invoke();
            }
        }

        /// <summary>
        /// Pop-in effect: the scale jumps to zero, grows to 1.2 over 0.35 s, then settles to 1 over
        /// 0.2 s (0.55 s total), with ShowParticles called at 0.3 s. It does not change showType.
        /// </summary>
        public void Animate()
        {
            if (isAnimating)
                return;
            
            isAnimating = true;
            
            KillTween();
            
            this.starImage.gameObject.SetActive(false);
            
            // Starting from zero makes the pop grow from nothing. KillTween above stops an earlier
            // scale tween from fighting this one.
            myRectTransform.localScale = Vector3.zero;
                
            SetLetter(letterInfo.Letter);
            
            tweener = DOTween.Sequence();
           
            tweener.Append(myRectTransform.DOScale(Vector3.one * 1.2f, 0.35f));
            tweener.Append(myRectTransform.DOScale(Vector3.one, 0.2f));
            tweener.InsertCallback(0.3f, ShowParticles);
            tweener.OnComplete(() =>
            {
                isAnimating = false;
            });
        }

        public ShowType GetShowType()
        {
            return showType;
        }
        
        /// <summary>
        /// Reveals this letter as Hint with the lightning effect. The reveal is instant, so
        /// isAnimating is false again when the method returns.
        /// </summary>
        public void ShowHint()
        {
            if (isAnimating)
                return;
            
            KillTween();
            
            showType = ShowType.Hint;

            IsShown = true;
            PlayHintAnim();
            SetLetter(letterInfo.Letter);
            
            myRectTransform.localScale = Vector3.one;

            isAnimating = false;
        }
        /// <summary>
        /// Marks every cell in cells as shown, which affects only their background and flag. It
        /// then reveals this cell as Answer, not Hint, with the lightning effect; the other cells'
        /// letters and showType stay unchanged.
        /// </summary>
        public void ShowHintLast(List<LetterCell> cells, bool isLast = false)
        {
            if (isAnimating)
                return;
            
            KillTween();

            foreach (var letter in cells)
                letter.IsShown = true;
            
            showType = ShowType.Answer;
            isLastCell = isLast;

            IsShown = true;
            PlayHintAnim();
            SetLetter(letterInfo.Letter);
            
            myRectTransform.localScale = Vector3.one;

            isAnimating = false;
        }

        /// <summary>
        /// Same reveal as ShowHintLast with isLast true. It also stores a sequence that invokes
        /// action after 1 second, so a later KillTween or Recycle on this cell drops that callback.
        /// </summary>
        public void ShowHintChapterLast(List<LetterCell> cells, Action action)
        {
            if (isAnimating)
                return;
            
            KillTween();

            foreach (var letter in cells) 
                letter.IsShown = true;
            
            tweener = DOTween.Sequence();
           
            tweener.AppendInterval(1);
            tweener.AppendCallback(() =>
            {
                action?.Invoke();
            });
            showType = ShowType.Answer;
            isLastCell = true;

            IsShown = true;
            PlayHintAnim();
            SetLetter(letterInfo.Letter);
            
            myRectTransform.localScale = Vector3.one;

            isAnimating = false;
        }

        /// <summary>
        /// Immediately turns on the light mask, plays the "Lightning" animator state and starts the
        /// particles. After 0.24 s it scales the letter through Alphabet and hides the mask again;
        /// the lightning object stays active.
        /// </summary>
        public void PlayHintAnim()
        {
            Sequence sequence = DOTween.Sequence();
            sequence.AppendCallback(() =>
            {
                lightMask.gameObject.SetActive(true);
                lightning.gameObject.SetActive(true);
                lightning.GetComponent<Animator>().Play("Lightning");
                newParticle.Play();
                // MainModule is a struct handle, but assigning through this copy still updates the
                // particle system.
                ParticleSystem.MainModule main = newParticle.main;
                main.startLifetime = new ParticleSystem.MinMaxCurve(1.4f * sizeScale, 2.2f * sizeScale);
            });
            
            sequence.AppendInterval(0.24f);
            sequence.AppendCallback(() =>
            {
                alphabet.LetterScaleAnim();
                lightMask.gameObject.SetActive(false);
            });
        }

        private void ShowParticles()
        {
        }

        /// <summary>
        /// Passing null is how SetShowType(None) blanks the cell.
        /// </summary>
        private void SetLetter(char? letter, bool isHidden = false)
        {
            alphabet.SetLetter(letter, isHidden);
        }

        /// <summary>
        /// Kill without completing, so the sequence's OnComplete and pending callbacks never run.
        /// </summary>
        private void KillTween()
        {
            if (tweener != null)
            {
                tweener.Kill();
                tweener = null;
            }
        }

        /// <summary>
        /// Resets tween and guard state before the cell goes back to a pool. Any action pending
        /// from AnimShowLetter or ShowHintChapterLast is dropped.
        /// </summary>
        public void Recycle()
        {
            KillTween();
            isAnimating = false;
        }
    }
}
