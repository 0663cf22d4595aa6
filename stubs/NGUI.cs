// Stand-in for NGUI, the game's UI library: the widgets, the click listener, the button scale and
// the tweens, with the members the game calls doing their work (text, sprite names, colours,
// depth, click delegates, tweens that move values over their duration).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = new Color(1, 1, 1);
    public int depth;
}

public class UILabel : UIWidget
{
    public string text;
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UIPanel : MonoBehaviour
{
    public int depth;
}

/// <summary>
/// Calls onClick with its object when the object is clicked (the OnClick message).
/// </summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }

    void OnClick()
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }
}

/// <summary>
/// Scales its object to `pressed` while it is pressed (the OnPress message).
/// </summary>
public class UIButtonScale : MonoBehaviour
{
    public Vector3 hover;
    public Vector3 pressed;
    private Vector3 scale;

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            scale = transform.localScale;
            transform.localScale = new Vector3(scale.x * pressed.x, scale.y * pressed.y, scale.z * pressed.z);
        }
        else
        {
            transform.localScale = scale;
        }
    }
}

/// <summary>
/// Plays once from `from` to `to` over `duration` seconds, then disables itself.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1;
    private float factor;

    public void ResetToBeginning()
    {
        factor = 0;
        Sample(0);
    }

    public void PlayForward()
    {
        enabled = true;
    }

    void Update()
    {
        factor = duration > 0 ? factor + Time.deltaTime / duration : 1;
        if (factor >= 1)
        {
            factor = 1;
            enabled = false;
        }
        Sample(factor);
    }

    protected abstract void Sample(float factor);
}

/// <summary>
/// Fades the alpha of the widget on its object.
/// </summary>
public class TweenAlpha : UITweener
{
    public float from = 1;
    public float to = 1;

    protected override void Sample(float factor)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.color.a = from + (to - from) * factor;
        }
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float factor)
    {
        transform.localPosition = new Vector3(from.x + (to.x - from.x) * factor, from.y + (to.y - from.y) * factor, from.z + (to.z - from.z) * factor);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Sample(float factor)
    {
        transform.localScale = new Vector3(from.x + (to.x - from.x) * factor, from.y + (to.y - from.y) * factor, from.z + (to.z - from.z) * factor);
    }
}
