// Stand-in for EasyTouch 3.x: its static gesture events, raised by the host's touch and drag commands with a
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

    /// <summary>A finger moved from one screen point to another in steps, a frame between them: touch start and
    /// down, then over an object the drag events and over nothing the swipe events, with the direction so far, then up.</summary>
    public static void Drag(GameObject pickObject, Vector2 from, Vector2 to, int steps, System.Action frame)
    {
        Gesture g = new Gesture { pickObject = pickObject, position = from };
        if (On_TouchStart != null) On_TouchStart(g);
        if (On_TouchDown != null) On_TouchDown(g);
        if (pickObject != null) { if (On_DragStart != null) On_DragStart(g); }
        else if (On_SwipeStart != null) On_SwipeStart(g);
        for (int i = 1; i <= steps; i++)
        {
            frame();
            float k = (float)i / steps;
            Vector2 d = new Vector2((to.x - from.x) * k, (to.y - from.y) * k);
            g = new Gesture { pickObject = pickObject, position = new Vector2(from.x + d.x, from.y + d.y) };
            g.swipe = Mathf.Abs(d.y) >= Mathf.Abs(d.x) ? (d.y > 0 ? SwipeType.Up : SwipeType.Down) : d.x > 0 ? SwipeType.Right : SwipeType.Left;
            if (pickObject != null) { if (On_Drag != null) On_Drag(g); }
            else if (On_Swipe != null) On_Swipe(g);
        }
        if (pickObject != null) { if (On_DragEnd != null) On_DragEnd(g); }
        else if (On_SwipeEnd != null) On_SwipeEnd(g);
        if (On_TouchUp != null) On_TouchUp(g);
    }
}
