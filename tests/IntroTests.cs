/*
 * Intro camera tests cover three steps. First, the scene entry fade, which ends by stopping the
 * animator and enabling CageCamera. Second, CageCamera's blend from its animated rig onto the cage
 * and its hand-over to CameraMovement. Third, AutoCamManager waiting out the intro, stripping the
 * rig components, gliding to the cage and handing over.
 */
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Playables;
using Xunit;

public class IntroTests : World
{
    [Fact]
    public void EntryFadesInThenStopsTheAnimatorAndStartsTheCageCamera()
    {
        var cage = Make("Cage", new Vector3(0, 0, 10));
        var cam = Make("Camera", Vector3.zero);
        var animator = Add<Animator>(cam);
        var follow = Add<CageCamera>(cam, c => c.cage = cage.transform);
        var panel = Add<CanvasGroup>(Make("Fade", Vector3.zero));
        // With fadeDuration 2, alpha is 0.5 halfway through, raycasts are still blocked and the
        // cage camera waits. At the end alpha is 0, raycasts pass, the animator is off, and the
        // cage camera is on and has lifted the camera above y 0.1.
        Add<SceneEntry>(Make("Entry", Vector3.zero), e => { e.fadePanel = panel; e.fadeDuration = 2; e.cameraAnimator = animator; e.cageCameraScript = follow; });

        Run(50);
        Assert.Equal(0.5f, panel.alpha, 2);
        Assert.True(panel.blocksRaycasts);
        Assert.False(follow.enabled);

        Run(80);
        Assert.Equal(0f, panel.alpha);
        Assert.False(panel.blocksRaycasts);
        Assert.False(animator.enabled);
        Assert.True(follow.enabled);
        Assert.True(cam.transform.position.y > 0.1f);
    }

    [Fact]
    public void CageCameraBlendsOntoTheCageFollowsItAndHandsOver()
    {
        var rig = Make("Rig", Vector3.zero);
        var cam = Make("Camera", new Vector3(0, 10, 0));
        cam.transform.SetParent(rig.transform);
        Add<Animator>(cam);
        var game = Add<CameraMovement>(cam, m => m.enabled = false);
        var follow = Add<CageCamera>(cam, c => c.gameplayCameraScript = game);
        Run(1);

        // StartFollowing without a cage is expected to log an error and leave parent, Animator and
        // position unchanged.
        follow.StartFollowing();
        Run(5);
        Assert.Contains(Debug.messages, m => m.StartsWith("Error: "));
        Assert.Same(rig.transform, cam.transform.parent);
        Assert.NotNull(cam.GetComponent<Animator>());
        Assert.Equal(new Vector3(0, 10, 0), cam.transform.position);

        var cage = Make("Cage", new Vector3(0, 0, 10));
        follow.cage = cage.transform;
        // With a cage set, the camera is unparented and its Animator removed. It blends from y 10
        // down through 6 midway and settles at (0, 2, 0), 2 above and 10 behind the cage, looking
        // at it and then tracking its x.
        follow.StartFollowing();
        Run(50);
        Assert.Null(cam.transform.parent);
        Assert.Null(cam.GetComponent<Animator>());
        Assert.Equal(6f, cam.transform.position.y, 1);

        Run(60);
        Assert.Equal(new Vector3(0, 2, 0), cam.transform.position);
        Assert.True(Vector3.Angle(cam.transform.forward, cage.transform.position - cam.transform.position) < 1);
        cage.transform.position = new Vector3(5, 0, 10);
        Run(200);
        Assert.Equal(5f, cam.transform.position.x, 2);

        // ActivateGameplayCam swaps the scripts at once, with no Run needed.
        follow.ActivateGameplayCam();
        Assert.False(follow.enabled);
        Assert.True(game.enabled);
    }

    [Fact]
    public void AutoCameraLetsGoAfterTheIntroGlidesToTheCageAndHandsOver()
    {
        var pivot = Make("Pivot", new Vector3(0, 20, 0));
        var cam = Make("Camera", new Vector3(0, 20, -5));
        cam.transform.SetParent(pivot.transform);
        Add<Animator>(cam);
        Add<PlayableDirector>(cam);
        Add<ParentConstraint>(cam);
        Add<PositionConstraint>(cam);
        var game = Add<CameraMovement>(cam);
        var cage = Make("Cage", Vector3.zero);
        // With introDuration 1, after 46 steps the camera is still under the pivot with gameplay
        // off. Ten steps later it is released, and its Animator, PlayableDirector and both
        // constraints are removed.
        var auto = Add<AutoCamManager>(cam, a => { a.cageObject = cage.transform; a.gameplayScript = game; a.introDuration = 1; });

        Run(46);
        Assert.False(game.enabled);
        Assert.Same(pivot.transform, cam.transform.parent);

        Run(10);
        Assert.Null(cam.transform.parent);
        Assert.Null(cam.GetComponent<Animator>());
        Assert.Null(cam.GetComponent<PlayableDirector>());
        Assert.Null(cam.GetComponent<ParentConstraint>());
        Assert.Null(cam.GetComponent<PositionConstraint>());
        // The glide ends at (0, 1, -6), 1 above and 6 behind the cage at the origin.
        Run(300);
        Assert.Equal(new Vector3(0, 1, -6), cam.transform.position);

        auto.ActivateGameplay();
        Assert.False(auto.enabled);
        Assert.True(game.enabled);
    }
}
