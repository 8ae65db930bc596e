/*
 * Visual feedback tests cover damage on the twig player, with its overlay flash, twig drop and
 * death message, plus the billboard copying the main camera's rotation, the soul pulser's scale,
 * light and alpha, and the flipbook texture animator. The pulser and flipbook tests pass an
 * explicit step length to Run, so the expected values follow directly from elapsed time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EffectTests : World
{
    [Fact]
    public void DamageFlashesDropsOneTwigAndDiesAtZeroButNotWithATorch()
    {
        var player = Make("Player", Vector3.zero);
        var twigs = new List<GameObject> { Make("Arm", Vector3.up), Make("Leg", Vector3.up) };
        twigs.ForEach(t => t.transform.SetParent(player.transform));
        var overlay = Add<Image>(Make("Overlay", Vector3.zero), i => i.color = new Color(1, 0, 0, 0));
        var flash = Add<DamageFeedback>(overlay.gameObject, f => f.damageOverlay = overlay);
        var body = Add<TwigPlayer>(player, p => { p.twigs.AddRange(twigs); p.uiFeedback = flash; });
        Run(1);

        // While a torch is held, 100 damage leaves the overlay fully transparent.
        body.isHoldingTorch = true;
        body.TakeDamage(100);
        Assert.Equal(0f, overlay.color.a);

        body.isHoldingTorch = false;
        // 60 damage sets overlay alpha to 0.6 and detaches exactly one twig, which gets a
        // Rigidbody and BoxCollider, and it does not yet log the death message. One step later the
        // alpha has started to fall.
        body.TakeDamage(60);
        Assert.Equal(0.6f, overlay.color.a);
        var dropped = Assert.Single(twigs, t => t.transform.parent == null);
        Assert.NotNull(dropped.GetComponent<Rigidbody>());
        Assert.NotNull(dropped.GetComponent<BoxCollider>());
        Assert.DoesNotContain("Hráč se rozpadl na prach.", Debug.messages);
        Run(1);
        Assert.InRange(overlay.color.a, 0.5f, 0.59f);

        // A further 40 is expected to log the death message, and after 500 steps the dropped twig
        // has been destroyed.
        body.TakeDamage(40);
        Assert.Contains("Hráč se rozpadl na prach.", Debug.messages);
        Run(500);
        Assert.False(dropped);
    }

    [Fact]
    public void BillboardTakesTheMainCamerasRotation()
    {
        var cam = Make("Camera", Vector3.zero, "MainCamera");
        Add<Camera>(cam);
        var sign = Add<Billboard>(Make("Sign", Vector3.one));
        Run(1);
        cam.transform.rotation = Quaternion.Euler(10, 30, 0);
        Run(1);
        // After the camera turns, the sign's rotation equals the camera's exactly.
        Assert.Equal(cam.transform.rotation, sign.transform.rotation);
    }

    [Fact]
    public void SoulPulsesScaleLightAndAlphaBetweenTheirLimits()
    {
        var soul = Make("Soul", Vector3.zero);
        soul.transform.localScale = Vector3.one * 2;
        var material = Add<Renderer>(soul).material;
        material.color = Color.red;
        var light = Add<Light>(Make("Glow", Vector3.zero));
        light.transform.SetParent(soul.transform);
        // With pulseSpeed π, a 0.5 step and then a 1 second step reach 0.5 and 1.5 seconds. There
        // the expected values are first the upper limits (scale 2.4 from base 2, light 3, alpha
        // 0.8) and then the lower ones (1.6, 1, 0.3).
        Add<SoulPulser>(soul, s => s.pulseSpeed = System.MathF.PI);

        Run(1, 0.5f);
        Assert.Equal(2.4f, soul.transform.localScale.x, 4);
        Assert.Equal(3f, light.intensity, 4);
        Assert.Equal(0.8f, material.color.a, 4);

        Run(1, 1f);
        Assert.Equal(1.6f, soul.transform.localScale.y, 4);
        Assert.Equal(1f, light.intensity, 4);
        Assert.Equal(0.3f, material.color.a, 4);
    }

    [Fact]
    public void FlipbookStepsThroughFramesAtFrameRateAndWraps()
    {
        var frames = new Texture[] { new Texture(), new Texture(), new Texture() };
        var strip = Make("Strip", Vector3.zero);
        var material = Add<Renderer>(strip).material;
        // At 4 frames per second each frame lasts 0.25. After 0.125 no texture is set yet, at 0.25
        // frame 1 shows, and two more 0.25 steps pass frame 2 and wrap to frame 0.
        Add<TextureAnimator>(strip, t => { t.frames = frames; t.frameRate = 4; });
        Run(1, 0.125f);
        Assert.Null(material.mainTexture);
        Run(1, 0.125f);
        Assert.Same(frames[1], material.mainTexture);
        Run(2, 0.25f);
        Assert.Same(frames[0], material.mainTexture);
    }
}
