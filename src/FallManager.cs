/*
 * Moves falling elements cell by cell along queued grid paths and reports when all of them have
 * stopped. FallManager is a scene singleton that keeps one FallInfo per Element. Callers queue
 * target cells with AddFallElement, then StartFall or StartAllFall sets isFalling. Each Update
 * then steps every FallInfo until none moves, clears the map and invokes the stored drop-over
 * callback. FallInfo updates the board bookkeeping when a cell is queued and moves the sprite
 * later at an accelerating speed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FallManager : MonoBehaviour
{

    /// <summary>
    /// In units per second. A FallInfo adds Accelerated each frame it moves, up to MaxSpeed:
    /// starting from 100, the cap is reached after 36 moving frames (100 + 36 × 25 = 1000).
    /// </summary>
    public const float StartSpeed = 100f; //起始下落速度
    public const float Accelerated = 25f; //加速度
    public const float MaxSpeed = 1000f; //最大下落速度

    private static FallManager instance;

    private Dictionary<Element, FallInfo> FallElements = new Dictionary<Element, FallInfo>();


    private bool isFalling = false;

    private ProcessManager.VoidDelegate onDropOver;
    public static FallManager Instance
    {
        get { return instance; }
    }

    void OnDestroy()
    {
        FallElements.Clear();
        isFalling = false;
    }

	// Use this for initialization
	void Start () 
    {
        instance = this;
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (!isFalling)
        {
            return;
        }
        isFalling = false;
        // isFalling stays true if at least one element moved this frame; every FallInfo is still
        // stepped after one returns true.
        ICollection<FallInfo> list = FallElements.Values;
        foreach (FallInfo info in list)
        {
           if (info.CheckFall())
           {
               isFalling = true;
           }
        }
        
        if (!isFalling)
        {
            // Clearing discards the finished FallInfos, so each element's speed restarts at
            // StartSpeed in the next fall.
            if (FallElements.Count > 0)
            {
                FallElements.Clear();
            }

            if(onDropOver!=null)
            {
                // The callback is kept, but Update returns early until the next StartFall sets
                // isFalling, so it fires once per fall.
                onDropOver();
            }
        }
	}

    public void StartFall(ProcessManager.VoidDelegate dropOver)
    {
        isFalling = true;
        this.onDropOver = dropOver;

    }

    public void StartAllFall(ProcessManager.VoidDelegate dropOver)
    {
        // New elements are spawned after InitFalledPath, and each queues its own path before the
        // fall begins.
        GameControler.Instance.gamePanel.InitFalledPath();
        ElementSpawn.CreateFallElement();
        StartFall(dropOver);
    }

    public bool AddFallElement(Element element, int x, int y)
    {
        FallInfo info = GetFallInfo(element);
        if (info == null)
        {
            return false;
        }
        info.AddFallPath(x, y);
        return true;
    }

    public void AddFallElement(Element element,int[] end)
    {
        FallInfo info = GetFallInfo(element);
        if (info == null)
        {
            return;
        }
        // Only the first two entries are copied; null or shorter arrays are ignored.
        if (end != null && end.Length > 1)
        {
            info.AddFallPath(new int[] { end[0], end[1] });
        }

    }

    private FallInfo GetFallInfo(Element element)
    {
        if (element == null)
        {
            return null;
        }
        FallInfo info = null;
        if (FallElements.ContainsKey(element))
        {
            info = FallElements[element];
        }
        else
        {
            info = new FallInfo(element);
            FallElements.Add(element, info);
        }
        return info;

    }


}

class FallInfo
{
    private Element element;

    private float currSpeed;

    private List<int[]> elePath = new List<int[]>();

    /// <summary>
    /// A z of -1 means there is no current target; CheckFall loads the next queued cell when it
    /// sees this.
    /// </summary>
    private Vector3 endV3 = new Vector3(-1f, -1f, -1f);

    private FallInfo()
    {

    }

    public FallInfo(Element element)
    {
        currSpeed = FallManager.StartSpeed;

        this.element = element;
    }

    private void ChangeEndV3()//将坐标结点设置为下一个结点
    {
        int[] ep = elePath[0];
        elePath.RemoveAt(0);
        endV3 = GameControler.Instance.gamePanel.GetV3ByBagPos(ep[0], ep[1]);
    }

    private bool CheckFallPath(int[] end)
    {
        for (int i = 0, len = elePath.Count; i < len; i++)
        {
            int[] p = elePath[i];
            if (p[0] == end[0] && p[1] == end[1])
            {
                return true;
            }
        }
        return false;
    }


    public void AddFallPath(int x, int y)
    {
        AddFallPath(new int[] { x, y });
        
    }

    public void AddFallPath(int[] end)
    {
        // A cell already queued is skipped, so repeating a target adds nothing. The board records
        // the element at end when the cell is queued, before the sprite moves.
        if (!CheckFallPath(end))
        {
            elePath.Add(end);
            GameControler.Instance.gamePanel.SetGameObject(element.ObjIndex[0], element.ObjIndex[1]);
            GameControler.Instance.gamePanel.SetGameObject(end[0], end[1], element);
        }
    }


    public bool CheckFall()//检查是否可以下落
    {
        if (elePath.Count == 0 && endV3.z == -1)
        {
            return false;
        }
        if (endV3.z == -1)
        {
            ChangeEndV3();
        }

        // A destroyed element stops moving and counts as not falling.
        if (element.IsDestroy)
        {
            return false;
        }

        //是否到达坐标点
        if (endV3 == element.transform.localPosition)//到达了这个坐标
        {
            // On arrival, the next cell is loaded; if the queue is empty, the target is reset to
            // the -1 sentinel and MoveComplete runs once.
            if (elePath.Count == 0)
            {
                //所有目标点都已经到达
                endV3 = new Vector3(-1f, -1f, -1f);
                element.MoveComplete();
                return false;
            }
            else
            {
                ChangeEndV3();
            }
        }

        float speed = currSpeed * Time.deltaTime;
        // MoveTowards never overshoots, so the arrival check eventually matches. At 60 frames per
        // second the first step covers about 100 / 60 ≈ 1.67 units.
        element.transform.localPosition = Vector3.MoveTowards(element.transform.localPosition, endV3, speed);
        currSpeed += FallManager.Accelerated;

        if (currSpeed > FallManager.MaxSpeed)
        {
            currSpeed = FallManager.MaxSpeed;
        }

        return true;
    }
}
