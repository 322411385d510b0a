/*
 * Tests Sound timing and the Audio queue with short generated clips. In the scene, it also checks
 * which death sounds Audio plays for each KillType and how its AudioSource pool grows. Every Sound
 * made by Sounds adds its name to _stops when DidStop fires, so the stops can be checked for order
 * and count. A clip lasts 0.5 s, about 30 frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests : SceneTest
{
    public SoundTests() : base(false) { }

    static Sound Clip(string name) { return new Sound(AudioClip.Create(name, 22050, 1, 44100, false)); } // 0.5 s

    readonly List<string> _stops = new List<string>();

    Sound[] Sounds(params string[] names)
    {
        var sounds = names.Select(Clip).ToArray();
        foreach (var s in sounds) s.DidStop += x => _stops.Add(x.Name);
        return sounds;
    }

    /// <summary>
    /// Concatenates the names of the sounds that are playing, or gives an empty string when none
    /// play.
    /// </summary>
    static string Playing(params Sound[] sounds) { return string.Concat(sounds.Where(s => s.IsPlaying).Select(s => s.Name)); }

    [Fact]
    public void QueueWaitsItsTurnAndPlayNextGoesNext()
    {
        var audio = new GameObject("Audio").AddComponent<Audio>();
        var s = Sounds("A", "B", "C");
        audio.QueueSound(s[0]);
        audio.QueueSound(s[1]);
        // PlayNext puts C ahead of B. So once A ends, C plays on the single source and then B, and
        // the stops come as A, C, B.
        audio.QueueSound(s[2], Audio.Priority.PlayNext);
        Assert.Equal("A", Playing(s));

        Frames(33);
        Assert.Equal("C", Playing(s));
        Assert.Equal("C", audio.GetComponent<AudioSource>().clip.name);
        Frames(66);
        Assert.Equal("", Playing(s));
        Assert.Equal(new[] { "A", "C", "B" }, _stops);
    }

    [Fact]
    public void InteruptStopsTheCurrentSoundAndStartsAtOnce()
    {
        var audio = new GameObject("Audio").AddComponent<Audio>();
        var s = Sounds("A", "B", "C");
        audio.PlaySound(s[0]); // an empty queue plays at once
        audio.QueueSound(s[1]);
        Frames(6);
        // PlaySound interrupts A at once, logging its stop, but leaves B queued to play after C.
        audio.PlaySound(s[2]);
        Assert.Equal("C", Playing(s));
        Assert.Equal(new[] { "A" }, _stops);

        Frames(33);
        Assert.Equal("B", Playing(s));
        // Interrupting reuses the one AudioSource rather than adding another.
        Assert.Single(audio.GetComponents<AudioSource>());
    }

    [Fact]
    public void DidStopComesOnceWhetherStoppedOrRunOut()
    {
        var source = new GameObject("Source").AddComponent<AudioSource>();
        var sound = Sounds("A")[0];
        sound.Stop(); // never played: nothing to report
        sound.Play(source);
        Frames(15);
        // Stop reports once. A second Stop on a stopped sound adds nothing.
        sound.Stop();
        Assert.False(source.isPlaying);
        sound.Stop();
        Assert.Single(_stops);

        sound.Play(source);
        Frames(20); // past the first play's end: its timer was stopped
        Assert.True(sound.IsPlaying);
        Assert.Single(_stops);
        // After 32 frames in all the sound has ended by itself. A Stop after that adds a single
        // report.
        Frames(12);
        Assert.False(sound.IsPlaying);
        sound.Stop();
        Assert.Equal(2, _stops.Count);

        // Played again while playing, it plays its full length; a loop plays on until stopped.
        sound.Play(source);
        Frames(15);
        // Restarted at 15 frames, it is still playing 20 frames later, so its timer restarted.
        // Loop keeps it playing past its end with no stop reported.
        sound.Play(source);
        Frames(20);
        Assert.True(sound.IsPlaying);
        sound.Loop = true;
        Frames(60);
        Assert.True(sound.IsPlaying);
        Assert.Equal(2, _stops.Count);
        sound.Stop();
        Assert.Equal(3, _stops.Count);
    }
}

public class SceneSoundTests : SceneTest
{
    /// <summary>
    /// All AudioSources on the scene's audio object.
    /// </summary>
    static AudioSource[] Sources { get { return Game.audio.GetComponents<AudioSource>(); } }

    static string[] Played(Action play)
    {
        // Stops every source first, so only the sounds started by play are listed.
        foreach (var s in Sources) s.Stop();
        play();
        return Sources.Where(s => s.isPlaying).Select(s => s.clip.name).ToArray();
    }

    static string[] Expected(string victim, KillType type)
    {
        // Car deaths play a thud and a splat. A follower killing a follower plays nothing.
        if (type == KillType.Car) return new[] { victim + "DeathByCarThud", victim + "DeathByCarSplat" };
        if (type != KillType.Follower) return new[] { victim + "DeathBy" + type };
        return victim == "Player" ? new[] { "PlayerDeathByFollowerThud" } : new string[0];
    }

    [Fact]
    public void EachKillTypePlaysItsSoundsThroughThePool()
    {
        foreach (KillType type in Enum.GetValues(typeof(KillType)))
        {
            Assert.Equal(Expected("Player", type), Played(() => Game.audio.PlayerKilledBy(type)));
            Assert.Equal(Expected("Follower", type), Played(() => Game.audio.FollowerKilledBy(type)));
        }
        // Only the car pair needs two sources at once, because idle sources are reused. That
        // leaves two sources in all.
        Assert.Equal(2, Sources.Length); // idle sources are reused; a second is added only for the pair
    }

    [Fact]
    public void ATypeTheLibraryLacksPlaysNothing()
    {
        var library = Game.audio.soundLibrary;
        var fire = library.FirstSound(SoundType.PlayerDeathByFire);
        // Two libraries share one type, and the first of them is empty.
        library.libraries = new[]
        {
            new SoundLibrary.Library { type = SoundType.PlayerDeathByDog, sounds = new SoundLibrary.Sound[0] },
            new SoundLibrary.Library { type = SoundType.PlayerDeathByDog, sounds = new[] { fire } },
        };
        Assert.Null(library.RandomSound(SoundType.PlayerDeathByDrowning));
        Assert.Null(library.RandomSound(SoundType.PlayerDeathByDog)); // the first, empty, library of a type wins
        // Play returns null for a type with no library and starts nothing.
        Assert.Empty(Played(() => Assert.Null(Game.audio.Play(SoundType.PlayerDeathByDrowning))));
    }
}
