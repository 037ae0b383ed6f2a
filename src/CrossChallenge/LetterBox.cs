/*
 * Shows one letter tile: it stores a char and an index, hands the char to an Alphabet renderer,
 * possibly as a hidden glyph, and can later reveal that glyph either at once or after 0.6 seconds.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CrossChallenge {
    public class LetterBox : MonoBehaviour {
        [SerializeField] public RectTransform myRectTransform;
        [SerializeField] public Image bgImage;
        [SerializeField] public Alphabet alphabet;
        public char Letter => letter;
        public int Index { get; private set; }
        private float scaleSize = 0.8f;

        /// <summary>
        /// Stays '\0' until SetLetter is called.
        /// </summary>
        private char letter = '\0';
        protected LetterEffectType effectType;

        private string hiddenChar;

        private void Awake() {
            myRectTransform = GetComponent<RectTransform>();
            ShowEffect(LetterEffectType.None);
            ClearDisappearAnimation();
        }

        public void SetActive(bool isActive) {
            gameObject.SetActive(isActive);
        }

        /// <summary>
        /// The hidden form is drawn only when isHideChar is set and the letter's string equals
        /// hiddenChar; the call also activates the object and applies the given effect.
        /// </summary>
        public void SetLetter(char value, LetterEffectType effectType = LetterEffectType.None, string hiddenChar = null,
            bool isHideChar = false) {
            letter = value;
            this.hiddenChar = hiddenChar;
            if (isHideChar && letter.ToString() == this.hiddenChar) {
                alphabet.SetLetter(letter, true);
            } else {
                alphabet.SetLetter(letter);
            }
            SetActive(true);
            ClearDisappearAnimation();
            ShowEffect(effectType);
        }

        public void SetIndex(int index) {
            Index = index;
        }

        public void ShowEffect(LetterEffectType effectType) {
            this.effectType = effectType;
        }

        public void Explode() {
            ShowEffect(LetterEffectType.None);
        }

        /// <summary>
        /// 爆炸并且显示隐藏字母
        /// </summary>
        /// <param name="showAnimation">If set to <c>true</c> show animation.</param>
        public void ExplodeShowHiddenChar(bool showAnimation) {
            ShowEffect(LetterEffectType.None);
            // Invoke looks the method up by name after 0.6 s, so renaming ShowHiddenChar silently
            // stops the delayed reveal.
            if (showAnimation)
                Invoke("ShowHiddenChar", 0.6f);
            else
                ShowHiddenChar();
        }

        //显示出隐藏字母
        private void ShowHiddenChar() {
            // Draws the stored letter again without the hidden flag.
            alphabet.SetLetter(letter);
        }

        public void Recycle() {
            ClearDisappearAnimation();
        }

        private void ClearDisappearAnimation() {
        }

        public void SetSelectedBgStatus(bool status) {
        }
    }
}
