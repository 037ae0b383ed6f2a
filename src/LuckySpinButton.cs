/*
 * Spins the wheel image around its z axis every frame. The speed falls linearly with the remaining
 * time, from 1000 degrees per second down to zero over five seconds. When looping, the countdown
 * restarts; otherwise Stop freezes the wheel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class LuckySpinButton : MonoBehaviour
{
    [SerializeField]
    protected Image wheel;

    private float duration = 5.0f;
    /// <summary>
    /// Once true, nothing in this class sets it back, so a stopped wheel stays still even if
    /// SetLoop(true) is called later.
    /// </summary>
    private bool isStopped = false;
    private bool isLoop = false;

	private void Update()
	{
        if(isStopped)
        {
            return;
        }
        duration -= Time.deltaTime;
        if(duration <= 0 && !isStopped)
        {
            // With looping on, the timer jumps back to five seconds, so the speed snaps from near
            // zero back up to 1000 degrees per second.
            if(isLoop)
            {
                duration = 5.0f;
            }
            else
            {
                Stop();
            }
        }
        // Speed is the remaining seconds times 200. With 2.5 s left the wheel turns 500 degrees
        // per second, about 8.3 degrees in a 60 fps frame.
        SpinUpdate(duration * 200f);
	}

    private void SpinUpdate(float speed)
    {
        if(speed <= 0)
        {
            return;
        }
        float angle = speed * Time.deltaTime;
        Vector3 euler = wheel.transform.rotation.eulerAngles;
        euler.z += angle;
        if(euler.z > 360)
        {
            euler.z -= 360.0f;
        }
        else if(euler.z < 360)
        {
            euler.z += 360.0f;
        }
        wheel.transform.eulerAngles = euler;
    }

    public void Stop()
    {
        isStopped = true;
    }

    public void SetLoop(bool isLoop)
    {
        this.isLoop = isLoop;
    }
}
