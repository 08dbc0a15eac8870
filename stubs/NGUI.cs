// Stand-in for NGUI 3.x (widgets, panels, tweens, grid, scroll view, spring panel, event listener):
// widgets hold their values, tweens run over frames and call their onFinished delegates, UIGrid lays
// its children out, SpringPanel moves its panel. Nothing is drawn; the host's commands send NGUI's
// messages (OnClick, OnPress, OnDragOver) to objects.
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();
    readonly Callback callback;
    readonly MonoBehaviour target;
    readonly string methodName;
    public bool oneShot;

    public EventDelegate(Callback call) { callback = call; }
    public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

    public void Execute()
    {
        if (callback != null) callback();
        else if (target != null) Engine.Send(target, methodName, null);
    }

    public override bool Equals(object obj)
    {
        EventDelegate d = obj as EventDelegate;
        if (d == null) return false;
        if (callback != null) return Equals(callback, d.callback);
        return ReferenceEquals(target, d.target) && methodName == d.methodName;
    }
    public override int GetHashCode() { return callback != null ? callback.GetHashCode() : (methodName ?? "").GetHashCode(); }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToArray())
        {
            d.Execute();
            if (d.oneShot) list.Remove(d);
        }
    }
}

public static class NGUIMath
{
    /// <summary>The distance a spring moves in deltaTime; the velocity decays by the strength.</summary>
    public static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
    {
        float keep = (float)Math.Pow(Math.Max(0f, 1f - strength * 0.001f), deltaTime * 1000f);
        Vector3 offset = velocity * deltaTime;
        velocity = velocity * keep;
        return offset;
    }
    /// <summary>
    /// Uses the closed form 1 − e^(−strength·deltaTime). NGUI instead caps deltaTime at one second
    /// and applies a lerp by strength·0.001 once per millisecond, which gives nearly the same
    /// value. For strength 10 and deltaTime 0.1, this stub gives about 0.632 and NGUI gives 1 −
    /// 0.99^100 ≈ 0.634.
    /// </summary>
    public static float SpringLerp(float strength, float deltaTime)
    {
        return Mathf.Clamp01(1f - (float)Math.Pow(Math.E, -strength * deltaTime));
    }
}

public static class NGUITools
{
    public static Vector2 screenSize { get { return new Vector2(Screen.width, Screen.height); } }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = prefab == null ? new GameObject() : (GameObject)UnityEngine.Object.Instantiate(prefab);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static Camera FindCameraForLayer(int layer)
    {
        foreach (GameObject go in Engine.Roots())
            foreach (Camera c in go.GetComponentsInChildren<Camera>()) if (c.gameObject.layer == layer) return c;
        return UnityEngine.Object.FindObjectOfType<Camera>();
    }
}

public abstract class UIRect : MonoBehaviour
{
    public GameObject cachedGameObject { get { return gameObject; } }
    public Transform cachedTransform { get { return transform; } }
    public abstract float alpha { get; set; }
    public void ParentHasChanged() { }
    public virtual void SetRect(float x, float y, float width, float height) { transform.localPosition = new Vector3(x, y); }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
    public Color color = Color.white;
    public int depth;
    public int width = 100, height = 100;
    public Pivot pivot = Pivot.Center;
    public override float alpha { get { return color.a; } set { color.a = value; } }
    public Vector2 localSize { get { return new Vector2(width, height); } }
    /// <summary>
    /// This stub puts the transform at (x, y) and truncates the size to int. NGUI's
    /// UIWidget.SetRect instead treats x and y as the rectangle's bottom-left corner, shifts the
    /// position by the pivot and rounds width and height. For a Center pivot and (0, 0, 100, 50),
    /// NGUI puts the widget at (50, 25) and this stub at (0, 0).
    /// </summary>
    public override void SetRect(float x, float y, float width, float height)
    {
        base.SetRect(x, y, width, height);
        this.width = (int)width;
        this.height = (int)height;
    }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    /// <summary>A property, as in NGUI: the host sets typed text through set_text.</summary>
    public string text { get { return mText; } set { mText = value ?? ""; } }
    public Color gradientTop = Color.white, gradientBottom = Color.white;
    public int fontSize = 20;
}

public class UISpriteData
{
    public string name;
    public int width, height;
}

public class UIAtlas : MonoBehaviour { }

