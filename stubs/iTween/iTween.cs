// Stand-in for the iTween animation library (outside code, not available here): state only. A tween waits its "delay" and "time"
// (counted while its object is active, in real time with "ignoretimescale"), then applies the end value, calls "onupdate" and
// "oncomplete" by name (SendMessage on "on...target" or the object itself, with "on...params"). A new tween of the same kind on an
// object replaces the running one, as iTween's conflict check does; Stop(object) ends its tweens without applying them.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart, easeInOutQuart,
        easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack,
        easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, punch
    }

    private const float DefaultTime = 1f;

    private static readonly List<Tween> running = new List<Tween>();

    private iTween()
    {
    }

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        for (int i = 0; i < args.Length - 1; i += 2)
        {
            table.Add(args[i], args[i + 1]);
        }
        return table;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Hashtable table = Clean(args);
        bool isLocal = Bool(table, "islocal");
        Vector3 end = (Vector3)table["position"];
        // The position is set once, at the end; iTween moves it every frame along the ease type
        // and also reads "x", "y", "z" and paths, which are ignored here.
        Launch(target, "move", table, () =>
        {
            if (isLocal)
            {
                target.transform.localPosition = end;
            }
            else
            {
                target.transform.position = end;
            }
        }, null);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        ScaleTo(target, Hash("scale", scale, "time", time));
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Hashtable table = Clean(args);
        Vector3 end = (Vector3)table["scale"];
        Launch(target, "scale", table, () => target.transform.localScale = end, null);
    }

    // Starts at the given scale and goes back to the object's present scale.
    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        Hashtable table = Clean(args);
        Vector3 end = target.transform.localScale;
        target.transform.localScale = (Vector3)table["scale"];
        Launch(target, "scale", table, () => target.transform.localScale = end, null);
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Hashtable table = Clean(args);
        object end = table["to"];
        // onupdate gets only the end value, once; iTween sends each frame's value between "from"
        // and "to".
        Launch(target, "value", table, null, end);
    }

    // Sets the alpha of the colour of the object's renderers' materials (children included).
    public static void FadeTo(GameObject target, Hashtable args)
    {
        Hashtable table = Clean(args);
        float alpha = Convert.ToSingle(table["alpha"]);
        // Alpha jumps straight to its end value and "includechildren" is ignored; iTween fades
        // over time.
        Launch(target, "color", table, () =>
        {
            foreach (Renderer renderer in target.GetComponentsInChildren<Renderer>())
            {
                Color color = renderer.material.color;
                color.a = alpha;
                renderer.material.color = color;
            }
        }, null);
    }

    public static void Stop(GameObject target)
    {
        foreach (Tween tween in running.ToArray())
        {
            if (tween.Target == target)
            {
                tween.Stopped = true;
                running.Remove(tween);
            }
        }
    }

    private static Hashtable Clean(Hashtable args)
    {
        Hashtable table = new Hashtable();
        foreach (DictionaryEntry entry in args)
        {
            table[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
        }
        return table;
    }

    private static bool Bool(Hashtable table, string key)
    {
        return table.Contains(key) && (bool)table[key];
    }

    private static float Float(Hashtable table, string key, float fallback)
    {
        return table.Contains(key) ? Convert.ToSingle(table[key]) : fallback;
    }

    private static void Launch(GameObject target, string kind, Hashtable table, Action apply, object updateValue)
    {
        foreach (Tween old in running.ToArray())
        {
            if (old.Target == null || (old.Target == target && old.Kind == kind))
            {
                old.Stopped = true;
                running.Remove(old);
            }
        }
        Tween tween = new Tween();
        tween.Target = target;
        tween.Kind = kind;
        tween.Args = table;
        tween.Apply = apply;
        tween.UpdateValue = updateValue;
        running.Add(tween);
        TweenRunner.Run(Play(tween));
    }

    private static IEnumerator Play(Tween tween)
    {
        Hashtable args = tween.Args;
        // Ease type, "looptype" and "speed" are ignored, so a tween is one pass of delay plus
        // time; iTween can loop or ping-pong and can derive the time from speed.
        float wait = Float(args, "delay", 0f) + Float(args, "time", DefaultTime);
        bool realTime = Bool(args, "ignoretimescale");
        float elapsed = 0f;
        while (elapsed < wait)
        {
            yield return null;
            if (tween.Stopped || tween.Target == null)
            {
                yield break;
            }
            if (tween.Target.activeInHierarchy)
            {
                elapsed += realTime ? Time.unscaledDeltaTime : Time.deltaTime;
            }
        }
        // "onstart" is never sent here, unlike iTween, which sends it when the tween begins.
        running.Remove(tween);
        if (tween.Apply != null)
        {
            tween.Apply();
        }
        if (tween.UpdateValue != null)
        {
            CallBack(tween, "onupdate", true, tween.UpdateValue);
        }
        else
        {
            CallBack(tween, "onupdate", args.Contains("onupdateparams"), args["onupdateparams"]);
        }
        CallBack(tween, "oncomplete", args.Contains("oncompleteparams"), args["oncompleteparams"]);
    }

    private static void CallBack(Tween tween, string name, bool hasParameter, object parameter)
    {
        string method = tween.Args[name] as string;
        if (string.IsNullOrEmpty(method))
        {
            return;
        }
        GameObject receiver = tween.Args[name + "target"] as GameObject;
        if (receiver == null)
        {
            receiver = tween.Target;
        }
        if (receiver == null)
        {
            return;
        }
        if (hasParameter)
        {
            receiver.SendMessage(method, parameter, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
        }
    }

    private class Tween
    {
        public GameObject Target;
        public string Kind;
        public Hashtable Args;
        public Action Apply;
        public object UpdateValue;
        public bool Stopped;
    }

    private class TweenRunner : MonoBehaviour
    {
        private static TweenRunner instance;

        public static void Run(IEnumerator routine)
        {
            if (instance == null)
            {
                // All coroutines run on one lasting host object; iTween adds its own component to
                // the tweened object itself.
                GameObject host = new GameObject("StandInTweens");
                UnityEngine.Object.DontDestroyOnLoad(host);
                instance = host.AddComponent<TweenRunner>();
            }
            instance.StartCoroutine(routine);
        }
    }
}
