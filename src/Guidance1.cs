/*
 * Runs an ordinary guidance as a list of step strings, asking GuidanceManager for a view for each
 * step and starting it. InitGuidance must succeed before StartGuidance, which shows the first
 * step. NextStep and LastStep move the cursor and swap in the matching view. EndGuidance destroys
 * the current view and resets the cursor, step count and step list.
 */
using UnityEngine;

/// <summary>
/// 引导 -- 普通引导
/// </summary>
public class Guidance1 : IGuidance
{
    // 引导界面
    private GuidanceView guidanceV;
    // 引导步骤[stepNo(string)]
    private string[] steps = null;
    // 当前引导步骤
    private int currStep = -1;
    // 最大步骤
    private int maxStep = -1;

    public Guidance1() 
    {
    }

    public GuidanceView guidanceView()
    {
        return guidanceV;
    }

    public bool IsCanHandle()
    {
        if (guidanceV == null)
        {
            return false;
        }
        return guidanceV.IsCanHandle();
    }

    public IGuidance InitGuidance(object obj)
    {
        // 设置步骤
        steps = obj as string[];
        // Returns null rather than this for a missing or empty step list, so the caller can tell
        // that no guidance was set up.
        if (steps == null)
        {
            return null;
        }
        // 设置最大步骤
        maxStep = steps.Length;
        if (maxStep ==0)
        {
            return null;
        }
        currStep = 0;

        return this;
    }

    public bool StartGuidance()
    {
        guidanceV=GuidanceManager.Instance.GetGuidanceV(steps[currStep]);
        guidanceV.StartGuidance();

        return true;
    }

    public bool NextStep()
    {
        currStep++;

        // Stepping past the last entry, for example to 3 on three steps, ends the whole guidance
        // through GuidanceManager instead of loading a view.
        if (currStep == steps.Length)
        {
            GuidanceManager.Instance.EndGuidance();

            return false;
        }
        
        guidanceV=GuidanceManager.Instance.GetGuidanceV(steps[currStep]);
        guidanceV.StartGuidance();

        return true;
    }
    public bool LastStep()
    {
        currStep--;

        if (currStep < 0)
        {
            return false;
        }

        guidanceV = GuidanceManager.Instance.GetGuidanceV(steps[currStep]);
        guidanceV.StartGuidance();

        return true;
    }

    public void EndGuidance()
    {
        if (guidanceV != null)
        {
            guidanceV.Destroy();
            guidanceV = null;
        }

        currStep = -1;
        maxStep = -1;
        steps = null;
    }

}
