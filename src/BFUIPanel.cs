/*
 * Base for modal panels that show and hide their own object together with a mask background and
 * record the state in isOpen; opening first closes the pet skill panel.
 */
using UnityEngine;

public class BFUIPanel : MonoBehaviour
{
    public MaskBgPanel MaskBg;

    protected bool isOpen = false;
    public bool IsOpen
    {
        get
        {
            return isOpen;
        }
    }

    public virtual void Open()
    {
        GameControler.Instance.petSkillPanel.Close();
        this.MaskBg.gameObject.SetActive(true);
        this.gameObject.SetActive(true);
        isOpen = true;
    }

    public virtual void Close()
    {
        this.gameObject.SetActive(false);
        this.MaskBg.gameObject.SetActive(false);
        isOpen = false;
    }
}
