/*
 * Plays the effects for collecting an extra word and for a reward becoming ready.
 * PlayCollectWordAnim runs a one-shot timeline that flies a fire particle to the coin icon, bursts
 * it and pulses the coin. It then resets state and, when enough unrewarded extra words exist,
 * starts the looping reward pulse. Reset kills both sequences and hides the effect objects, while
 * StopCollectRewardAnim ends only the reward loop.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ExtraButtonAnim : MonoBehaviour
{
    [SerializeField] private ParticleSystem dotParticleSystem;
    [SerializeField] private ParticleSystem moveFireParticleSystem;
    [SerializeField] private ParticleSystem ExploseParticleSystem;
    [SerializeField] private RotateAnimation rotateLight;
    [SerializeField] private Image extraCoin;
    [SerializeField] private GameObject lightDot;
    [SerializeField] private Text extraWord;
    [SerializeField] private RectTransform startPoint;
    
    private Sequence findOneSeq;
    private Sequence rewardSeq;
    private Sequence moveSeq;

    public void PlayCollectWordAnim(string word, System.Action onComplete = null)
    {
        extraWord.text = word;
        dotParticleSystem.gameObject.SetActive(true);
        rotateLight.gameObject.SetActive(true);
        rotateLight.StartAnim();
        var moveType = ParticleMoveType.Circle;
        // Builds the path from startPoint to the coin icon, shaped by the circle move type.
        var path = GetMovePath.GetCoinsMovePath(startPoint.position, extraCoin.transform.position, moveType).ToArray();
        float duration = 1f;
        moveFireParticleSystem.transform.position = startPoint.position;
        moveFireParticleSystem.gameObject.SetActive(true);

        findOneSeq = DOTween.Sequence();
        findOneSeq.Append(extraCoin.rectTransform.DOScale(1.2f, 0.2f));
        findOneSeq.Append(extraCoin.rectTransform.DOScale(1, 0.2f));
        // Inserted at time 0, so the 1 s flight runs alongside the first coin pulse (up to 1.2,
        // then back to 1, over 0.4 s).
        findOneSeq.Insert(0,
            moveFireParticleSystem.transform.DOPath(path, duration, PathType.Linear, PathMode.Full3D, 10)
                .SetEase(Ease.OutExpo));
        // Timeline: the flight ends at 1 s; at 1.3 s the burst fires and the light effects are
        // hidden; the coin then scales up from 1.3 to 1.5 s and back down from 1.5 to 1.7 s.
        findOneSeq.InsertCallback(duration + 0.3f + 0, () =>
        {
            ExploseParticleSystem.Play();
            lightDot.gameObject.SetActive(false);
            dotParticleSystem.gameObject.SetActive(false);
            rotateLight.gameObject.SetActive(false);
            rotateLight.StopAnim();
        });
        findOneSeq.Insert(duration + 0.3f + 0, extraCoin.rectTransform.DOScale(1.2f, 0.2f));
        findOneSeq.Insert(duration + 0.3f + 0.2f, extraCoin.rectTransform.DOScale(1, 0.2f));
        // The interval is appended after the last tween, so the sequence completes at about 2.2 s.
        findOneSeq.AppendInterval(0.5f);
        findOneSeq.OnComplete(() =>
        {
            // Reset runs first so that it cannot kill the reward loop started next, and the
            // caller's onComplete runs last.
            Reset();
            if (CheckProgress())
            {
                PlayCollectRewardAnim();
            }
            if (onComplete != null)
            {
                onComplete.Invoke();
            }
        });
    }

    public void PlayCollectRewardAnim()
    {
        rotateLight.gameObject.SetActive(true);
        rotateLight.StartAnim();
        dotParticleSystem.gameObject.SetActive(true);
        rewardSeq = DOTween.Sequence();
        rewardSeq.Append(extraCoin.rectTransform.DOScale(1.1f, 0.4f));
        rewardSeq.Append(extraCoin.rectTransform.DOScale(1, 0.4f));
        // -1 loops the 0.8 s pulse until StopCollectRewardAnim or Reset kills it.
        rewardSeq.SetLoops(-1);
    }

    public void StopCollectRewardAnim()
    {
        rotateLight.gameObject.SetActive(false);
        rotateLight.StopAnim();
        dotParticleSystem.gameObject.SetActive(false);
        rewardSeq.Kill();
        rewardSeq = null;
    }

    public bool CheckProgress()
    {
        var curCount = ExtraWordsManager.GetAllUnRewardedExtraWordsCount();
        var targetCount = ExtraWordsManager.GetCanRewardCount();

        // The reward is ready once the unrewarded count reaches the target; equal counts qualify.
        return curCount >= targetCount;
    }

    public void Reset()
    {
        if (findOneSeq != null)
        {
            findOneSeq.Kill();
            findOneSeq = null;
        }
        if (rewardSeq != null)
        {
            rewardSeq.Kill();
            rewardSeq = null;
        }
        // Restores the coin's scale in case a pulse was cut off partway.
        extraCoin.rectTransform.localScale = Vector3.one;
        moveFireParticleSystem.gameObject.SetActive(false);
        rotateLight.gameObject.SetActive(false);
        rotateLight.StopAnim();
        dotParticleSystem.gameObject.SetActive(false);
    }
    
}
