/*
 * Checks single UI and helper components on bare GameObjects instead of the town scene. Make adds
 * a component inside Host.Build so each setup runs before Awake and OnEnable; the tests then step
 * frames and check text, alpha, activity and pool reuse. At sixty frames a second, frame counts
 * stand for time, so Frames(20) is a third of a second. SceneUIComponentTests reuses Make on the
 * scene to check components that only act once a run begins.
 */
using System;
using UnityEngine;
using Xunit;

public class UIComponentTests : SceneTest
{
    public UIComponentTests() : base(false) { }

    // Made inside Host.Build, so setup runs before Awake and OnEnable, as in a loaded scene.
    internal static T Make<T>(Action<T> setup = null, GameObject go = null) where T : Component
    {
        T made = null;
        // Passing go puts several components on one object, such as a Message on its label;
        // otherwise a new object is named after the type.
        Host.Build(() => { made = (go ?? new GameObject(typeof(T).Name)).AddComponent<T>(); if (setup != null) setup(made); });
        return made;
    }

    static TextMesh Label(Transform parent = null)
    {
        var label = new GameObject("Label").AddComponent<TextMesh>();
        // Passing false keeps the label's local transform under the parent.
        label.transform.SetParent(parent, false);
        return label;
    }

    [Fact]
    public void MessageShowSetsTextAndFadesItIn()
    {
        var label = Label();
        label.color = new Color(1, 0, 0, 1);
        var message = Make<Message>(go: label.gameObject);
        Frames(1);
        // After one frame a fresh Message is hidden until Show is called.
        Assert.False(message.gameObject.activeSelf);

        message.Show("GO");
        Assert.True(message.gameObject.activeSelf);
        Assert.Equal("GO", label.text);
        Assert.Equal(0, label.color.a);
        Frames(26);
        // The fade starts at alpha 0 and within 26 frames returns to the label's own red, so only
        // alpha changes.
        Assert.Equal(new Color(1, 0, 0, 1), label.color);
    }

    [Fact]
    public void InstructionFadesInHoldsFadesOutThenHides()
    {
        var swipe = new GameObject("Swipe");
        var label = Label(swipe.transform);
        swipe.AddComponent<AlphaGroup>();
        swipe.SetActive(false);
        var instruction = Make<Instruction>(i => i.swipeToSteer = swipe);

        instruction.Show();
        Assert.True(swipe.activeSelf);
        Assert.Equal(0, label.color.a);
        // Fully in by frame 20, held through frame 175, faded out by frame 205 but still active,
        // then hidden by frame 217.
        Frames(20);
        Assert.Equal(1, label.color.a);
        Frames(155); // 2.9 s
        Assert.Equal(1, label.color.a);
        Frames(30);
        Assert.Equal(0, label.color.a);
        Assert.True(swipe.activeSelf);
        Frames(12); // 3.6 s
        Assert.False(swipe.activeSelf);
    }

    [Fact]
    public void ShadowsMirrorTheirText()
    {
        var text = Label();
        text.text = "1";
        var mirror = Make<ShadowTextMesh>(s => s.shadow = Label(), text.gameObject);
        Frames(1);
        // The shadow copies the text each frame, so a change shows up after one frame, while
        // LabelWithShadow.Text writes both labels at once.
        Assert.Equal("1", mirror.shadow.text);
        text.text = "2";
        Frames(1);
        Assert.Equal("2", mirror.shadow.text);

        var pair = Make<LabelWithShadow>(l => { l.label = Label(); l.shadow = Label(); });
        pair.Text = "COMBO";
        Assert.Equal("COMBO", pair.label.text);
        Assert.Equal("COMBO", pair.shadow.text);
    }

    [Fact]
    public void TallyShowsItsCountAndAnInactiveOneKeepsIt()
    {
        var tally = Make<Tally>(go: Label().gameObject);
        tally.Count = 4;
        Assert.Equal("4", tally.GetComponent<TextMesh>().text);
        tally.active = false;
        // While inactive, setting Count changes neither the count nor the text.
        tally.Count = 9;
        Assert.Equal(4, tally.Count);
        Assert.Equal("4", tally.GetComponent<TextMesh>().text);

        var bare = Make<Tally>();
        bare.Count = 2; // no TextMesh to label
        Assert.Equal(2, bare.Count);
    }

    [Fact]
    public void IntervalFadersWaitTwoSecondsThenFade()
    {
        var fade = Label();
        Make<FadeAfterInterval>(go: fade.gameObject).gameObject.AddComponent<AlphaGroup>();
        var show = Label();
        Make<ShowAfterInterval>(go: show.gameObject).gameObject.AddComponent<AlphaGroup>();
        Frames(1);
        Assert.Equal(1, fade.color.a);
        Assert.Equal(0, show.color.a);
        Frames(118); // 1.98 s
        Assert.Equal(1, fade.color.a);
        Assert.Equal(0, show.color.a);
        Frames(12);
        // The fader holds full alpha until about two seconds and is halfway at 130 frames; by 150
        // frames it is at 0 and the shower at 1.
        Assert.InRange(fade.color.a, 0.1f, 0.9f);
        Frames(20);
        Assert.Equal(0, fade.color.a);
        Assert.Equal(1, show.color.a);
    }

