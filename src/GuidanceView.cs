/*
 * Base for guidance views: subclasses implement both StartGuidance forms and may override
 * visibility, the IsCanHandle check and viewId. By default a view cannot handle and reports id -1.
 */
using UnityEngine;

public abstract class GuidanceView : MonoBehaviour
{

    public abstract void StartGuidance(string stepData);

    public abstract void StartGuidance();

    public virtual void Destroy()
    {
        Destroy(gameObject);
    }

    public virtual void Visiable(bool visiable)
    {
        gameObject.SetActive(visiable);
    }

    /// <summary>
    /// 知识考察引导判定
    /// </summary>
    /// <returns></returns>
    public virtual bool IsCanHandle()
    {
        return false;
    }

    public virtual int viewId
    {
        get { return -1; }
    }
}
