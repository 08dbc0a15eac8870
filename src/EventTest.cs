/*
 * Tests multicast event behavior once, in Start. Five subscriptions of the same handler make one
 * invocation log five times. Six removals then clear the handler, because removing a handler that
 * is no longer in the list does nothing.
 */
using UnityEngine;

public class EventTest : MonoBehaviour
{
    public EventTest()
    {

    }
    public delegate void TestEvent();

    public event TestEvent testEvent;

    // Use this for initialization  
    void Start()
    {
        testEvent += test;
        testEvent += test;
        testEvent += test;
        testEvent += test;
        testEvent += test;
        testEvent();

        Debug.Log("=====================");

        testEvent -= test;
        testEvent -= test;
        testEvent -= test;
        testEvent -= test;
        testEvent -= test;
        testEvent -= test;

        testEvent += test;
        // After the clear and a single re-add, this call logs only once.
        testEvent();
    }

    // Update is called once per frame  
    void Update()
    {

    }

    void test()
    {
        Debug.Log("test..................");
    }
}