public abstract class UIBasicSprite : UIWidget
{
    public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;
    public string spriteName = "";
    /// <summary>
    /// Builds the data from the sprite name and the widget's own size and never returns null. NGUI
    /// looks the name up in the atlas and returns null when the atlas has no such sprite.
    /// </summary>
    public UISpriteData GetAtlasSprite() { return new UISpriteData { name = spriteName, width = width, height = height }; }
    /// <summary>
    /// Does nothing here. In NGUI this resizes the widget to the sprite's pixel size.
    /// </summary>
    public void MakePixelPerfect() { }
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
}

public class UIPanel : UIRect
{
    float mAlpha = 1f;
    public int depth;
    public int sortingOrder;
    public Vector2 clipSize = new Vector2(Screen.width, Screen.height);
    public override float alpha { get { return mAlpha; } set { mAlpha = value; } }
    public Vector3[] worldCorners
    {
        get
        {
            Vector3 p = transform.position, s = transform.lossyScale;
            float w = clipSize.x / 2 * s.x, h = clipSize.y / 2 * s.y;
            return new[] { p + new Vector3(-w, -h), p + new Vector3(-w, h), p + new Vector3(w, h), p + new Vector3(w, -h) };
        }
    }
}

public class UICamera : MonoBehaviour
{
    public static Camera mainCamera
    {
        get
        {
            UICamera ui = UnityEngine.Object.FindObjectOfType<UICamera>();
            return ui != null ? ui.GetComponent<Camera>() : Camera.main;
        }
    }
}

public class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer { }

public class UIButton : UIButtonColor
{
    public string hoverSprite, pressedSprite;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    bool mEnabled = true;
    string mNormal;

    /// <summary>A disabled button's collider is off, so it gets no clicks; a button whose component is off counts as disabled.</summary>
    public bool isEnabled
    {
        get { return mEnabled && enabled; }
        set
        {
            mEnabled = value;
            Collider c = gameObject.GetComponent<Collider>();
            if (c != null) c.enabled = value;
        }
    }
    public string normalSprite
    {
        get { return mNormal; }
        set
        {
            mNormal = value;
            UISprite s = gameObject.GetComponent<UISprite>();
            if (s != null) s.spriteName = value;
        }
    }
    void OnClick() { if (isEnabled) EventDelegate.Execute(onClick); }
}

public class UIToggle : UIWidgetContainer
{
    static readonly List<UIToggle> toggles = new List<UIToggle>();
    public static UIToggle current;
    /// <summary>Toggles of one group (other than 0) are radio buttons: turning one on turns the others off.</summary>
    public int group;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] bool mValue;

    void Awake() { toggles.Add(this); }
    void OnDestroy() { toggles.Remove(this); }

    public bool value
    {
        get { return mValue; }
        set
        {
            if (mValue == value) return;
            if (value && group != 0)
                foreach (UIToggle t in toggles.ToArray()) if (t != this && t.group == group) t.value = false;
            mValue = value;
            UIToggle before = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = before;
        }
    }

    /// <summary>A click turns the toggle over; one of a group stays on until another is turned on.</summary>
    void OnClick() { if (group == 0 || !mValue) value = !mValue; }
}

public class UIInput : MonoBehaviour
{
    public UILabel label;
    string mValue = "";
    /// <summary>The typed text, which the input's label shows.</summary>
    public string value { get { return mValue; } set { mValue = value ?? ""; if (label != null) label.text = mValue; } }
}

public class UIProgressBar : UIWidgetContainer
{
    public UIWidget foregroundWidget;
    float mValue = 1f;
    public float value
    {
        get { return mValue; }
        set
        {
            mValue = Mathf.Clamp01(value);
            UIBasicSprite s = foregroundWidget as UIBasicSprite;
            if (s != null) s.fillAmount = mValue;
        }
    }
}

