/*
 * Drives each UI or effect component through the engine's simulated frames and checks its visible
 * state at chosen times. Components are built in code with their public fields set before any
 * frame runs. Engine.RunSeconds, RunFrame and RunUntil then advance time, and Count tallies live
 * transforms by name to follow clones as they spawn and are destroyed. The constructor starts
 * every test from a new game session and a reset engine, so objects left by one test do not change
 * the counts in the next.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The popups (PopupManager, as the overworld holds it) and job 38's UI and effect components run over frames:
// PopupHandler, UIAnimatorQueue, ShineAnimator, Exploder, ShootAtObject, CutsceneHandler.
public class UIComponentTests
{
    public UIComponentTests() { GameSession.new_game(); Engine.Reset(); }

    /// <summary>
    /// Matches on the exact name, so templates made with Engine.BuildAsset are counted through
    /// their "(Clone)" instances.
    /// </summary>
    static int Count(string name) { return Object.FindObjectsOfType<Transform>().Count(t => t.name == name); }

    [Fact]
    public void Popups_show_their_message_and_their_buttons_call_back_and_close()
    {
        NavigationTests.LoadedOverworld();
        PopupManager popups = PopupManager.CurrentInstance;
        PopupWindowSingle single = popups.windowDisplaySingle;
        PopupWindow window = popups.windowDisplay;
        int confirmed = 0, cancelled = 0;

        // With only a message, DisplayPopup uses the single-button window, and its confirm button
        // closes it even though no callback was given.
        popups.DisplayPopup("Maximum Reserve slots are 150.");
        Assert.True(single.gameObject.activeInHierarchy);
        Assert.Equal("Maximum Reserve slots are 150.", single.msgDisplay.text);
        NavigationTests.Click(single.confirmButton.gameObject);
        Assert.False(single.gameObject.activeSelf);

        // One callback still routes to the single window; the click runs it once, so confirmed
        // becomes 1.
        popups.DisplayPopup("Expand?", () => confirmed++);
        NavigationTests.Click(single.confirmButton.gameObject);
        Assert.Equal(1, confirmed);

        // A second callback switches to the two-button window; cancel runs only the cancel
        // callback and closes the window.
        popups.DisplayPopup("Sell?", () => confirmed++, () => cancelled++);
        Assert.True(window.gameObject.activeInHierarchy);
        Assert.Equal("Sell?", window.displayMsg.text);
        NavigationTests.Click(window.cencelWindow.gameObject);
        Assert.Equal(1, cancelled);
        Assert.False(window.gameObject.activeSelf);

        // A fourth argument is reparented under the window's content holder, so a custom panel
        // shows inside the popup; confirming raises confirmed to 2 and leaves cancelled at 1.
        var trade = new GameObject("TradeConfirmation");
        popups.DisplayPopup(" ", () => confirmed++, () => cancelled++, trade);
        Assert.Same(window.contentHolder.transform, trade.transform.parent);
        NavigationTests.Click(window.confirmButton.gameObject);
        Assert.Equal(2, confirmed);
        Assert.Equal(1, cancelled);
        Assert.False(window.gameObject.activeSelf);
    }

    [Fact]
    public void Popup_handler_fades_its_group_in_and_out_and_a_fade_out_overrides_a_fade_in()
    {
        // No CanvasGroup is added here; the one read back comes with the handler itself.
        var handler = new GameObject("Backdrop").AddComponent<PopupHandler>();
        var group = handler.GetComponent<CanvasGroup>();
        handler.fadeTime = 1f;
        // Starting inactive checks that ActivateObject turns the object on before it fades.
        handler.gameObject.SetActive(false);

        handler.ActivateObject();
        Assert.True(handler.gameObject.activeSelf);
        Assert.True(handler.fadingIn);
        // With fadeTime 1, half a second puts alpha near 0.5; the extra 0.6 s overshoots, so alpha
        // ends at exactly 1 and fadingIn clears.
        Engine.RunSeconds(0.5f);
        Assert.InRange(group.alpha, 0.4f, 0.6f);
        Engine.RunSeconds(0.6f);
        Assert.Equal(1f, group.alpha);
        Assert.False(handler.fadingIn);

        // The fade out mirrors the fade in, and the object is only deactivated once alpha has
        // reached 0.
        handler.DeactivateObject();
        Engine.RunSeconds(0.5f);
        Assert.True(handler.fadingOut);
        Assert.InRange(group.alpha, 0.4f, 0.6f);
        Engine.RunSeconds(0.6f);
        Assert.False(handler.gameObject.activeSelf);
        Assert.Equal(0f, group.alpha);

        // Deactivating halfway through a fade in must cancel it; 1.1 s is enough to fall from
        // about 0.5 to 0, and both flags end false.
        handler.ActivateObject();
        Engine.RunSeconds(0.5f);
        handler.DeactivateObject();
        Engine.RunSeconds(1.1f);
        Assert.False(handler.gameObject.activeSelf);
        Assert.Equal(0f, group.alpha);
        Assert.False(handler.fadingIn || handler.fadingOut);
    }

    [Fact]
    public void Animator_queue_slides_each_banner_in_and_out_behind_its_fader_and_a_touch_cuts_the_wait()
    {
        var queue = new GameObject("AnimatorQueue").AddComponent<UIAnimatorQueue>();
        queue.lingerTime = 2f;
        queue.speed = 2f;
        // The three markers sit at local x -10, 0 and 10, so the banner's x shows where it is in
        // its slide.
        queue.slideStartLocation = Point("Start", queue.transform, -10);
        queue.slideDestinationLocation = Point("Middle", queue.transform, 0);
        queue.slideOutLocation = Point("Out", queue.transform, 10);
        queue.fader = new GameObject("Fader").AddComponent<PopupHandler>();
        queue.fader.fadeTime = 0.2f;
        queue.fader.gameObject.SetActive(false);
        queue.objectToMove = new GameObject("Banner");
        queue.objectToMove.transform.SetParent(queue.transform);
        queue.imageRef = queue.objectToMove.AddComponent<Image>();
        queue.titleRef = new GameObject("Title").AddComponent<TextMeshProUGUI>();
        queue.descRef = new GameObject("Description").AddComponent<TextMeshProUGUI>();
        queue.particleEffect = queue.gameObject.AddComponent<ParticleSystem>();
        queue.soundEffect = queue.gameObject.AddComponent<AudioSource>();
        queue.soundEffect.clip = AudioClip.CreateBlank("Fanfare", 1f);
        // This frame lets the queue start up before anything is queued.
        Engine.RunFrame();

        Sprite medal = Sprite.CreateBlank("Medal");
        // AddToQueue is static, so banners go in without a reference to the instance; the second
        // banner has no sprite.
        UIAnimatorQueue.AddToQueue(new UIAnimatorQueue.UIAnimationObject(medal, "Achievement", "First win"));
        UIAnimatorQueue.AddToQueue(new UIAnimatorQueue.UIAnimationObject(null, "Level up", "Level 2"));
        Engine.RunFrame();
        Assert.True(queue.fader.gameObject.activeSelf);
        Assert.Equal("Achievement", queue.titleRef.text);
        Assert.Same(medal, queue.imageRef.sprite);
        // The particles start once the banner reaches the middle marker at x 0.
        Assert.True(Engine.RunUntil(() => queue.particleEffect.isPlaying, 30));
        Assert.InRange(queue.objectToMove.transform.localPosition.x, -0.1f, 0.1f);
        Assert.True(queue.soundEffect.isPlaying);

        // With lingerTime 2, the first banner still shows a second later, and the second banner
        // replaces it within 60 frames.
        Engine.RunSeconds(1f);
        Assert.Equal("Achievement", queue.titleRef.text);
        Assert.True(Engine.RunUntil(() => queue.titleRef.text == "Level up", 60));
        Assert.Equal("Level 2", queue.descRef.text);
        Engine.RunSeconds(0.6f);
        // A touch that begins during the linger skips the rest of the wait: within 0.5 s the
        // banner is at the out marker at x 10. With the queue empty, the fader is off half a
        // second later.
        Input.SetTouches(new Touch { phase = TouchPhase.Began });
        Engine.RunSeconds(0.5f);
        Assert.InRange(queue.objectToMove.transform.localPosition.x, 9.9f, 10f);
        Engine.RunSeconds(0.5f);
        Assert.False(queue.fader.gameObject.activeSelf);
    }

    /// <summary>
    /// Places a named empty at local x under the parent, to serve as a slide marker.
    /// </summary>
    static Transform Point(string name, Transform parent, float x)
    {
        var point = new GameObject(name).transform;
        point.SetParent(parent);
        point.localPosition = new Vector3(x, 0, 0);
        return point;
    }

    [Fact]
    public void Shine_sweeps_its_material_then_waits_its_delay()
    {
        var shine = new GameObject("Shine").AddComponent<Image>().gameObject.AddComponent<ShineAnimator>();
        shine.animationDuration = 1f;
        shine.delay = 1f;
        // Held once and read after later frames, so the component must keep writing to this same
        // material.
        Material material = shine.GetComponent<Image>().materialForRendering;
        Engine.RunSeconds(0.5f);
        // The offset passes about 1.4 halfway through the one-second sweep and holds near 2 during
        // the one-second delay. It then restarts below zero and is back near 0 after 0.3 s.
        Assert.InRange(material.GetFloat("_TileOffset"), 1.3f, 1.5f);
        Engine.RunSeconds(1f);
        Assert.InRange(material.GetFloat("_TileOffset"), 1.85f, 2.05f);
        Assert.True(Engine.RunUntil(() => material.GetFloat("_TileOffset") < 0f, 15));
        Engine.RunSeconds(0.3f);
        Assert.InRange(material.GetFloat("_TileOffset"), -0.2f, 0.1f);
    }

    [Fact]
    public void Exploder_blasts_on_its_timer_leaves_a_crater_and_clears_each_blast()
    {
        GameObject blast = Engine.BuildAsset(() => new GameObject("Blast"));
        var crater = Engine.BuildAsset(() => new GameObject("Crater").AddComponent<SpriteRenderer>());
        var exploder = new GameObject("Exploder").AddComponent<Exploder>();
        exploder.transform.position = new Vector3(3, 0, 0);
        exploder.explosion = blast;
        exploder.impactCrater = crater;
        exploder.initialDelay = 0.5f;
        exploder.timedDelay = 1f;
        exploder.linger = 0.4f;
        var once = new GameObject("Once").AddComponent<Exploder>();
        once.explosion = blast;
        once.once = true;
        once.initialDelay = 0.5f;
        once.linger = 5f;

        // Both exploders fire at 0.5 s, giving two blasts. Only the first has a crater template,
        // so there is one crater, and its blast spawns at the exploder's position (3, 0, 0).
        Engine.RunSeconds(0.6f);
        Assert.Equal(2, Count("Blast(Clone)"));
        Assert.Equal(1, Count("Crater(Clone)"));
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "Blast(Clone)" && t.position == new Vector3(3, 0, 0));
        // At 1.0 s the repeating blast's 0.4 s linger has run out, while the once blast lingers 5
        // s.
        Engine.RunSeconds(0.4f);
        Assert.Equal(1, Count("Blast(Clone)"));
        // At 2.6 s the repeating exploder has fired at 1.5 and 2.5 s, and only the 2.5 s blast is
        // still alive. Together with the once blast that makes two, and there is still one crater.
        Engine.RunSeconds(1.6f);
        Assert.Equal(2, Count("Blast(Clone)"));
        Assert.Equal(1, Count("Crater(Clone)"));
    }

    [Fact]
    public void Shooter_aims_its_muzzle_at_the_target_and_fires_at_its_rate()
    {
        GameObject shell = Engine.BuildAsset(() => new GameObject("Shell"));
        var shooter = new GameObject("Turret").AddComponent<ShootAtObject>();
        shooter.muzzle = new GameObject("Muzzle");
        shooter.muzzle.transform.SetParent(shooter.transform);
        shooter.target = new GameObject("Target").transform;
        shooter.target.position = new Vector3(10, 0, 0);
        shooter.projectile = shell;
        shooter.fireRate = 0.5f;
        shooter.projectileSpeed = 30f;

        // With fireRate 0.5 the first shell appears after half a second.
        Engine.RunSeconds(0.55f);
        Assert.Equal(1, Count("Shell(Clone)"));
        Transform fired = GameObject.Find("Shell(Clone)").transform;
        Assert.Equal(1f, fired.position.x, 3);
        // The shell takes the muzzle's rotation, so it leaves facing along the muzzle's aim.
        Assert.Equal(shooter.muzzle.transform.rotation, fired.rotation);
        Engine.RunSeconds(0.5f);
        Assert.Equal(2, Count("Shell(Clone)"));
    }

    [Fact]
    public void Cutscene_handler_plays_a_cutscene_from_resources_and_kills_it()
    {
        // Registering under "Cutscenes/Intro" lets set_event load the scene by its bare name; the
        // instance exists right after the call.
        Resources.Register("Cutscenes/Intro", Engine.BuildAsset(() => new GameObject("Intro")));
        var handler = new GameObject("Cutscenes").AddComponent<CutsceneHandler>();
        handler.set_event("Intro");
        Assert.Equal("Intro", handler.CurrentCinematicScene);
        Assert.Equal(1, Count("Intro(Clone)"));
        handler.kill_scene();
        // The frame lets the destruction from kill_scene take effect.
        Engine.RunFrame();
        Assert.Equal(0, Count("Intro(Clone)"));
        handler.set_event("Missing");
        // An unknown name leaves the static EVENT null.
        Assert.Null(CutsceneHandler.EVENT);
    }
}
