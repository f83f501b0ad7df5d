// Stands in for LTDescr of the LeanTween library: one running move tween and its ease.
using UnityEngine;

public class LTDescr
{
    // The overshoot of the back eases.
    private const float BACK = 1.70158f;

    internal Transform trans;
    internal bool paused;

    // True: moves the anchoredPosition of a RectTransform; false: moves the localPosition.
    private bool anchored;
    private Vector3 from;
    private Vector3 to;
    private float time;
    private float passed;
    private LeanTweenType easeType = LeanTweenType.linear;

    internal LTDescr(Transform trans, bool anchored, Vector3 from, Vector3 to, float time)
    {
        this.trans = trans;
        this.anchored = anchored;
        this.from = from;
        this.to = to;
        this.time = time;
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        this.easeType = easeType;
        return this;
    }

    /// <summary>
    /// Moves the tween on by deltaTime seconds and sets the position; true once it has ended.
    /// </summary>
    internal bool Advance(float deltaTime)
    {
        passed += deltaTime;
        float ratio = time > 0 ? Mathf.Min(passed / time, 1f) : 1f;
        float e = Ease(ratio);
        Vector3 value = new Vector3(from.x + (to.x - from.x) * e, from.y + (to.y - from.y) * e, from.z + (to.z - from.z) * e);
        if (anchored)
        {
            ((RectTransform)trans).anchoredPosition = value;
        }
        else
        {
            trans.localPosition = value;
        }
        return ratio >= 1f;
    }

    /// <summary>
    /// The share of the way from the start to the end at ratio t of the time (0 at t = 0; 1 at
    /// t = 1, except easeShake, which ends back at the start).
    /// </summary>
    private float Ease(float t)
    {
        float u = t - 1f;
        switch (easeType)
        {
            case LeanTweenType.easeOutCubic:
                return u * u * u + 1f;
            case LeanTweenType.easeInBack:
                // Pulls back below the start first, then speeds to the end.
                return t * t * (t + BACK * u);
            case LeanTweenType.easeOutBack:
                // Overshoots the end, then settles on it.
                return u * u * (u + BACK * t) + 1f;
            case LeanTweenType.easeShake:
                // Out to the end at a quarter, through the start to the mirror point at three
                // quarters, and back to the start.
                if (t < 0.25f)
                {
                    return 4f * t;
                }
                if (t < 0.75f)
                {
                    return 2f - 4f * t;
                }
                return 4f * t - 4f;
            default:
                return t;
        }
    }
}
