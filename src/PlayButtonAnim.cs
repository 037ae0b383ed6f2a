/*
 * Plays a repeating attention effect on a play button. After waiting intervalTime, one DOTween
 * sequence does three things at once: the button bounces and settles, a star pops and spins, and a
 * shadow sweeps across while flashing. A further intervalTime pause follows, then the whole
 * sequence restarts forever.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PlayButtonAnim : MonoBehaviour
{ 
    [SerializeField] private GameObject playButton; 
    [SerializeField] private GameObject flashShadow; 
    [SerializeField] private GameObject flashStar;
    [SerializeField] private float intervalTime = 3.0f;
    
    private Image flashShadowImage;
    private float startFlashShadowX;
    
    // Start is called before the first frame update
    void Start()
    {
        // The shadow's starting x is cached before the animation, because the sweep targets its
        // negation.
        flashShadowImage = flashShadow.GetComponent<Image>();
        startFlashShadowX = flashShadow.transform.localPosition.x;
        StartCoroutine(PlayButtenAnim());
    }

    IEnumerator PlayButtenAnim()
    {
        // The first play waits intervalTime; later repeats are timed by the interval appended to
        // the sequence.
        yield return new WaitForSeconds(intervalTime);
        var playButtonScaleSequence = DOTween.Sequence();
        if (null != playButton)
        {
            var sequence = DOTween.Sequence();
            // Damped bounce: each overshoot and each duration shrinks by about a third until the
            // scale settles at 1, about 0.88s in total.
            sequence.Append(playButton.transform.DOScale(Vector3.one * 1.1f, 0.3f).SetEase(Ease.OutBack));
            sequence.Append(playButton.transform.DOScale(Vector3.one * 0.97f, 0.2f));
            sequence.Append(playButton.transform.DOScale(Vector3.one * 1.02f, 0.135f));
            sequence.Append(playButton.transform.DOScale(Vector3.one * 0.987f, 0.09f));
            sequence.Append(playButton.transform.DOScale(Vector3.one * 1.009f, 0.06f));
            sequence.Append(playButton.transform.DOScale(Vector3.one * 0.994f, 0.04f));
            sequence.Append(playButton.transform.DOScale(Vector3.one * 1.004f, 0.027f));
            sequence.Append(playButton.transform.DOScale(Vector3.one * 0.998f, 0.018f));
            sequence.Append(playButton.transform.DOScale(Vector3.one * 1f, 0.012f));
            playButtonScaleSequence.Append(sequence);
        }

        if (null != flashStar)
        {
            var star1 = DOTween.Sequence();
            // The star grows in after 0.1s while turning to 55°, then shrinks to zero in x and y
            // while turning on to 80°.
            star1.Append(flashStar.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f).SetEase(Ease.OutSine).SetDelay(0.1f));
            star1.Join(flashStar.transform.DORotate(new Vector3(0, 0, 55), 0.2f));
            var star2 = DOTween.Sequence();
            star2.Append(flashStar.transform.DOScale(new Vector3(0f, 0f, 1), 0.2f).SetEase(Ease.InSine));
            star2.Join(flashStar.transform.DORotate(new Vector3(0, 0, 80), 0.2f));
            var seq = DOTween.Sequence();
            seq.Append(star1);
            seq.Append(star2);
            playButtonScaleSequence.Join(seq);
        }

        var flashShadowAlphaSequence = DOTween.Sequence();
        // The zero-length fade makes the shadow start transparent on every loop.
        flashShadowAlphaSequence.Append(flashShadowImage.DOFade(0f, 0));
        flashShadowAlphaSequence.Append(flashShadowImage.DOFade(1, 0.25f).SetEase(Ease.InExpo));
        flashShadowAlphaSequence.Append(flashShadowImage.DOFade(0, 0.25f).SetEase(Ease.OutExpo));
        var flashShadowSequence = DOTween.Sequence();
        // The shadow moves to the mirror of its start x about the parent's origin; each loop
        // restarts from the original position.
        flashShadowSequence.Append(flashShadow.transform.DOLocalMoveX(-startFlashShadowX, 0.5f));
        flashShadowSequence.Join(flashShadowAlphaSequence);
        playButtonScaleSequence.Join(flashShadowSequence.SetDelay(0.2f));
        playButtonScaleSequence.AppendInterval(intervalTime);
        playButtonScaleSequence.SetLoops(-1);
    }
}
