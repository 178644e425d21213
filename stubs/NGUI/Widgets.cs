// Stand-in for the NGUI interface library: panels and widgets hold what a player would see, a button passes its
// click to the handler it is bound to unless it is disabled, and tweens move scale, position or rotation.
using UnityEngine;

public class UIRect : MonoBehaviour
{
    /// <summary>
    /// NGUI derives a widget's drawn alpha from its panels and parents. In this stub alpha is a
    /// plain field that is not passed down to children.
    /// </summary>
    public float alpha = 1;
}

public class UIPanel : UIRect
{
}

public class UIWidget : UIRect
{
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public float fillAmount = 1;
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
}

public class UIButton : MonoBehaviour
{
    public MonoBehaviour target;
    public string method;

    public void OnClick()
    {
        if (enabled) target.Call(method);
    }
}

// Plays the tweens on its target forward or back.
public class UIPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;

    public void Play(bool forward)
    {
        foreach (UITweener tween in tweenTarget.GetComponents<UITweener>()) tween.Play(forward);
    }
}

// Moves a value from 'from' to 'to' over its duration in real time, so that it runs while the game is paused.
public abstract class UITweener : MonoBehaviour
{
    public Vector3 from;
    public Vector3 to;
    public float duration;
    public float factor;
    int direction = 1;

    protected abstract Vector3 value { get; set; }

    public void Play(bool forward)
    {
        direction = forward ? 1 : -1;
        enabled = true;
    }

    protected static T Begin<T>(GameObject go, float duration, Vector3 to) where T : UITweener
    {
        T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
        tween.from = tween.value;
        tween.to = to;
        tween.duration = duration;
        tween.factor = 0;
        tween.Play(true);
        if (duration <= 0) tween.Update();
        return tween;
    }

    void Update()
    {
        factor = duration > 0 ? Mathf.Clamp01(factor + direction * Time.unscaledDeltaTime / duration) : (direction + 1) / 2;
        value = Vector3.Lerp(from, to, factor);
        enabled = factor != 0 && factor != 1;
    }
}

public class TweenScale : UITweener
{
    protected override Vector3 value { get => transform.localScale; set => transform.localScale = value; }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale) => Begin<TweenScale>(go, duration, scale);
}

public class TweenPosition : UITweener
{
    protected override Vector3 value { get => transform.localPosition; set => transform.localPosition = value; }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) => Begin<TweenPosition>(go, duration, pos);
}

public class TweenRotation : UITweener
{
    protected override Vector3 value { get => transform.localRotation.eulerAngles; set => transform.localRotation.eulerAngles = value; }

    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot) => Begin<TweenRotation>(go, duration, rot.eulerAngles);
}

public static class NGUITools
{
    // A random integer from min to max, both included.
    public static int RandomRange(int min, int max) => min == max ? min : Random.Range(min, max + 1);
}
