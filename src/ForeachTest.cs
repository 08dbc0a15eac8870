using UnityEngine;

/// <summary>
/// Empty test behaviour with no logic.
/// </summary>
public class ForeachTest : MonoBehaviour
{
    public ForeachTest()
    {
        
    }
    // Use this for initialization  
    void Start()
    {

    }

    // Update is called once per frame  
    void Update()
    {
        
    }
}
