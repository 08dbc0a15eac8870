/*
 * Panel that shows the message given to init; the parameter must be a string.
 */
using UnityEngine;

public class AppTipPanel : AppPanel
{
    public UILabel label;
    
    void Start()
    {
    }

    void Update()
    {
    }
    
    public override void init(object param)
    {
        label.text = (string)param;
    }
}
