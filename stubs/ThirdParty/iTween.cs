// Small working replacement of the iTween tweening asset: MoveTo with "x"/"y", "time", "islocal",
// "easetype" (linear) and "ignoretimescale", then "onstart"/"oncomplete" sent by name with their params
// to their targets (the moved object by default). Own code, written from the callers.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear }

    private Hashtable args;
    private Vector3 from, to;
    private float elapsed;
    private bool begun;

    public static Hashtable Hash(params object[] keyValuePairs)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < keyValuePairs.Length; i += 2) table[keyValuePairs[i]] = keyValuePairs[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        target.AddComponent<iTween>().args = args;
    }

    private bool IsLocal { get { return args.ContainsKey("islocal") && (bool)args["islocal"]; } }

    private Vector3 Position
    {
        get { return IsLocal ? transform.localPosition : transform.position; }
        set { if (IsLocal) transform.localPosition = value; else transform.position = value; }
    }

    private void Update()
    {
        if (!begun)
        {
            begun = true;
            from = to = Position;
            if (args.ContainsKey("x")) to.x = (float)args["x"];
            if (args.ContainsKey("y")) to.y = (float)args["y"];
            Callback("onstart");
        }
        float time = args.ContainsKey("time") ? (float)args["time"] : 1f;
        bool unscaled = args.ContainsKey("ignoretimescale") && (bool)args["ignoretimescale"];
        elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        float t = time <= 0 ? 1 : Mathf.Clamp01(elapsed / time);
        Position = from + (to - from) * t;
        if (t < 1) return;
        Destroy(this);
        Callback("oncomplete");
    }

    /// <summary>An empty or missing name sends nothing.</summary>
    private void Callback(string key)
    {
        string method = args[key] as string;
        if (string.IsNullOrEmpty(method)) return;
        GameObject target = args[key + "target"] as GameObject ?? gameObject;
        target.SendMessage(method, args[key + "params"]);
    }
}
