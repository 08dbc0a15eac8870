/*
 * Exit confirmation panel: OK quits the application, and Cancel removes the panel through
 * closeAppPanel.
 */
using UnityEngine;

public class AppExitPanel : AppPanel
{
    void Start()
    {
    }

    void Update()
    {
    }
  
    public void onClickOK()
    {
        Application.Quit();
    }

    public void onClickCancel()
    {
        close();
    }
    
    public void close()
    {
        closeAppPanel();
    }
}