    [Fact]
    public void ScreenSizersFollowTheCameraView()
    {
        var cam = Make<Camera>(c => c.orthographicSize = 10);
        var box = Make<ScreenSizeCollider>(s => s.cam = cam, Make<BoxCollider2D>().gameObject);
        var sprite = Make<ScreenSizeSprite>(s => s.cam = cam);
        Frames(1);
        // An orthographic size of 10 gives a height of 20 (twice the size) and a width of 11.25, a
        // ratio of 0.5625; halving the size halves both.
        Assert.Equal(new Vector2(11.25f, 20), box.GetComponent<BoxCollider2D>().size);
        Assert.Equal(new Vector2(11.25f, 20), (Vector2)sprite.transform.localScale);
        cam.orthographicSize = 5;
        Frames(1);
        Assert.Equal(new Vector2(5.625f, 10), box.GetComponent<BoxCollider2D>().size);
        Assert.Equal(new Vector2(5.625f, 10), (Vector2)sprite.transform.localScale);
    }

    static GameObject Burst(bool onlyDeactivate, bool loop = false)
    {
        var prefab = new GameObject("Burst");
        // The prefab stays inactive, so only spawned copies play and check their particles.
        prefab.SetActive(false);
        Make<ParticleSystem>(p => { p.duration = 0.6f; p.loop = loop; }, prefab);
        Make<AutoDestructShuriken>(a => a.OnlyDeactivate = onlyDeactivate, prefab);
        return prefab;
    }

    [Fact]
    public void ShurikenDespawnsOrDeactivatesWhenItsParticlesDie()
    {
        GameObject pooled = Burst(false), kept = Burst(true), looped = Burst(false, true);
        var a = TrashMan.spawn(pooled, Vector3.zero, Quaternion.identity);
        var b = TrashMan.spawn(kept, Vector3.zero, Quaternion.identity);
        var c = TrashMan.spawn(looped, Vector3.zero, Quaternion.identity);
        Frames(33);
        // After 33 frames (0.55 s) both are still alive, and the looping one never ends.
        Assert.True(a.activeSelf && b.activeSelf);
        Frames(15); // 0.8 s: dead at 0.6, seen at the next quarter-second check
        Assert.False(a.activeSelf || b.activeSelf);
        Assert.True(c.activeSelf);
        Assert.Same(a, TrashMan.spawn(pooled, Vector3.zero, Quaternion.identity)); // back in the pool
        Assert.NotSame(b, TrashMan.spawn(kept, Vector3.zero, Quaternion.identity)); // only deactivated
    }

    [Fact]
    public void LikeAnimGoesAtItsAnimationsEnd()
    {
        var like = Make<LikeAnim>();
        like.gameObject.SendMessage("AnimationComplete");
        Assert.True(like != null);
        Frames(1);
        // Destroy takes effect at the end of the frame, so the component is non-null right after
        // the message and null one frame later.
        Assert.True(like == null);
    }

    [Fact]
    public void ButtonSwapsPressedStateAndIgnoresEventsWhenTurnedOff()
    {
        var button = Make<Button>(b => { b.normal = new GameObject("Normal"); b.pressed = new GameObject("Pressed"); });
        string events = "";
        button.OnDown += b => events += "D";
        button.OnUp += b => events += "U";
        button.OnMouseDown();
        Assert.True(button.pressed.activeSelf && !button.normal.activeSelf);
        button.OnMouseUp();
        Assert.True(button.normal.activeSelf && !button.pressed.activeSelf);

        button.respondsToEvents = false;
        button.OnMouseDown();
        // Once turned off, a press neither fires events nor swaps visuals, so events keeps only
        // the first "DU".
        Assert.Equal("DU", events);
        Assert.True(button.normal.activeSelf && !button.pressed.activeSelf);

        var plain = Make<Button>(b => b.normal = new GameObject("Normal"));
        plain.OnMouseDown(); // no pressed visual: events only
        Assert.True(plain.normal.activeSelf);
    }
}

public class SceneUIComponentTests : SceneTest
{
    [Fact]
    public void ActionAtIntervalTicksEverySecondOnlyInARun()
    {
        int ticks = 0, never = 0;
        UIComponentTests.Make<ActionAtInterval>(a => { a.interval = 1; a.DidComplete += () => ticks++; });
        UIComponentTests.Make<ActionAtInterval>(a => a.DidComplete += () => never++);
        Do("wait 4.5");
        // The first one has a one-second interval; 180 frames after the tap it has ticked three
        // times.
        Assert.Equal(0, ticks); // skipped, not deferred, before the run
        Do("tap");
        Frames(180);
        Assert.Equal(3, ticks);
        Assert.Equal(0, never);
    }

    [Fact]
    public void CollectableGoesASecondAfterSomethingFollowsIt()
    {
        Do("wait 4.5");
        var item = UIComponentTests.Make<Collectable>(c =>
        {
            c.transform.position = Runner.Position + new Vector3(2, 0, 0);
            c.gameObject.AddComponent<Rigidbody2D>();
            c.gameObject.AddComponent<RigidbodyFollow>().target = Runner.transform;
            // The item sits 2 units from the runner with a see distance of 5, so it follows once
            // the run starts and is gone within 140 frames.
            c.gameObject.AddComponent<FollowsAtDistance>().seeDistance = 5;
        });
        Frames(120);
        Assert.True(item != null); // nothing follows before the run
        Do("tap");
        Frames(50);
        Assert.True(item.GetComponent<FollowsAtDistance>().IsFollowing);
        Assert.True(item != null);
        Frames(90);
        Assert.True(item == null);
    }
}
