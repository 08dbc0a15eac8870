/*
 * Payment-choice panel derived from AppPanel; close removes it through the shared closeAppPanel.
 */
using UnityEngine;

public class AppPayChoosePanel : AppPanel
{
    void Start()
    {
    }

    void Update()
    {
    }
    
    public void onClickYD()
    {
    }

    public void onClickLT()
    {
    }

    public void onClickDX()
    {
    }
    
    public void close()
    {
        closeAppPanel();
    }
}
