/*
 * Logs input for testing. Each frame with a touch, it logs once. It then maps the first touch to
 * world space through the attached camera and logs "Hit!" when that point falls inside this
 * object's CircleCollider2D bounds. The gesture handlers and OnMouseOver only log.
 */
using System.Linq;
using UnityEngine;

public class EZTest : MonoBehaviour
{
    public EZTest()
    {

    }
    // Use this for initialization  
    void Start()
    {

    }

    // Update is called once per frame  
    void Update()
    {
        if (Input.touchCount > 0)
        {
            Debug.Log("ttt");
            Bounds bounds = GetComponent<CircleCollider2D>().bounds;
            if (bounds.Contains(camera.ScreenToWorldPoint(Input.GetTouch(0).position)))
            {
                Debug.Log("Hit!");
            }
        }
    }

    void OnMouseOver()
    {
        Debug.Log("OnMouseOver");
    }

    public void onTouchStart(Gesture gesture)
    {
        // Logs the object the gesture reports as picked, which may be null.
        Debug.Log("onTouchStart:" + gesture.pickObject);
    }

    public void onDrag(Gesture gesture)
    {
        Debug.Log("onDrag:" + gesture.pickObject); ;
    }

}
