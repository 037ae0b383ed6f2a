/*
 * Plays a looping frame animation, such as a loading spinner, by showing its sprites on the Image
 * in turn, one every frameInterval seconds. Play starts it from the first frame; it keeps
 * running while the object is active and stops when the object is disabled, so IsRunning is
 * false again after a hidden panel is shown anew.
 */
using UnityEngine;
using UnityEngine.UI;

public class FrameTimer : MonoBehaviour
{
    [SerializeField]
    private Image image;

    [SerializeField]
    private Sprite[] frames;

    [SerializeField]
    private float frameInterval = 0.1f;

    private int frameIndex;
    private float elapsed;

    public bool IsRunning { get; private set; }

    public void Play()
    {
        IsRunning = true;
        frameIndex = 0;
        elapsed = 0f;
        ShowFrame();
    }

    private void Update()
    {
        if (!IsRunning || frames == null || frames.Length == 0 || frameInterval <= 0f)
        {
            return;
        }
        elapsed += Time.unscaledDeltaTime;
        while (elapsed >= frameInterval)
        {
            elapsed -= frameInterval;
            frameIndex = (frameIndex + 1) % frames.Length;
            ShowFrame();
        }
    }

    private void OnDisable()
    {
        IsRunning = false;
    }

    private void ShowFrame()
    {
        if (image != null && frames != null && frames.Length > 0)
        {
            image.sprite = frames[frameIndex];
        }
    }
}
