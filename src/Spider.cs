/*
 * Moves a tappable UI element in two steps, with the line that hangs from it stretched every
 * frame. The first tap moves it to moveToTrans and hides the line; the second rotates it 90
 * degrees and moves it to moveOverTrans. Later taps do nothing. The NextLevelClick event calls
 * Reset, which returns it to moveFromTrans and state 0.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Spider : MonoBehaviour, IPointerDownHandler
{
    [SerializeField]
    Transform moveToTrans;
    [SerializeField]
    Transform moveFromTrans;
    [SerializeField]
    Transform moveOverTrans;
    [SerializeField]
    Animator ani;

    /// <summary>
    /// Blocks taps while a move tween is running.
    /// </summary>
    bool OnMove;
    /// <summary>
    /// 0 before the first move, 1 after reaching moveToTrans, 2 after reaching moveOverTrans.
    /// </summary>
    int state = 0;

    [SerializeField]
    Image SpiderLine;



    private void Awake()
    {
        // The listener is named by the string "Reset"; OnDestroy removes it with the same
        // arguments.
        Reg.EventDispatcher.AddEventListener(AppEventType.NextLevelClick, "Reset", this);
    }

    private void OnDestroy()
    {
        Reg.EventDispatcher.RemoveEventListener(AppEventType.NextLevelClick, "Reset", this);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (OnMove) return;
        Debug.Log("there");
        switch (state)
        {
            case 0:
                OnMove = true;
                transform.DOMove(moveToTrans.position, 2f).SetEase(Ease.Linear).OnComplete(()=>{
                    ani.SetInteger("Play",0);
                    OnMove = false;
                    SpiderLine.gameObject.SetActive(false);
                    state++;
                });
                // The animator's "Play" is 1 during each 2-second linear move and is set back to 0
                // in OnComplete.
                ani.SetInteger("Play",1);
                break;
            case 1:
                transform.rotation = Quaternion.Euler(Vector3.forward * 90);
                OnMove = true;
                transform.DOMove(moveOverTrans.position, 2f).SetEase(Ease.Linear).OnComplete(()=>{
                    ani.SetInteger("Play",0);
                    OnMove = false;
                    state++;
                });
                ani.SetInteger("Play",1);
                break;
            default:
                break;
        }
        
    }

    void Update()
    {
        // Line height is the vertical anchored gap from moveToTrans down to this object: 300 minus
        // 100 gives 200.
        float dis = moveToTrans.GetComponent<RectTransform>().anchoredPosition.y - GetComponent<RectTransform>().anchoredPosition.y;
        SpiderLine.rectTransform.sizeDelta = new Vector2(SpiderLine.rectTransform.sizeDelta.x,dis);
    }

    void Reset(AppEvent evt){
        // Stops any running move so that its OnComplete cannot advance state after the reset.
        transform.DOKill();
        OnMove = false;
        transform.rotation = Quaternion.identity;
        transform.position = moveFromTrans.position;
        state = 0;
        ani.SetInteger("Play",0);
        SpiderLine.gameObject.SetActive(true);
    }
}
