/*
 * Base for overlay panels: each one registers itself as App.currentAppPanel on Awake and
 * unregisters when it is closed.
 */
using UnityEngine;

public class AppPanel : MonoBehaviour
{
    void Awake()
    {
        App.currentAppPanel = this;
    }

    public virtual void init(object param)
    {
    }

    public virtual void closeAppPanel()
    {
        Destroy(gameObject);
        App.currentAppPanel = null;
    }
}
