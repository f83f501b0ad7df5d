// Stands in for the LeanTween library's LeanTween class: move tweens advanced each frame.
using System.Collections.Generic;
using UnityEngine;

public static class LeanTween
{
    private static LeanTweenRunner runner;

    /// <summary>
    /// Makes room for maxSimultaneousTweens tweens at once.
    /// </summary>
    public static void init(int maxSimultaneousTweens)
    {
        List<LTDescr> tweens = Runner().tweens;
        tweens.Capacity = Mathf.Max(maxSimultaneousTweens, tweens.Count);
    }

    /// <summary>
    /// Moves the anchoredPosition of rectTrans from where it is now to "to" over time seconds.
    /// </summary>
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
    {
        return Add(new LTDescr(rectTrans, true, rectTrans.anchoredPosition, to, time));
    }

    /// <summary>
    /// Moves the localPosition of gameObject from where it is now to "to" over time seconds.
    /// </summary>
    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform trans = gameObject.transform;
        return Add(new LTDescr(trans, false, trans.localPosition, to, time));
    }

    public static void pause(GameObject gameObject)
    {
        SetPaused(gameObject, true);
    }

    public static void resume(GameObject gameObject)
    {
        SetPaused(gameObject, false);
    }

    private static void SetPaused(GameObject gameObject, bool paused)
    {
        Transform trans = gameObject.transform;
        foreach (LTDescr tween in Runner().tweens)
        {
            if (tween.trans == trans)
            {
                tween.paused = paused;
            }
        }
    }

    private static LTDescr Add(LTDescr tween)
    {
        Runner().tweens.Add(tween);
        return tween;
    }

    /// <summary>
    /// The behaviour that advances the tweens, on a hidden object kept across scene loads; made
    /// again if it was destroyed.
    /// </summary>
    private static LeanTweenRunner Runner()
    {
        if (runner == null)
        {
            GameObject go = new GameObject("~LeanTween");
            Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<LeanTweenRunner>();
        }
        return runner;
    }
}

/// <summary>
/// Advances the running tweens each frame, in the order they were made, and drops those that have
/// ended or whose object is gone.
/// </summary>
internal class LeanTweenRunner : MonoBehaviour
{
    internal List<LTDescr> tweens = new List<LTDescr>();

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        for (int i = 0; i < tweens.Count; i++)
        {
            LTDescr tween = tweens[i];
            if (tween.trans == null || (!tween.paused && tween.Advance(deltaTime)))
            {
                tweens.RemoveAt(i);
                i--;
            }
        }
    }
}
