/*
 * Scene controller of the first-launch story (build name StoryBg): plays the opening once, then goes
 * on to Home, where the prelude guide picks the new player up.
 */
using UnityEngine;
using UnityEngine.Video;

public class StoryBgController : SceneBaseController
{
    [SerializeField]
    private VideoPlayer opening;

    public override void Initialize(SceneContext context)
    {
        base.Initialize(context);
        opening.loopPointReached += OnOpeningFinished;
        opening.Play();
    }

    private void OnOpeningFinished(VideoPlayer source)
    {
        opening.loopPointReached -= OnOpeningFinished;
        SceneNavigator.GoHome(true, TransitionType.Flash);
    }

    protected override void GoBack()
    {
    }
}
