/*
 * Internal to its assembly; states run Ready, Stopping, Claim, Closed, valued 0 to 3.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

internal enum LuckySpinState
{
    //静止，点击转按钮
    Ready,
    //指针转动状态，点击停止。
    Stopping,
    //进度条结束，领取按钮
    Claim,
    Closed,
}
