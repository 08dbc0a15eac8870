/*
 * Holds tutorial step strings per level and drives the single active guidance. InitGuidance looks
 * up the level's steps and, if any exist, builds and starts a Guidance1 from them. GetGuidanceV
 * turns one step string into a shown GuidanceView. EndGuidance stops the guidance and re-enables
 * the item views and pet-skill panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuidanceManager
{
    private static GuidanceManager instance;

    private Dictionary<int, string[]> guidanceMap = new Dictionary<int, string[]>();

    private IGuidance iGuidance;

    private bool isGuidance;

    private GuidanceManager()
    {
        guidanceMap.Add(1, new string[] { "1:2_4+2_5+2_6", "1:3_3+3_4+2_5+2_6", "2:"});
        guidanceMap.Add(2, new string[] { "1:2_3+3_4+4_5+3_6+4_7" });
        guidanceMap.Add(4, new string[] { "1:0_5+1_5+2_5"});
        guidanceMap.Add(6, new string[] { "1:3_5+2_5" });
        // In C# the literal 003 is the decimal key 3.
        guidanceMap.Add(003, new string[] { "3:2004_1_道具战斗很有帮助呦，这个拿去赶快试试吧~", "4:0+1+2004+70_0", "4:0+2+3_5+50_0", "4:0+2+4_6+50_0", "1:1_5+2_6+3_5+4_4+3_3", "1:6_4+5_5+4_6+3_7+2_8" });
    }



    public static GuidanceManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GuidanceManager();
            }
            return instance;
           
        }
    }

    public bool IsGuidance
    {
        get { return isGuidance; }
    }

    public IGuidance IGuidance
    {
        get { return iGuidance; }
    }

    public GuidanceView GetGuidanceV(string stepStr)
    {

        // The part before the first ':' is the view id, and only the text up to any next ':' is
        // passed on as the step.
        string[] steps = stepStr.Split(':');
        int viewId = int.Parse(steps[0]);
        GuidanceView guideView = null;
        // An existing view with the same id is reused; a view with a different id is destroyed
        // before a new one is instantiated from the resource for viewId.
        if (iGuidance != null && iGuidance.guidanceView() != null)
        {
            if (iGuidance.guidanceView().viewId == viewId)
            {
                guideView = iGuidance.guidanceView();
            }
            else
            {
                iGuidance.guidanceView().Destroy();
            }
        }
        if (guideView == null)
        {
            GameObject guideObj = GameObject.Instantiate(ResourceManager.GetGuidanceRes(viewId)) as GameObject;
            guideView = guideObj.GetComponent<GuidanceView>();
        }
        guideView.StartGuidance(steps[1]);
        return guideView;
    }

    private IGuidance GetGuidance(int level)
    {
        if (!guidanceMap.ContainsKey(level))
        {
            return null;
        }
        return new Guidance1().InitGuidance(guidanceMap[level]);
    }

    public void InitGuidance(int level)
    {
        // Reset first, so a level with no entry leaves IsGuidance false.
        isGuidance = false;
        iGuidance = GetGuidance(level);
        if (iGuidance == null)
        {
            return;
        }
        iGuidance.StartGuidance();
        isGuidance = true;

    }

    public void EndGuidance()
    {
        if (iGuidance != null)
        {
            iGuidance.EndGuidance();
            iGuidance = null;
        }

        // The item views and pet-skill panel are re-enabled even when no guidance was active.
        isGuidance = false;
        ItemViewManager.Instance.EnableItemView(true);
        GameControler.Instance.petSkillPanel.EnabledPSP(true);
    }
}
