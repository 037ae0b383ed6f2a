/*
 * Points a hand at the bomb tool after 10 seconds without a press, on levels above 20 or on levels
 * where UserStrategy.IsDnyamicAnswer is true. IsActive and IsPaused gate it from outside. While it
 * is inactive or paused, any hand on screen is hidden and the count restarts. A press hides the
 * hand and restarts the count, and once the hand is shown the state stays UseBomb, so it plays
 * once per idle spell.
 */
using DG.Tweening;

using UnityEngine;

public class WordOperationGuide : MonoBehaviour
{
    [SerializeField] HandAnim handAnim;
    [SerializeField] Transform bombObj;

    Sequence tweener;

    public bool IsActive { get; set; }
    public bool IsPaused { get; set; }
    float accumulatedTime;
    State currentState;

    void Awake()
    {
        handAnim.SetActive(false);
    }

    void OnDestroy()
    {
        tweener.Kill();
        tweener = null;
    }

    public void Dispose()
    {
        IsActive = false;
        IsPaused = false;
    }

    void Update()
    {
        if (GameData.CurrentLevel <= 20 && !UserStrategy.IsDnyamicAnswer(GameData.CurrentLevel))
        {
            return;
        }

        if (!IsActive || IsPaused)
        {
            // The count restarts on every inactive frame; the hand is hidden once, on leaving an
            // active state.
            accumulatedTime = 0;
            if (currentState != State.None)
            {
                currentState = State.None;
                handAnim.SetActive(false);
            }
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            accumulatedTime = 0;
            currentState = State.None;
            handAnim.SetActive(false);
        }
        if (Input.GetMouseButtonUp(0))
        {
            // Releasing also restarts the count, so the 10 seconds run from the last release.
            accumulatedTime = 0;
        }
        // 计时10s
        if (accumulatedTime < 10f)
        {
            accumulatedTime += Time.deltaTime;
            return;
        }
        if (currentState == State.None)
        {
            CheckStatus();
        }
    }

    void CheckStatus()
    {
        // 已经处于用炸弹后不在改变状态
        if (currentState != State.UseBomb)
        {
            currentState = State.UseBomb;
            handAnim.PlayHandClickAnim(bombObj.position);
        }
    }

    enum State
    {
        None,
        UseHint,
        UseFreeHint,
        UseBomb,
        UseShuffle
    }
}
