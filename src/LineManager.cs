/*
 * Tracks the chain of elements the player is linking and the line views drawn between them.
 * ElementList maps each linked element to its place in the chain. AddOnLineItem and
 * RemoveOnLineItem grow and shrink the chain, draw or remove the LineView between neighbours,
 * update the scene's attack tally and play a pitched sound. The first link fires
 * FirstLineElementEvent. CancelAllLine and Destroy tear the chain down.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LineManager
{
    public delegate void FirstLineElement(Element element);

    public event FirstLineElement FirstLineElementEvent;


    /// <summary>
    /// The value is the chain length at insertion, so a chain built only by adds holds 0, 1, 2 and
    /// so on.
    /// </summary>
    public Dictionary<Element, int> ElementList = new Dictionary<Element, int>();

    public List<Element> ElementNotDel = new List<Element>();//存放可能大于10个的连线

    private Dictionary<string, LineView> lineMap = new Dictionary<string, LineView>();
    private LineManager()
    {

    }

    private static LineManager instance = null;
    public static LineManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LineManager();
            }
            return instance;
        }
    }

    public void Destroy()
    {
        // instance is nulled first, so the next Instance access builds a fresh manager while the
        // clears below still act on this one.
        instance = null;
        FirstLineElementEvent = null;
        CancelAllLine();
        ElementNotDel.Clear();
        ElementList.Clear();
        lineMap.Clear();
    }

    public int LineCount
    {
        get { return ElementList.Count; }
    }

    /// <summary>
    /// Searches linearly by value; the ContainsValue check lets a missing index return null early.
    /// </summary>
    public Element GetEleByIndex(int index)
    {
        if (!ElementList.ContainsValue(index))
        {
            return null;
        }
        ICollection<Element> eles = ElementList.Keys;
        foreach (Element e in eles)
        {
            if (ElementList[e] == index)
            {
                return e;
            }
        }
        return null;
    }

    public bool HasLined(Element element)
    {
        return ElementList.ContainsKey(element);
    }

    public void ConvertLineItem(Element obj1, Element obj2)
    {
        GamePanel gp = GameControler.Instance.gamePanel;
        int dep1 = obj1.Depth;
        int dep2 = obj2.Depth;

        // obj1's cell is copied before the first SetGameObject call, so obj2 lands on obj1's
        // original cell even if that call changes obj1.ObjIndex. The saved depths are restored
        // afterwards so each element keeps its own depth.
        int[] eleArr1 = new int[] { obj1.ObjIndex[0], obj1.ObjIndex[1] };
        gp.SetGameObject(obj2.ObjIndex, obj1);
        gp.SetGameObject(eleArr1, obj2);

        obj1.Depth = dep1;
        obj2.Depth = dep2;

        // Board positions swap either way, but chain indices swap only when both elements are
        // linked.
        if (!ElementList.ContainsKey(obj1) || !ElementList.ContainsKey(obj2))
        {
            return;
        }
        int index1 = ElementList[obj1];
        int index2 = ElementList[obj2];

        ElementList[obj1] = index2;
        ElementList[obj2] = index1;
    }

    public bool AddOnLineItem(Element prev, Element obj)
    {
        if (obj == null)
        {
            return false;
        }

        if (ElementList.ContainsKey(obj))
        {
            return false;
        }

        ItemView item = ItemViewManager.Instance.UsingItem;
        if (item != null && item.Item != null)
        {
            // The hammer and magic items both block linking while their item is selected.
            switch (item.Item.logic)
            {
                case Constants.ITEM_LOGIC_HAMMER:
                case Constants.ITEM_LOGIC_MAGIC:
                    return false;
            }
        }



        // The element is indexed before its line is drawn and its attack added, and the count
        // checks below see the new length.
        ElementList.Add(obj, ElementList.Count);
        GameControler.Instance.gamePanel.ObjOver = obj;
        AddLine(prev, obj);
        SceneManager.Instance.GameScene.AddElementATK(obj);
        // The first element sets the attack colour; after that, only links involving an
        // ElementConnect reset it, to the new element's colour.
        if (ElementList.Count == 1)
        {
            if (FirstLineElementEvent != null)
            {
                FirstLineElementEvent(obj);
            }
            ItemUseView.Instance.InitEleAttack(obj.GetColor());
        }
        else if (obj is ElementConnect || prev is ElementConnect)
        {
            ItemUseView.Instance.InitEleAttack(obj.GetColor());
        }

        LineSound();

        ShowOrHideLine();
        return true;
    }

    public bool RemoveOnLineItem(Element next, Element obj)
    {
        if (obj == null)
        {
            return false;
        }
        // Elements listed in ElementNotDel can never be unlinked here.
        if (ElementNotDel.IndexOf(obj) != -1)
        {
            return false;
        }
        if (ElementList.ContainsKey(obj))
        {
            ElementList.Remove(obj);
            RemoveLine(next.gameObject, obj.gameObject);
            if (obj is ElementConnect || next is ElementConnect)
            {
                ItemUseView.Instance.InitEleAttack(next.GetColor());
            }
            ShowOrHideLine();
            SceneManager.Instance.GameScene.DelElementATK(obj);
            LineSound();
            return true;
        }
        return false;
    }

    private void ShowOrHideLine()
    {
        int curCount = ElementList.Count;
        bool visiable = false;
        // Acts only at lengths 3 and 2: reaching three links shows every line, dropping to two
        // hides them, and any other length leaves visibility unchanged.
        if (curCount == 3)
        {
            visiable = true;
        }
        else if (curCount == 2)
        {
            visiable = false;
        }
        else
        {
            return;
        }
        ICollection<LineView> lineViews = lineMap.Values;
        foreach (LineView lv in lineViews)
        {
            lv.SetActive(visiable);
        }
    }

    public void CancelAllLine()
    {
        // Lines are destroyed first, then each linked element gets onCancel, then the map is
        // emptied.
        ClearAllLine();

        ICollection<Element> keys = ElementList.Keys;
        foreach (Element e in keys)
        {
            if (e != null)
            {
                e.onCancel();
            }
        }
        ElementList.Clear();
    }

    public void ClearAllLine()
    {
        ICollection<LineView> lines = lineMap.Values;
        foreach (LineView line in lines)
        {
            line.Destroy();
        }
        lineMap.Clear();
    }

    private void AddLine(Element start, Element end)
    {
        if (start == null || end == null || start == end)
        {
            return;
        }

        LineView lv = LineView.CreateLine(start, end);
        lineMap.Add(lv.name, lv);
    }

    private void RemoveLine(GameObject start, GameObject end)
    {
        if (start == null || end == null || start == end)
        {
            return;
        }
        // The key has to match the name LineView.CreateLine gives the line, since AddLine stores
        // lines under lv.name.
        string key = "line-" + start.name + "-" + end.name;
        if (lineMap.ContainsKey(key))
        {
            LineView lv = lineMap[key];
            lv.Destroy();

            lineMap.Remove(key);
        }
    }

    public void LineSound()
    {
        // Silent while an item is selected.
        if (ItemViewManager.Instance.UsingItem != null)
        {
            return;
        }
        Sound s = SoundManager.instance.getSound("ele_add");
        if (s != null)
        {
            // Pitch rises 0.1 per linked element, so one link plays at 1.0 and five at 1.4;
            // callers run this after changing the chain, so it reflects the new length.
            float pitch = 0.9f + 0.1f * ElementList.Count;
            s.Play(SceneManager.Instance.MainCamera.transform, 1f, pitch, false).Play();
        }
    }

}
