// A small working replacement for the LeanTween tween library, which no registry here serves:
// written from its callers in src/GameAnimations.cs, with only the members they use.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>One tween: from the object's value when its delay ends to a target, linearly.</summary>
public class LTDescr
{
    public int id;
    internal GameObject target;
    internal bool scale, begun;
    internal Vector3 from, to;
    internal float time, delay, elapsed;
    internal int loops;
    internal Action onComplete;

    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    /// <summary>There and back that many times; -1 forever.</summary>
    public LTDescr setLoopPingPong(int loops) { this.loops = loops; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

    /// <summary>Moves the tween on by dt; false once it is done.</summary>
    internal bool Step(float dt)
    {
        elapsed += dt;
        if (elapsed < delay)
            return true;
        if (!begun)
            from = scale ? target.transform.localScale : target.transform.localPosition;
        begun = true;
        float p = (elapsed - delay) / time;
        int legs = loops == 0 ? 1 : 2 * loops;
        bool done = legs > 0 && p >= legs;
        float k = loops == 0 ? Math.Min(p, 1) : done ? 0 : 1 - Math.Abs(p % 2 - 1);
        Vector3 v = from + (to - from) * k;
        if (scale)
            target.transform.localScale = v;
        else
            target.transform.localPosition = v;
        if (done)
            onComplete?.Invoke();
        return !done;
    }
}

/// <summary>Keeps the running tweens on a hidden object of its own, so the player loop drives them.</summary>
public class LeanTween : MonoBehaviour
{
    static int lastId;
    readonly List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time) => Add(gameObject, to, time, false);

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) => Add(gameObject, to, time, true);

    static LTDescr Add(GameObject gameObject, Vector3 to, float time, bool scale)
    {
        LeanTween runner = FindObjectsOfType<LeanTween>().FirstOrDefault() ?? new GameObject("~LeanTween").AddComponent<LeanTween>();
        var tween = new LTDescr { id = ++lastId, target = gameObject, to = to, time = time, scale = scale };
        runner.tweens.Add(tween);
        return tween;
    }

    void Update()
    {
        foreach (LTDescr tween in tweens.ToArray())
            if (!tween.Step(Time.deltaTime))
                tweens.Remove(tween);
    }
}
