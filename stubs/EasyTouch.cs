// Stand-in for EasyTouch 3.x: its static gesture events, raised by the host's touch command with a
// Gesture whose pickObject is the touched object.
using UnityEngine;

public class Gesture
{
    public GameObject pickObject;
    public Vector2 position;
    public EasyTouch.SwipeType swipe;
}

public class EasyTouch : MonoBehaviour
{
    public enum SwipeType { None, Left, Right, Up, Down, Other }
    public delegate void TouchStartHandler(Gesture gesture);
    public delegate void TouchDownHandler(Gesture gesture);
    public delegate void TouchUpHandler(Gesture gesture);
    public delegate void DragStartHandler(Gesture gesture);
    public delegate void DragHandler(Gesture gesture);
    public delegate void DragEndHandler(Gesture gesture);
    public delegate void SwipeStartHandler(Gesture gesture);
    public delegate void SwipeHandler(Gesture gesture);
    public delegate void SwipeEndHandler(Gesture gesture);

    public static event TouchStartHandler On_TouchStart;
    public static event TouchDownHandler On_TouchDown;
    public static event TouchUpHandler On_TouchUp;
    public static event DragStartHandler On_DragStart;
    public static event DragHandler On_Drag;
    public static event DragEndHandler On_DragEnd;
    public static event SwipeStartHandler On_SwipeStart;
    public static event SwipeHandler On_Swipe;
    public static event SwipeEndHandler On_SwipeEnd;

    /// <summary>A tap: touch start, down and up on the object (the host's touch command).</summary>
    public static void Tap(GameObject pickObject, Vector2 position)
    {
        Gesture g = new Gesture { pickObject = pickObject, position = position };
        if (On_TouchStart != null) On_TouchStart(g);
        if (On_TouchDown != null) On_TouchDown(g);
        if (On_TouchUp != null) On_TouchUp(g);
    }

    /// <summary>A drag by delta screen pixels: start, move, end.</summary>
    public static void Drag(Vector2 from, Vector2 delta)
    {
        SwipeType s = delta.y > 0 ? SwipeType.Up : delta.y < 0 ? SwipeType.Down : delta.x > 0 ? SwipeType.Right : SwipeType.Left;
        Gesture start = new Gesture { position = from, swipe = s };
        Gesture end = new Gesture { position = new Vector2(from.x + delta.x, from.y + delta.y), swipe = s };
        if (On_DragStart != null) On_DragStart(start);
        if (On_Drag != null) On_Drag(end);
        if (On_DragEnd != null) On_DragEnd(end);
    }
}
