/*
 * Turns nearby board elements into the handle element of this convertor's own colour while the
 * convertor sits in a drawn line, and undoes the change when the line is broken or cancelled.
 * SetData loads the pet star for this element's id and parses its skillArea into relative offsets.
 * onLineConnect then walks those offsets from ObjIndex and records each changed element in
 * convertorList. The static ConvertorMap counts how many convertors hold each element, so only the
 * first one spreads the change and only the last to let go reverts it through clearConvert.
 */
using System.Collections.Generic;
using Data;
using UnityEngine;

public class ElementConvertor : Element
{
    public const int TYPE = 6;

	/// <summary>
	/// 转化锁存储表
	/// 若转换元素 和 固定有转化的元素相同，则 转化数加一移除转换器可转化时，转化元素数减一，当转化器转化数到 0 时，移除锁定转化
	/// 解决其他转化器未移除，离开并不可转化时，转化错乱
	/// </summary>
	public static Dictionary<Element, int> ConvertorMap = new Dictionary<Element, int>();

    /// <summary>
    /// 被转换元素数据
    /// </summary>
    private Data.Element convertorData;

    /// <summary>
    /// 转化属性范围
    /// </summary>
    private List<int[]> skillArea = new List<int[]>();

    /// <summary>
    /// 已转化列表
    /// </summary>
    private List<Element> convertorList = new List<Element>();

    /// <summary>
    /// 设置元素等级数据
    /// </summary>
    public override void SetElementStar(PetStar petStar)
    {
        // Cleared first so that a null star leaves the convertor with no area, not a stale one
        // left from earlier data.
        skillArea.Clear();

        if (petStar == null)
        {
            return;
        }

        // skillArea is a comma list of x_y pairs, for example "1_0,-1_0" gives the offsets {1,0}
        // and {-1,0}; each pair must hold two integers for int.Parse.
        string[] area = petStar.skillArea.Split(',');
        for (int i = 0; i < area.Length; i++)
        {
            int[] point = new int[2];
            string[] temp = area[i].Split('_');
            point[0] = int.Parse(temp[0]);
            point[1] = int.Parse(temp[1]);
            skillArea.Add(point);
        }
    }
	/// <summary>
	/// Picks the star whose skillArea sets the range: the in-scene pet of this colour if it belongs
	/// to this element id, otherwise the player's owned pet for the id, otherwise the default star
	/// for the id.
	/// </summary>
	private void InitScope()
	{
		if(Data == null)return;

		PetStar targetStar = null;
		PetView petView = SceneManager.Instance.GameScene.GetPetByColor(GetColor());
		if((petView != null) && (petView.PetStar.elementId == Data.id))
		{
			targetStar = petView.PetStar;
		}
		else
		{
			MyPet myPet = GameService.Instance.PetService.selectMyPetByElementId(Data.id);
			if(myPet == null)
			{
				targetStar = PetStarData.getByElementIdAndStar(Data.id);
			}
			else
			{
				targetStar = PetStarData.get(myPet.petStarId);
			}
		}

		SetElementStar(targetStar);
		// ATK is zeroed after the star is applied, so the convertor carries 0 whatever star was
		// loaded.
		ATK = 0;
	}
    public override void SetData(object obj)
    {
        base.SetData(obj);
        // InitScope reads Data and returns early while it is null, so it runs after base.SetData.
        InitScope();
    }

    /// <summary>
    /// 被转化为的物体
    /// </summary>
    private Data.Element ConvertorData
    {
        get
        {
            if (convertorData == null)
            {
                // Resolved on first use and then cached; the colour is read at that moment only.
                convertorData = ElementData.getElementByTypeColor(ElementHandle.TYPE, GetColor());
            }

            return convertorData;
        }
    }

    /// <summary>
    /// 按下物体 判断连线
    /// </summary>
    /// <param name="isPress"></param>
    public override void OnPress(bool isPress)
    {
        if (isPress)
        {
            if (GameControler.Instance.gamePanel.PressObj()&& GameControler.Instance.gamePanel.PressNum>1)
            {
                OnDragOver();
            }
        }
        else
        {
            // On release, the line is removed only if PressOver accepts and at least one press was
            // counted.
            if (GameControler.Instance.gamePanel.PressOver())
            {
                if (GameControler.Instance.gamePanel.PressNum > 0)
                {
                    onLineRemove();
                }
            }
        }
    }