public class UISlider : UIProgressBar { }

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public VoidDelegate onClick;
    public BoolDelegate onPress;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener l = go.GetComponent<UIEventListener>();
        return l ?? go.AddComponent<UIEventListener>();
    }
    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
    public delegate void OnDragNotification();
    public Movement movement = Movement.Horizontal;
    public float momentumAmount = 35f;
    public OnDragNotification onDragStarted, onDragFinished;
    Vector3 mMomentum;
    bool mPressed;

    public UIPanel panel { get { return gameObject.GetComponent<UIPanel>(); } }
    public bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; } }
    public bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted; } }
    public Vector3 currentMomentum { get { return mMomentum; } set { mMomentum = value; } }

    public void Press(bool pressed)
    {
        if (pressed == mPressed) return;
        mPressed = pressed;
        if (pressed) { mMomentum = Vector3.zero; if (onDragStarted != null) onDragStarted(); }
        else if (onDragFinished != null) onDragFinished();
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);
    public OnCenterCallback onCenter;
    public GameObject centeredObject { get; private set; }

    /// <summary>Centres on the target (nothing is drawn, so nothing moves) and reports it.</summary>
    public void CenterOn(Transform target)
    {
        if (target == null) return;
        centeredObject = target.gameObject;
        if (onCenter != null) onCenter(centeredObject);
    }
}

public class UIGrid : UIWidgetContainer
{
    public enum Arrangement { Horizontal, Vertical }
    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f, cellHeight = 200f;
    public bool hideInactive = true;

    void Start() { Reposition(); }

    /// <summary>Lays the (active) children out in cells, line by line.</summary>
    public void Reposition()
    {
        int x = 0, y = 0;
        foreach (Transform t in transform)
        {
            if (hideInactive && !t.gameObject.activeSelf) continue;
            t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z)
                : new Vector3(cellWidth * y, -cellHeight * x, t.localPosition.z);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; y++; }
        }
    }
}

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();
    public Vector3 target;
    public float strength = 10f;
    public OnFinished onFinished;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>() ?? go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        Vector3 before = transform.localPosition;
        Vector3 after = before + (target - before) * NGUIMath.SpringLerp(strength, Time.deltaTime);
        if (Vector3.SqrMagnitude(after - target) < 0.01f)
        {
            after = target;
            enabled = false;
        }
        transform.localPosition = after;
        if (!enabled && onFinished != null) onFinished();
    }
}

public abstract class UITweener : MonoBehaviour, IPlaceholderDisabled
{
    public enum Style { Once, Loop, PingPong }
    public static UITweener current;
    public Style style = Style.Once;
    public float duration = 1f;
    public float delay;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float mFactor, mAmountPerDelta = 1f, mStartTime;
    bool mStarted;

    public float tweenFactor { get { return mFactor; } }
    float amountPerDelta { get { return duration > 0 ? Math.Sign(mAmountPerDelta) / duration : 1000f * Math.Sign(mAmountPerDelta); } }

    public void AddOnFinished(EventDelegate del) { if (!onFinished.Contains(del)) onFinished.Add(del); }
    public void RemoveOnFinished(EventDelegate del) { onFinished.Remove(del); }
    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }
    public void Play(bool forward)
    {
        mAmountPerDelta = forward ? 1f : -1f;
        enabled = true;
    }
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mAmountPerDelta < 0 ? 1f : 0f;
        Sample(mFactor, false);
    }

    void Update()
    {
        if (!mStarted) { mStarted = true; mStartTime = Time.time + delay; }
        if (Time.time < mStartTime) return;
        mFactor += amountPerDelta * Time.deltaTime;
        if (style == Style.Loop && mFactor > 1f) mFactor -= (float)Math.Floor(mFactor);
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 2f - mFactor; mAmountPerDelta = -mAmountPerDelta; }
            else if (mFactor < 0f) { mFactor = -mFactor; mAmountPerDelta = -mAmountPerDelta; }
        }
        if (style == Style.Once && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            mStarted = false;
            current = this;
            EventDelegate.Execute(onFinished);
            current = null;
        }
        else Sample(mFactor, false);
    }

    /// <summary>
    /// The factor reaches OnUpdate unchanged, so every tween here moves linearly. NGUI passes the
    /// factor through the tweener's animationCurve, whose default eases in and out, so the
    /// in-between values differ while the end values match.
    /// </summary>
    void Sample(float factor, bool isFinished) { OnUpdate(factor, isFinished); }
    protected abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void OnUpdate(float f, bool isFinished) { transform.localPosition = from * (1f - f) + to * f; }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void OnUpdate(float f, bool isFinished) { transform.localScale = from * (1f - f) + to * f; }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    protected override void OnUpdate(float f, bool isFinished)
    {
        foreach (Component c in gameObject.GetComponents<UIRect>()) ((UIRect)c).alpha = from * (1f - f) + to * f;
    }
}
