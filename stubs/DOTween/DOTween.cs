// A small working replacement for DOTween (DG.Tweening), written from its callers in src/: tweens of position,
// scale, local z and alpha, eases, loops, sequences and WaitForCompletion. One hidden object advances them every frame.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening;

public enum Ease
{
    OutQuad,
    InOutCubic
}

public enum LoopType
{
    Restart,
    Yoyo
}

public class Tween
{
    internal UnityEngine.Object Target;
    internal Func<Vector3> Get;
    internal Action<Vector3> Set;
    internal Vector3 From, To;
    internal float Duration, Elapsed;
    internal Ease Ease = Ease.OutQuad;
    internal int Loops = 1, LoopsDone;
    internal LoopType LoopType;
    internal bool Started, Done;

    // Moves on by one frame's time; true once the tween has completed or its target is gone.
    internal virtual bool Advance(float dt)
    {
        if (!Target)
            return Done = true;
        if (!Started)
        {
            Started = true;
            From = Get();
        }
        Elapsed += dt;
        float t = Duration <= 0f ? 1f : Mathf.Clamp01(Elapsed / Duration);
        Set(Vector3.LerpUnclamped(From, To, Ease == Ease.InOutCubic
            ? (t < 0.5f ? 4f * t * t * t : 1f - MathF.Pow(-2f * t + 2f, 3f) / 2f)
            : 1f - (1f - t) * (1f - t)));
        if (t < 1f)
            return false;
        if (Loops != -1 && ++LoopsDone >= Loops)
            return Done = true;
        Elapsed -= Duration;
        if (LoopType == LoopType.Yoyo)
            (From, To) = (To, From);
        return false;
    }
}

public class Sequence : Tween
{
    readonly Queue<Tween> _tweens = new();

    public Sequence Append(Tween tween)
    {
        DOTween.Running.Remove(tween);
        _tweens.Enqueue(tween);
        return this;
    }

    public Sequence Play() => this;

    internal override bool Advance(float dt)
    {
        // Only the front tween advances in each frame, and time left over when it completes is
        // dropped, so the next tween starts one frame later. In DOTween a sequence runs on one
        // timeline and carries that time over.
        if (_tweens.Count > 0 && _tweens.Peek().Advance(dt))
            _tweens.Dequeue();
        return Done = _tweens.Count == 0;
    }
}

public class DOTween : MonoBehaviour
{
    internal static readonly List<Tween> Running = new();
    static DOTween _runner;

    public static Sequence Sequence() => Start(new Sequence());

    internal static T Start<T>(T tween) where T : Tween
    {
        if (!_runner)
        {
            Running.Clear();
            var holder = new GameObject("[DOTween]");
            DontDestroyOnLoad(holder);
            _runner = holder.AddComponent<DOTween>();
        }
        Running.Add(tween);
        return tween;
    }

    internal static Tween To(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration) =>
        Start(new Tween { Target = target, Get = get, Set = set, To = to, Duration = duration });

    void Update()
    {
        foreach (var tween in Running.ToArray())
            if (tween.Advance(Time.deltaTime))
                Running.Remove(tween);
    }
}

public static class ShortcutExtensions
{
    public static Tween DOMove(this Transform t, Vector3 to, float duration) =>
        DOTween.To(t, () => t.position, v => t.position = v, to, duration);

    public static Tween DOScale(this Transform t, float to, float duration) =>
        DOTween.To(t, () => t.localScale, v => t.localScale = v, Vector3.one * to, duration);

    public static Tween DOLocalMoveZ(this Transform t, float to, float duration) =>
        DOTween.To(t, () => new Vector3(t.localPosition.z, 0f), v => t.localPosition.z = v.x, new Vector3(to, 0f), duration);

    public static Tween DOFade(this Image image, float to, float duration) =>
        DOTween.To(image, () => new Vector3(image.color.a, 0f), v => image.color.a = v.x, new Vector3(to, 0f), duration);

    public static Tween DOFade(this TextMeshProUGUI text, float to, float duration) =>
        DOTween.To(text, () => new Vector3(text.color.a, 0f), v => text.color.a = v.x, new Vector3(to, 0f), duration);
}

public static class TweenSettingsExtensions
{
    public static T SetEase<T>(this T tween, Ease ease) where T : Tween
    {
        tween.Ease = ease;
        return tween;
    }

    public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
    {
        tween.Loops = loops;
        tween.LoopType = loopType;
        return tween;
    }

    public static CustomYieldInstruction WaitForCompletion(this Tween tween) => new WaitForCompletion(tween);
}

public class WaitForCompletion : CustomYieldInstruction
{
    readonly Tween _tween;
    public WaitForCompletion(Tween tween) => _tween = tween;
    public override bool keepWaiting => !_tween.Done;
}
