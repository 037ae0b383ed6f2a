/*
 * Spins the object by a set number of degrees per second. StopAnim and StartAnim toggle a flag
 * that Update checks before rotating.
 */
using UnityEngine;

/// <summary>
/// 简易版旋转动画，纯控制旋转，带上速度和暂停功能。
/// </summary>
public class RotateAnimation : MonoBehaviour
{
    //可在Unity插值器中设置旋转速度，可正可负    
    public float speed = -75;
    private float lastTime = 0;
    private bool isCancled = false;

    void Start()
    {
        lastTime = Time.realtimeSinceStartup;
    }

    void Update()
    {
        if (isCancled)
        {
            return;
        }

        var currTime = Time.realtimeSinceStartup;
        float deltaTime = currTime - lastTime;//每一帧的时间
        // With speed -75 and a 0.02-second frame, the object turns -1.5 degrees; a negative speed
        // reverses the direction.
        transform.Rotate(transform.forward * deltaTime * speed);//计算每一针角度应该转多少
        lastTime = currTime;
    }

    public void StopAnim()
    {
        this.isCancled = true;
    }

    public void StartAnim()
    {
        this.isCancled = false;
        lastTime = Time.realtimeSinceStartup;
    }
}
