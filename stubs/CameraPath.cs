// Stand-in for the CameraPath plug-in: a path of points whose animator plays, pauses, stops and
// seeks along it, moving its camera, and calls each event's method by name (with its argument)
// on its target as the percent passes the event.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// CameraPathAnimator adds speed times the frame time to its percentage in Update and moves
/// animationObject to CameraPath.GetPathPosition, a straight-line blend between event points
/// ordered by percent. It then fires each Call event whose percent lies after the old value and at
/// or before the new one, so an event placed at exactly 0 never fires.
/// </summary>
public class CameraPathPoint : MonoBehaviour
{
    public float percent;
    public Vector3 worldPosition { get { return transform.position; } }
}

public class CameraPathEvent : CameraPathPoint
{
    public enum Types { Broadcast, Call }
    public enum ArgumentTypes { None, Float, Int, String }
    public Types type;
    public ArgumentTypes argumentType;
    public GameObject target;
    public string methodName;
    public string methodArgument;

    public void Fire()
    {
        if (type != Types.Call || target == null || string.IsNullOrEmpty(methodName)) return;
        object arg = argumentType == ArgumentTypes.String ? methodArgument
            : argumentType == ArgumentTypes.Int ? (object)int.Parse(methodArgument)
            : argumentType == ArgumentTypes.Float ? (object)float.Parse(methodArgument, System.Globalization.CultureInfo.InvariantCulture) : null;
        target.SendMessage(methodName, arg, SendMessageOptions.DontRequireReceiver);
    }
}

public class CameraPathPointList : MonoBehaviour
{
    public List<CameraPathEvent> points = new List<CameraPathEvent>();
    public int realNumberOfPoints { get { return points.Count; } }
}

public class CameraPathEventList : CameraPathPointList
{
    public CameraPathEvent this[int index] { get { return points[index]; } }
}

public class CameraPath : MonoBehaviour
{
    [SerializeField] CameraPathEventList mEventList;
    /// <summary>The path's events, kept in a list component beside it.</summary>
    public CameraPathEventList eventList
    {
        get { return mEventList != null ? mEventList : (mEventList = GetComponents<CameraPathEventList>().FirstOrDefault() ?? gameObject.AddComponent<CameraPathEventList>()); }
        set { mEventList = value; }
    }
    public int realNumberOfPoints { get { return eventList == null ? 0 : eventList.realNumberOfPoints; } }
    public float DeNormalisePercentage(float normalisedPercent) { return normalisedPercent; }

    /// <summary>The position at a percent, between the points in order.</summary>
    public Vector3 GetPathPosition(float percent)
    {
        List<CameraPathEvent> p = eventList.points;
        if (p.Count == 0) return transform.position;
        if (percent <= p[0].percent) return p[0].worldPosition;
        for (int i = 1; i < p.Count; i++)
            if (percent <= p[i].percent)
            {
                float f = (percent - p[i - 1].percent) / (p[i].percent - p[i - 1].percent);
                return p[i - 1].worldPosition + (p[i].worldPosition - p[i - 1].worldPosition) * f;
            }
        return p[p.Count - 1].worldPosition;
    }
}

public class CameraPathAnimator : MonoBehaviour
{
    public CameraPath cameraPath;
    public Transform animationObject;
    /// <summary>The part of the path covered in a second.</summary>
    public float speed = 0.5f;
    public bool isPlaying { get; private set; }
    public float percentage { get; private set; }

    CameraPath Path { get { return cameraPath != null ? cameraPath : GetComponent<CameraPath>(); } }

    public void Play() { isPlaying = true; }
    public void Pause() { isPlaying = false; }
    public void Stop() { isPlaying = false; percentage = 0; }
    public void Seek(float value) { percentage = Mathf.Clamp01(value); Move(); }

    void Move()
    {
        if (animationObject != null && Path != null) animationObject.position = Path.GetPathPosition(percentage);
    }

    void Update()
    {
        if (!isPlaying) return;
        float before = percentage;
        percentage = Mathf.Clamp01(percentage + speed * Time.deltaTime);
        Move();
        if (percentage >= 1f) isPlaying = false;
        CameraPath path = Path;
        if (path == null) return;
        foreach (CameraPathEvent e in path.eventList.points.ToArray())
            if (e.percent > before && e.percent <= percentage) e.Fire();
    }
}
