/*
 * Shows the letters the player is forming, both through one preview item and through a row of
 * single-letter Text slots, and plays a feedback animation chosen by a result type. All animations
 * share one DOTween sequence field, and every entry point kills the running sequence before
 * starting another, so only one effect plays at a time. Each feedback path ends in
 * FadeOutComplete, which hides the object and clears the letters. A static instance is set on
 * Awake and cleared on destroy so other code can reach the live preview.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CrossChallenge
{
    public class WordPreview : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so it is null whenever no preview is alive.
        /// </summary>
        public static WordPreview instance;
        [SerializeField] public CanvasGroup canvasGroup;
        [SerializeField] public WordPreviewItem previewItem;
        /// <summary>
        /// Indexed by the integer value of PreviewResultType, so the sprite order must follow the
        /// enum: Normal at 0 through Bonus at 4.
        /// </summary>
        [SerializeField] public Sprite[] backgroundSprites;
        /// <summary>
        /// One Text slot per letter; letters beyond the number of slots are not shown here.
        /// </summary>
        [SerializeField] public Text[] layoutGroupChildren;

        /// <summary>
        /// The numeric values are used directly as indices into backgroundSprites.
        /// </summary>
        public enum PreviewResultType
        {
            Normal = 0,
            Repeat = 1,
            Wrong = 2,
            Yes = 3,
            Bonus = 4,
        }

        private string letters = string.Empty;

        /// <summary>
        /// The single running animation; KillTween clears it so effects never overlap.
        /// </summary>
        private Sequence sequence;

        private void Awake()
        {
            instance = this;
            // Starts in the Normal state, which runs FadeOut: the preview fades after 0.3 s and
            // then hides and clears itself.
            SetResult(PreviewResultType.Normal);
        }

        private void OnDestroy()
        {
            instance = null;
        }

        /// <summary>
        /// A null text becomes an empty string, so SetLetters and the slot loop never receive null.
        /// </summary>
        public void SetText(string text = null)
        {
            if (text == null)
            {
                text = string.Empty;
            }
            SetLetters(text);
        }

        public string GetText()
        {
            return letters;
        }

        public void SetLetters(string letters, string unknowChar = null, bool isHideChar = false)
        {
            this.letters = letters;
            previewItem.SetLetters(letters, unknowChar, isHideChar);
            SetLayoutGroupLetters(letters);
        }

        /// <summary>
        /// For "CAT" with five slots, slots 0 to 2 show C, A and T and are activated, and slots 3
        /// and 4 are hidden. An empty string hides every slot and also blanks its text.
        /// </summary>
        private void SetLayoutGroupLetters(string letters)
        {
            char[] characterLetters = letters.ToCharArray();
            for (int i = 0; i < layoutGroupChildren.Length; ++i)
            {
                Text child = layoutGroupChildren[i];
                if (characterLetters.Length == 0)
                {
                    child.gameObject.SetActive(false);
                    child.text = string.Empty;
                    continue;
                }
                else if (i < characterLetters.Length)
                {
                    child.text = characterLetters[i].ToString();
                    child.gameObject.SetActive(true);
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
            }
        }

        public void FadeIn()
        {
            // Stopping any running fade first keeps its completion from hiding the preview right
            // after it is shown.
            KillTween();

            canvasGroup.alpha = 1.0f;
            UpdateBackground(PreviewResultType.Normal);
            SetActive(true);
        }

        public void FadeOut()
        {
            KillTween();

            canvasGroup.alpha = 1.0f;

            sequence = DOTween.Sequence();
            // Waits 0.3 s, fades alpha to zero over 0.2 s, then hides and clears the letters.
            sequence.Append(DOTween.To(() => { return canvasGroup.alpha; }, x => { canvasGroup.alpha = x; }, 0.0f, 0.2f).SetDelay(0.3f).OnComplete(FadeOutComplete));
        }

        public void Hide()
        {
            // Hides and clears at once, without an animation.
            FadeOutComplete();
        }

        private void FadeOutComplete()
        {
            SetActive(false);
            SetLetters(string.Empty);
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void SetResult(PreviewResultType type, Action action = null)
        {
            // The background is switched before the animation starts, even for Bonus, which hides
            // the preview immediately and leaves the letters in place.
            UpdateBackground(type);
            switch (type)
            {
                case PreviewResultType.Bonus:
                    SetActive(false);
                    break;
                case PreviewResultType.Yes:
                    HandleCorrect(action);
                    break;
                case PreviewResultType.Wrong:
                    HandleWrong();
                    break;
                case PreviewResultType.Repeat:
                    HandleRepeat(action);
                    break;
                default:
                    FadeOut();
                    break;
            }
        }

        private void HandleCorrect(Action action)
        {
            KillTween();
            // Alpha is reset because the killed sequence may have stopped partway through a fade.
            canvasGroup.alpha = 1.0f;

            sequence = DOTween.Sequence();
            // A 0.2 s scale-up and a 0.2 s scale-down make a pulse, followed by a 0.2 s fade.
            sequence.Append(transform.DOScale(1.1f, 0.2f));
            sequence.Append(transform.DOScale(1.0f, 0.2f));
            sequence.Append(DOTween.To(() => { return canvasGroup.alpha; }, x => { canvasGroup.alpha = x; }, 0.0f, 0.2f));
            // At 0.4 s the pulse has finished and the fade is starting, so the callback runs once
            // the word has visibly been accepted.
            sequence.InsertCallback(0.4f, () =>
            {
                if (action != null)
                {
                    action();
                }
            });
            sequence.OnComplete(() =>
            {
                FadeOutComplete();
            });
        }

        private void HandleWrong()
        {
            KillTween();
            canvasGroup.alpha = 1.0f;

            sequence = DOTween.Sequence();
            // Six moves of 0.04 s each make a 0.24 s shake of 8 units, ending back at x = 0 before
            // the fade.
            float duration = 0.04f;
            int distance = 8;
            sequence.Append(transform.DOLocalMoveX(distance, duration, false));
            sequence.Append(transform.DOLocalMoveX(-distance, duration, false));
            sequence.Append(transform.DOLocalMoveX(distance, duration, false));
            sequence.Append(transform.DOLocalMoveX(-distance, duration, false));
            sequence.Append(transform.DOLocalMoveX(distance, duration, false));
            sequence.Append(transform.DOLocalMoveX(0, duration, false));

            sequence.Append(DOTween.To(() => { return canvasGroup.alpha; }, x => { canvasGroup.alpha = x; }, 0.0f, 0.2f));
            sequence.OnComplete(() =>
            {
                FadeOutComplete();
            });
        }

        private void HandleRepeat(Action action = null)
        {
            KillTween();
            canvasGroup.alpha = 1.0f;

            sequence = DOTween.Sequence();
            sequence.Append(transform.DOScale(1.1f, 0.2f));
            sequence.Append(transform.DOScale(1.0f, 0.2f));
            sequence.Append(DOTween.To(() => { return canvasGroup.alpha; }, x => { canvasGroup.alpha = x; }, 0.0f, 0.2f));
            // This uses the same pulse as a correct word, but the callback fires at 0.2 s, at the
            // peak of the scale-up.
            sequence.InsertCallback(0.2f, () =>
            {
                if (action != null)
                {
                    action();
                }
            });
            sequence.OnComplete(() =>
            {
                FadeOutComplete();
            });
        }

        private void UpdateBackground(PreviewResultType type)
        {
            // If the array is missing or too short for this type, the current background stays
            // unchanged.
            if (backgroundSprites != null && (int)type < backgroundSprites.Length)
            {
                previewItem.UpdateBackground(backgroundSprites[(int)type]);
            }
        }

        private void KillTween()
        {
            if (sequence != null)
            {
                // Passing false means the killed sequence's OnComplete does not run, so an
                // interrupted effect never calls FadeOutComplete.
                sequence.Kill(false);
                sequence = null;
            }
        }
    }
}
