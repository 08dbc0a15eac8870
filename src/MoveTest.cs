using UnityEngine;

public class MoveTest : MonoBehaviour
{

    public Transform target;
    float speed=0.2f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // speed rises by 0.1 on every frame, so the movement speeds up with frame count, not with
        // time.
        float step = speed * Time.deltaTime;
        
        transform.position = Vector3.MoveTowards(transform.position, target.position, step);

        speed += 0.1f;
    }
}
