/*
 * Runs the looping visual-effect components frame by frame and samples their transforms, colors
 * and sprites to check ranges, order and cleanup. The assembly-wide attribute turns off parallel
 * test runs, since each constructor calls static resets on GameSession and Engine.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Job 38: the visual-effect components, run over frames as the scenes hold them.
public class VisualEffectTests
{
    public VisualEffectTests() { GameSession.new_game(); Engine.Reset(); }

    [Fact]
    public void Oscillation_and_sin_curve_keep_their_objects_moving()
    {
        var pulse = new GameObject("pulse").AddComponent<Oscillation>();
        pulse.oscillationValue = 0.5f;
        pulse.osciallationSpeed = 180f;
        var wave = new GameObject("wave").AddComponent<SinCurveTransform>();
        wave.amplitude = 2f; wave.maximumDegree = 360f; wave.speed = 90f; wave.axisRef = Vector3.up;
        // Minimums start at 9 and maximums at -9, so the first sample replaces all four.
        float minScale = 9, maxScale = -9, minY = 9, maxY = -9;
        for (int i = 0; i < 150; i++)
        {
            Engine.RunFrame();
            minScale = System.Math.Min(minScale, pulse.transform.localScale.x); maxScale = System.Math.Max(maxScale, pulse.transform.localScale.x);
            minY = System.Math.Min(minY, wave.transform.position.y); maxY = System.Math.Max(maxY, wave.transform.position.y);
        }
        // The scale spans 1 ± oscillationValue (0.5 to 1.5), and the height spans ± amplitude (-2
        // to 2).
        Assert.InRange(minScale, 0.5f, 0.52f);
        Assert.InRange(maxScale, 1.48f, 1.5f);
        Assert.InRange(minY, -2f, -1.98f);
        Assert.InRange(maxY, 1.98f, 2f);
    }

    [Fact]
    public void Movers_loop_follow_and_reach_their_targets()
    {
        var start = new GameObject("start").transform;
        var end = new GameObject("end").transform;
        end.position = new Vector3(3, 0, 0);
        var cloud = new GameObject("cloud").transform;
        var looper = new GameObject("looper").AddComponent<MovementLooper>();
        looper.startPos = start; looper.endPos = end; looper.targetMoveObj = cloud; looper.duration = 1f;
        // With duration 1, the cloud is about halfway to x 3 at 0.5 s. At 1.1 s it is back near x
        // 0, so the loop restarts from the start instead of reversing.
        Engine.RunSeconds(0.5f);
        Assert.InRange(cloud.position.x, 1.3f, 1.7f);
        Engine.RunSeconds(0.6f);
        Assert.InRange(cloud.position.x, 0f, 0.5f);

        var source = new GameObject("source").transform;
        var copier = new GameObject("copy").AddComponent<TransformCopier>();
        copier.objToCopy = source; copier.copyLocation = copier.copyRotation = true;
        source.position = new Vector3(1, 2, 3);
        source.rotation = Quaternion.Euler(0, 90, 0);
        // One frame is enough for both position and rotation to match exactly.
        Engine.RunFrame();
        Assert.Equal(source.position, copier.transform.position);
        Assert.Equal(source.rotation, copier.transform.rotation);

        var goal = new GameObject("goal");
        goal.transform.position = new Vector3(0, 0, 4);
        var coin = new GameObject("coin").AddComponent<MoveToTargetKill>();
        coin.destTarget = goal; coin.moveSpeed = 4f;
        // At speed 4 toward z 4, half a second covers about 2 units; on arrival the coin is
        // destroyed, which Unity's overloaded == reports as null.
        Engine.RunSeconds(0.5f);
        Assert.InRange(coin.transform.position.z, 1.8f, 2.2f);
        Assert.True(Engine.RunUntil(() => coin == null, 40));
    }

    [Fact]
    public void Text_floats_and_fades_and_sprites_animate_and_fade()
    {
        var words = new GameObject("number").AddComponent<TextMeshProUGUI>();
        var floater = words.gameObject.AddComponent<TextFloater>();
        floater.words = words; floater.fadeTime = 2f; floater.fadeSpeed = 4f; floater.floatDist = 1f;
        // After fadeTime 2, plus margin, the text is cleared and the position reset to zero.
        floater.move_text("+50");
        Engine.RunSeconds(0.5f);
        Assert.Equal("+50", words.text);
        Assert.True(words.transform.position.y > 0.1f);
        Engine.RunSeconds(1.2f);
        Assert.True(words.color.a < 0.5f);
        Engine.RunSeconds(1f);
        Assert.Equal("", words.text);
        Assert.Equal(Vector3.zero, words.transform.position);

        var frames = new[] { Sprite.CreateBlank("a"), Sprite.CreateBlank("b"), Sprite.CreateBlank("c") };
        var image = new GameObject("flag").AddComponent<Image>();
        image.sprite = frames[0];
        var anim = image.gameObject.AddComponent<ImageAnimation>();
        anim.spriteSequence = frames; anim.animationSpeed = 10f;
        // Samples 20 frames; shown keeps only changes, so it checks a, b, c in order and the wrap
        // back to a.
        var seen = Enumerable.Range(0, 20).Select(i => { Engine.RunFrame(); return image.sprite; }).ToList();
        var shown = seen.Where((s, i) => i == 0 || s != seen[i - 1]).ToList();
        Assert.Equal(new[] { frames[0], frames[1], frames[2], frames[0], frames[1], frames[2] }, shown.Take(6));

        var smoke = new GameObject("smoke").AddComponent<SpriteRenderer>();
        var fader = smoke.gameObject.AddComponent<SpriteAlphaFader>();
        fader.spriteRenderer = smoke; fader.fadeRate = 0.5f;
        Engine.RunSeconds(1f);
        // At fadeRate 0.5 per second, one second takes alpha from 1 to about 0.5.
        Assert.InRange(smoke.color.a, 0.45f, 0.55f);
    }

    [Fact]
    public void Shake_trigger_shakes_the_listening_camera_then_stops()
    {
        var cam = new GameObject("Main Camera").transform;
        var listener = cam.gameObject.AddComponent<ScreenShakeListener>();
        listener.camTransform = cam; listener.shakeMagnitude = 0.5f; listener.shakeTime = 0.5f;
        var trigger = new GameObject("blast").AddComponent<ScreenShakeTrigger>();
        // Waiting past shakeTime 0.5 lets any shake already running end before SHAKEON is cleared
        // and the rest position is taken.
        Engine.RunSeconds(0.7f);
        ScreenShakeListener.SHAKEON = false;
        var rest = cam.position;
        Engine.RunFrames(3);
        Assert.Equal(rest, cam.position);
        trigger.activate_shake();
        Engine.RunFrames(2);
        Assert.NotEqual(rest, cam.position);
        // The shake moves the camera but leaves y unchanged.
        Assert.Equal(rest.y, cam.position.y);
        Engine.RunSeconds(0.6f);
        Assert.Equal(rest, cam.position);       // back where it stood once the shake ends
    }
}