    /// <summary>
    /// 连接元素
    /// </summary>
    /// <param name="prev">被连接的元素</param>
    /// <returns></returns>
    public override bool onLineConnect(Element prev)
    {
        //判断点击位置是否已经连线
        if (prev == this)
        {
            return false;
        }
        //判断点击颜色是否能够连线
        if (!IsCanLineByColor(prev.GetColor()))
        {
            return false;
        }
        //判断物体之间是否形成环线
        if( !GameControler.Instance.gamePanel.IsRound(prev,this))
        {
            return false;
        }

        //判断物体之间是否是直线
        if (!GameControler.Instance.gamePanel.IsLine(prev, this))
        {
            return false;
        }

        // Conversion, highlight and rubbing run only after LineManager accepts the link, so a
        // rejected link changes nothing on the board.
        bool add = LineManager.Instance.AddOnLineItem(prev, this);
        if (!add)
        {
            return false;
        }

        ConvertorElement();

        HoverObj();

        RubOrUnRubElement(true);

        base.onLineConnect(prev);
        return true;
    }

    /// <summary>
    /// 断开连接元素
    /// </summary>
    /// <param name="next">被断开连接的元素</param>
    /// <returns></returns>
    public override bool onLineRemove(Element next)
    {
        // Conversions are reverted only when the base removal succeeds.
        if (base.onLineRemove(next))
        {
            clearConvert();
            return true;
        }
        return false;
    }

    /// <summary>
    /// 取消轨迹中的所有元素
    /// </summary>
    public override void onCancel()
    {
        base.onCancel();
        clearConvert();
    }

    /// <summary>
    /// 转化元素
    /// </summary>
    private void ConvertorElement()
    {
        GamePanel gamePanel = GameControler.Instance.gamePanel;

        for (int i = 0; i < skillArea.Count; i++)
        {
            int[] area = skillArea[i];
            //area 是 下次连线判定变化的 坐标，此处还原成 绝对坐标（左下角 0，0）
            Element ele = gamePanel.GetElement(area[0] + ObjIndex[0], area[1] + ObjIndex[1]);
            // Empty cells, the convertor itself and elements whose data forbids conversion are
            // passed over.
            if (ele == null || ele == this || !ele.Data.canBeConvert)
            {
                continue;
            }

            // Selected elements and elements already of the target colour are neither converted
            // nor counted.
            if (!ele.IsSelect && ele.GetColor() != ConvertorData.color)
            {
                convertorList.Add(ele);
				// An element already held by another convertor only has its count raised; the
				// spread and the attack refresh run once, when the first convertor takes it.
				if (ConvertorMap.ContainsKey(ele))
				{
					ConvertorMap[ele]++;
				}
				else
				{
					ConvertorMap.Add(ele, 1);
                    ele.onConvertorSpread(ConvertorData, true);
                    //更新显示战斗力
                    ItemUseView.Instance.InitEleAttack(ele, true);
				}				
			}
        }
    }

	/// <summary>
	/// Lowers the count of each element this convertor took; when the count reaches 0, or the
	/// element is missing from the map, the lock is dropped and onConvertorRemove reverts it. For
	/// example, a count of 2 becomes 1 and the element stays converted for the other convertor.
	/// </summary>
	private void clearConvert()
	{
		for (int i = 0; i < convertorList.Count; i++)
		{
			Element ele = convertorList[i];
			int num = 0;
			if (ConvertorMap.ContainsKey(ele))
			{
				num = ConvertorMap[ele] - 1;
				if (num < 1)
				{
					num = 0;
					ConvertorMap.Remove(ele);
                    //更新显示战斗力
                    ItemUseView.Instance.InitEleAttack(ele, false);
				}
				else
				{
					ConvertorMap[ele] = num;
				}
			}

			if (num == 0)
			{
				ele.IsLockConvertor = false;
				ele.onConvertorRemove(null);
			}
		}
		// Emptied so that a second call does not lower the same counts again.
		convertorList.Clear();
	}

    public override void MoveComplete()
    {

    }
}
