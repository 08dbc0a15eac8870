using UnityEngine;

public class UIStartStar : MonoBehaviour
{
    public GameObject innerStar;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// An empty star hides only the inner fill and keeps the outline.
    /// </summary>
    public void setEmpty(bool b)
    {
        if (b)
        {
            innerStar.SetActive(false);
        }
        else
        {
            innerStar.SetActive(true);
        }
    }
}
