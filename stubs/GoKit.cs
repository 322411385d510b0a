// Stand-in for the GoKit tween library: only what src/ calls, written from its callers.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum GoEaseType { Linear, SineInOut, CubicOut, CubicInOut, BounceInOut }

public enum GoLoopType { RestartFromBeginning, PingPong }

public static class Go
{
    static readonly List<AbstractGoTween> _tweens = new List<AbstractGoTween>();
    /// <summary>
    /// GoKit keeps its driver object across scene loads with DontDestroyOnLoad, but this one is
    /// lost with its scene. Tweens still listed at that point stop advancing until a later tween
    /// recreates the driver.
    /// </summary>
    static GoKitRunner _runner;

    public static GoTween to(object target, float duration, GoTweenConfig config)
    {
        var tween = new GoTween(target, duration, config);
        tween.play();
        return tween;
    }

    internal static void add(AbstractGoTween tween)
    {
        // Destroyed with its scene (== null then): make a new one.
        if (_runner == null)
            _runner = new GameObject("GoKit").AddComponent<GoKitRunner>();
        if (!_tweens.Contains(tween))
            _tweens.Add(tween);
    }

    internal static void update(float deltaTime)
    {
        // A copy, as callbacks may start new tweens.
        foreach (AbstractGoTween tween in _tweens.ToArray())
            if (!tween.advance(deltaTime))
                _tweens.Remove(tween);
    }
}

// Hidden driver: the engine calls Update every frame.
internal sealed class GoKitRunner : MonoBehaviour
{
    public void Update() => Go.update(Time.deltaTime);
}

public abstract class AbstractGoTween
{
    // Set by destroy() or when the target is destroyed: ends without onComplete.
    internal bool destroyed;

    public void destroy() => destroyed = true;

    public void play() => Go.add(this);

    // Moves the tween on; false once it has ended.
    internal abstract bool advance(float deltaTime);

    // Back to the beginning, for a chain's next iteration.
    internal abstract void restart();
}

public class GoTween : AbstractGoTween
{
    class Track
    {
        public MemberInfo member;
        public bool isFloat;
        public Vector3 start, end;
    }

    readonly object _target;
    readonly float _duration;
    readonly GoTweenConfig _config;
    List<Track> _tracks;  // made when the tween starts, after its delay
    float _elapsed;

    public GoTween(object target, float duration, GoTweenConfig config)
    {
        _target = target;
        _duration = duration;
        _config = config;
    }

    // Start values stay as first captured, so a looping chain replays the same move.
    internal override void restart() => _elapsed = 0;

    internal override bool advance(float deltaTime)
    {
        var unityTarget = _target as UnityEngine.Object;
        if (unityTarget is not null && unityTarget == null)
            destroyed = true;
        if (destroyed)
            return false;

        _elapsed += deltaTime;
        float time = _elapsed - _config.delay;
        if (time < 0)
            return true;
        if (_tracks == null)
            captureStart();

        float duration = _duration > 0 ? _duration : 0.0001f;
        int iterations = _config.iterations;
        bool done = iterations >= 0 && time >= duration * iterations;
        int iteration = done ? Math.Max(iterations - 1, 0) : (int)(time / duration);
        float t = done ? 1 : time / duration - iteration;
        if (_config.loopType == GoLoopType.PingPong && iteration % 2 == 1)
            t = 1 - t;

        float eased = GoEase.apply(_config.easeType, t);
        foreach (Track track in _tracks)
            setValue(track, track.start + (track.end - track.start) * eased);

        _config.onUpdateAction?.Invoke(this);
        if (done)
            _config.onCompleteAction?.Invoke(this);
        return !done;
    }

    void captureStart()
    {
        _tracks = new List<Track>();
        foreach (GoTweenConfig.Property property in _config.properties)
        {
            MemberInfo member = _target == null ? null : findMember(_target.GetType(), property.name);
            if (member == null)
                continue;  // no such member on the target: nothing to tween
            var track = new Track { member = member, isFloat = property.isFloat };
            object value = member is PropertyInfo p ? p.GetValue(_target) : ((FieldInfo)member).GetValue(_target);
            track.start = property.isFloat ? new Vector3(Convert.ToSingle(value), 0, 0) : (Vector3)value;
            track.end = property.relative ? track.start + property.end : property.end;
            _tracks.Add(track);
        }
    }

    void setValue(Track track, Vector3 value)
    {
        var property = track.member as PropertyInfo;
        var field = track.member as FieldInfo;
        object boxed = track.isFloat ? Convert.ChangeType(value.x, property?.PropertyType ?? field.FieldType) : value;
        if (property != null)
            property.SetValue(_target, boxed);
        else
            field.SetValue(_target, boxed);
    }

    static MemberInfo findMember(Type type, string name)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (; type != null; type = type.BaseType)
        {
            MemberInfo member = (MemberInfo)type.GetProperty(name, flags) ?? type.GetField(name, flags);
            if (member != null)
                return member;
        }
        return null;
    }
}

