/*
 * Checks physics-driven components by building small scenes of boxes, rigidbodies and a character,
 * then stepping frames and reading velocities and audio-source state. It covers a drawer's slide
 * loop, two components that push crates when the character controller touches them, and impact and
 * drag sounds on a falling, sliding crate. Expected values depend on how many frames run between
 * input changes.
 */
using UnityEngine;
using Xunit;

public class PhysicsTests : Level
{
    /// <summary>
    /// A unit box at the default height 0.5 spans y 0 to 1; the collider is added before the
    /// Rigidbody on the same object.
    /// </summary>
    static Rigidbody Crate(float x, float y = 0.5f) => Add<Rigidbody>(Box(Make("Crate", new Vector3(x, y, 0)), Vector3.one).gameObject);

    [Fact]
    public void DrawerLoopFollowsTheDrawersSpeedAndFallsSilentAtRest()
    {
        Add<CharacterController>(Make("Player", new Vector3(0, 1, 0), "Player"));
        var drawer = Make("Drawer", new Vector3(0, 2.5f, 2));
        Box(drawer, Vector3.one);
        Add<DrawerInteractableWASD>(drawer);
        var slide = new AudioClip();
        var source = Add<DrawerSound>(drawer, d => d.slideSound = slide).GetComponent<AudioSource>();
        Run(1);
        Hold(KeyCode.E);
        Input.SetAxis("Vertical", -1);
        // Twenty frames of the default 0.02 s step are 0.4 s of pulling with the vertical axis at
        // -1.
        Run(20);
        Assert.Equal(new[] { slide }, source.played);
        Assert.True(source.volume > 0.5f);
        Assert.Equal(1.2f, source.pitch, 3);
        // A further 100 frames (2 s) with the input unchanged; by then the loop's volume must be
        // back at zero.
        Run(100);
        Assert.Equal(0f, source.volume, 2);
    }

    [Fact]
    public void ShiftAndAControllerHitPushOnlyAFreeBodyAlongTheMove()
    {
        Floor();
        var player = Walker();
        Add<PushObjects>(player);
        var crate = Crate(3);
        var fixedCrate = Crate(-3);
        fixedCrate.isKinematic = true;
        // Without Shift held, the crate must neither gain velocity nor leave x 3.
        Walk(1, 40);
        Assert.Equal(Vector3.zero, crate.linearVelocity);
        Assert.Equal(3f, crate.position.x, 3);
        Hold(KeyCode.LeftShift);
        // With Shift held, walking into the kinematic crate must still leave its velocity at zero.
        Walk(-1, 60);
        Assert.Equal(Vector3.zero, fixedCrate.linearVelocity);
        Walk(1, 60);
        Assert.Equal(new Vector3(2, 0, 0), crate.linearVelocity);
    }

    [Fact]
    public void ControllerHitAddsAnImpulseAlongTheMove()
    {
        Floor();
        var player = Walker();
        Add<PushableObject>(player);
        var crate = Crate(3);
        // Mass 10 is set before contact, so the velocity checked below is the impulse divided by
        // that mass.
        crate.mass = 10;
        Walk(1, 60);
        Assert.Equal(new Vector3(5, 0, 0), crate.linearVelocity);
    }

    [Fact]
    public void ObjectSoundsPlayAnImpactAndADragLoopThatStopsAtRest()
    {
        Floor();
        Add<PushObjects>(Walker());
        var crate = Crate(3, 2.5f);
        crate.linearDamping = 2;
        AudioClip bump = new AudioClip(), drag = new AudioClip();
        var source = Add<InteractiveAudio>(crate.gameObject, a => { a.impactSounds = new[] { bump }; a.dragSound = drag; }).GetComponent<AudioSource>();
        // Fifty frames (1 s) let the crate dropped from y 2.5 land; exactly one impact clip must
        // play at a point.
        Run(50);
        Assert.Equal(new[] { bump }, AudioSource.playedAtPoint);
        Hold(KeyCode.LeftShift);
        Walk(1, 30);
        Assert.Equal(new[] { drag }, source.played);
        Assert.True(source.isPlaying);
        // Linear damping 2 slows the crate over these 4 s until it rests, and the drag loop must
        // stop.
        Run(200);
        Assert.False(source.isPlaying);

        // Two frames a physics step: the loop still rises toward its volume for the speed.
        Time.fixedDeltaTime = 0.02f;
        crate.linearDamping = 0;
        crate.linearVelocity = new Vector3(1, 0, 0);
        Run(50, 0.01f);
        Assert.Equal(0.5f, source.volume, 1);
    }
}
