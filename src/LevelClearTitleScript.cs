/*
 * When the title animation reaches its callback, switches control to the diary's "Day" animation
 * and starts the light effect.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LevelClearTitleScript : MonoBehaviour
{
    [SerializeField]
    private Animator diaryAni;
    [SerializeField]
    private Image light;

    public void AniCallBack()
    {
        GetComponent<Animator>().enabled = false;

        diaryAni.enabled = true;
        diaryAni.Play("Day");
        
        light.DOFade(1, 0.5f).SetDelay(0.4f);
        // Incremental looping adds −6° every 0.1 s without end, so the light keeps turning at 60°
        // per second once the 0.4 s delay passes.
        light.transform.DORotate(Vector3.forward * -6, 0.1f).SetEase(Ease.Linear).SetLoops(-1,LoopType.Incremental).SetDelay(0.4f);
    }
}