public class GoTweenChain : AbstractGoTween
{
    readonly List<AbstractGoTween> _items = new List<AbstractGoTween>();
    readonly int _iterations;
    int _index;
    int _iteration;

    public GoTweenChain(GoTweenCollectionConfig config)
    {
        _iterations = config.iterations;
    }

    public GoTweenChain append(AbstractGoTween tween)
    {
        _items.Add(tween);
        return this;
    }

    // A tween with no target and no properties just waits.
    public GoTweenChain appendDelay(float delay) => append(new GoTween(null, delay, new GoTweenConfig()));

    internal override void restart()
    {
        _iteration = 0;
        rewind();
    }

    void rewind()
    {
        _index = 0;
        foreach (AbstractGoTween item in _items)
            item.restart();
    }

    internal override bool advance(float deltaTime)
    {
        if (destroyed)
            return false;
        if (_index < _items.Count)
        {
            AbstractGoTween item = _items[_index];
            if (item.advance(deltaTime))
                return true;
            if (item.destroyed)
            {
                destroyed = true;
                return false;
            }
            _index++;
            if (_index < _items.Count)
                return true;
        }
        _iteration++;
        if (_iterations >= 0 && _iteration >= _iterations)
            return false;
        rewind();
        return true;
    }
}

public class GoTweenCollectionConfig
{
    internal int iterations = 1;

    public GoTweenCollectionConfig setIterations(int iterations)
    {
        this.iterations = iterations;
        return this;
    }
}

public class GoTweenConfig
{
    internal class Property
    {
        public string name;
        public bool isFloat;  // float end value kept in end.x
        public Vector3 end;
        public bool relative;
    }

    internal readonly List<Property> properties = new List<Property>();
    internal GoEaseType easeType = GoEaseType.Linear;
    internal float delay;
    internal int iterations = 1;
    internal GoLoopType loopType = GoLoopType.RestartFromBeginning;
    internal Action<AbstractGoTween> onCompleteAction, onUpdateAction;

    GoTweenConfig add(string name, bool isFloat, Vector3 end, bool isRelative)
    {
        properties.Add(new Property { name = name, isFloat = isFloat, end = end, relative = isRelative });
        return this;
    }

    // A property or field of the target, public or not. The others are Transform properties.
    public GoTweenConfig floatProp(string propName, float endValue, bool isRelative = false) =>
        add(propName, true, new Vector3(endValue, 0, 0), isRelative);

    public GoTweenConfig position(Vector3 endValue, bool isRelative = false) => add("position", false, endValue, isRelative);

    public GoTweenConfig localPosition(Vector3 endValue, bool isRelative) => add("localPosition", false, endValue, isRelative);

    public GoTweenConfig scale(Vector3 endValue, bool isRelative = false) => add("localScale", false, endValue, isRelative);

    public GoTweenConfig localEulerAngles(Vector3 endValue, bool isRelative) => add("localEulerAngles", false, endValue, isRelative);

    public GoTweenConfig setEaseType(GoEaseType easeType)
    {
        this.easeType = easeType;
        return this;
    }

    public GoTweenConfig setDelay(float seconds)
    {
        delay = seconds;
        return this;
    }

    // -1 loops until the tween is destroyed.
    public GoTweenConfig setIterations(int iterations, GoLoopType loopType)
    {
        this.iterations = iterations;
        this.loopType = loopType;
        return this;
    }

    public GoTweenConfig onComplete(Action<AbstractGoTween> action)
    {
        onCompleteAction = action;
        return this;
    }

    public GoTweenConfig onUpdate(Action<AbstractGoTween> action)
    {
        onUpdateAction = action;
        return this;
    }
}

static class GoEase
{
    public static float apply(GoEaseType type, float t)
    {
        switch (type)
        {
            case GoEaseType.SineInOut:
                return -0.5f * (MathF.Cos(MathF.PI * t) - 1);
            case GoEaseType.CubicOut:
                t -= 1;
                return t * t * t + 1;
            case GoEaseType.CubicInOut:
                if (t < 0.5f)
                    return 4 * t * t * t;
                t = 2 * t - 2;
                return 0.5f * t * t * t + 1;
            case GoEaseType.BounceInOut:
                return t < 0.5f ? (1 - bounceOut(1 - 2 * t)) * 0.5f : bounceOut(2 * t - 1) * 0.5f + 0.5f;
            default:
                return t;
        }
    }

    static float bounceOut(float t)
    {
        if (t < 1 / 2.75f)
            return 7.5625f * t * t;
        if (t < 2 / 2.75f)
        {
            t -= 1.5f / 2.75f;
            return 7.5625f * t * t + 0.75f;
        }
        if (t < 2.5f / 2.75f)
        {
            t -= 2.25f / 2.75f;
            return 7.5625f * t * t + 0.9375f;
        }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }
}
