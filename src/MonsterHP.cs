/*
 * Shows a monster's HP bar above its head and previews the damage of the chain being drawn. Each
 * added or removed element changes atk. The Atk setter multiplies it by the current bomb tier into
 * atkShow. updateHP then draws HP minus atkShow on the proHp1 fill and pulses the text when that
 * value grows. proHp2 carries the real HP. ShowMonsterHP and HideHp switch between the real view
 * and a reset view. The static Instance points at the most recently created bar.
 */
using System;
using Holoville.HOTween;
using UnityEngine;

public class MonsterHP : MonoBehaviour
{
	public UILabel txtHp;
	public UISlider proHp;
	public UIWidget proHp1;
	public UIWidget proHp2;
	public ImmunoView immunoView;

	public float[] m_scaleMultiple;
	
	private MonsterView mv;
	private int immunoColor;
	
	private int atk;
	private int atkShow;
	
	private bool isAddatk;
	
	private Sequence txtHpTweenSequence;

   
	/// <summary>
	/// Instances come only from Instantiate of the prefab in CreateMonsterHP.
	/// </summary>
	private MonsterHP()
	{
	}
	private static MonsterHP instance = null;
	public static MonsterHP Instance
	{
		get{ return instance;}
	}
	
	public static MonsterHP CreateMonsterHP(MonsterView mv)
	{
		GameObject go = Instantiate(ResourceManager.MonsterHp) as GameObject;
		go.name = "hp_"+mv.Monstor.levelId+"_"+mv.Monstor.pos;
		go.transform.parent = GameControler.Instance.UIRoot;
		go.transform.localScale = new Vector3(1,1,1);
		go.transform.localPosition = new Vector3(0,0,0);
		// Parenting and resetting the local transform come first, then the world position is
		// overwritten with the head-bone position reported by the monster's spine animation.
		go.transform.position = mv.spineAnimation.GetBonePosByNGUI(mv.transform.position,BFSpineAnimation.UI_HEAD);
		MonsterHP mhp = go.GetComponent<MonsterHP>();
		mhp.InitData(mv);
		instance = mhp;
		return mhp;
	}
	
    public int ImmunoColor
    {
    	get { return immunoColor; }
    }
    
    public int AtkShow { get { return atkShow;}}
    /// <summary>
    /// A negative value zeroes both counts and returns without refreshing the display. Otherwise
    /// atk stores the raw sum, and atkShow is the multiplied figure truncated to an int.
    /// </summary>
    private int Atk
    {
    	set
    	{
    		isAddatk = false;
    		if(value < 0)
    		{
    			atkShow = atk = 0;
    			return ;
    		}
    		int lastShow = atkShow;
    		atkShow = atk = value;
    		BombParam bpParam = BombParam.GetBombParam(LineManager.Instance.LineCount);
    		// Example: atk 7, tier Param 2 and ItemBombParam 1 give multiplier 2, so atkShow is
    		// 14.
    		float multiplier = bpParam.Param*BombParam.ItemBombParam;
    		changeHpTextColor(bpParam.TextColor);
    		atkShow = (int)(atk * multiplier);
    		// The text pulses only when the shown damage grew. Equal or smaller values just snap
    		// to the tier's scale in updateHP.
    		isAddatk = atkShow > lastShow;
    		updateHP(bpParam);
    	}
    }
    
    private void InitData(MonsterView mv)
    {
    	this.mv = mv;
		initHP();	//初始化怪物血量
		int immuno = this.mv.Monstor.immunoColor;	//抗性颜色
		immunoView.SetView(immuno);
		this.immunoColor = immuno;
    }
    
    /*
     * 换文本颜色
     */
    private void changeHpTextColor(float[] colors)
    {
		txtHp.gradientBottom = new Color(colors[0], colors[1], colors[2]);
    }
    
    /*
     * 初始化怪物血量显示
     */
    private void initHP()
    {
		// ShowMonsterHP sets proHp2 to the real HP. The proHp1 fill is then set the same way, so
		// both fills start equal and the text starts hidden.
		ShowMonsterHP();
		proHp.foregroundWidget = proHp1;
		proHpChange(mv.HP,mv.HPMax);

		txtHp.alpha = 0;
		txtHp.text = "" + mv.HP + "/" + mv.HPMax;
    }
    
    /*
	 * 清空属性值，在攻击一个怪物后，判断是否全部炸掉调用
	 * */
	public void ClearElementATK()
	{
		Atk = 0;
	}
	
	/*
	 * 添加元素，在添加元素时调用
	 * */
	public void AddElementATK(Element element)
	{
		if(element == null)
		{
			return;
		}
		int immuno = mv.Monstor.immunoColor;
		// An element of the monster's immune colour adds no attack. The display is still refreshed
		// with a pulse, and immunoView is told about the element. An immunoColor of 0 means no
		// immunity.
		if(immuno > 0 && immuno == element.GetColor())
		{
			isAddatk = true;
			updateHP(BombParam.GetBombParam(LineManager.Instance.LineCount));
			immunoView.AddImmunoElement();
		}else
		{
			Atk = atk + element.ATK;
		}
	}
	
	/*
	 * 删除元素，在移除元素时调用
	 * */
	public void DelElementATK(Element element)
	{
		if(element == null)
		{
			return;
		}
		int immuno = mv.Monstor.immunoColor;
		if(immuno > 0 && immuno == element.GetColor())
		{
			isAddatk = false;
			updateHP(BombParam.GetBombParam(LineManager.Instance.LineCount));
			immunoView.AddImmunoElement();
		}else
		{
			Atk = atk - element.ATK;
		}
	}
	
	/*
	 * 显示怪物血条
	 * */
	public void ShowMonsterHP()
	{
		proHp.foregroundWidget = proHp2;
		proHpChange(mv.HP, mv.HPMax);
		txtHp.alpha = 1;
	}
	
	public void HideHp()
	{
		// The fields are reset directly rather than through the Atk setter, so no recolour, tween
		// or preview update happens here.
		atk = atkShow = 0;
		txtHp.text = "" + mv.HP + "/" + mv.HPMax;
		
    	proHp.foregroundWidget = proHp2;
    	proHpChange(mv.HP, mv.HPMax);
    	// Both fills are restored to the real HP, leaving proHp1 as the active foreground for
    	// later previews.
    	proHp.foregroundWidget = proHp1;
    	proHpChange(mv.HP, mv.HPMax);
    	txtHp.alpha = 0;
	}
	
	/*
	 * 根据atk显示伤害值和血条
	 * */
	private void updateHP(BombParam bp)
	{
		proHp.foregroundWidget = proHp1;
		// While previewing, the text shows the pending damage over max HP, and the bar shows the
		// HP that would remain.
		txtHp.text = "" + atkShow + "/" + mv.HPMax;
		proHpChange(mv.HP - atkShow, mv.HPMax);
    	txtHp.alpha = 1;

    	if(isAddatk)
    	{
    		txtHpTween(bp);
    	}else
    	{
    		// m_scaleMultiple needs at least Index+1 entries here. txtHpTween reads Index+1 as
    		// well, so it needs Index+2.
    		txtHp.transform.localScale = new Vector3(m_scaleMultiple[bp.Index],m_scaleMultiple[bp.Index]);
    	}
	}
	
	private void txtHpTween(BombParam bpParam)
	{
		float baseScale = m_scaleMultiple[bpParam.Index];
		// Example: entries 1.0 and 1.2 at Index and Index+1 give a pulse from 1.0 up to 1.3 over
		// 0.2 s and back to 1.0 over 0.15 s.
		float peakScale = m_scaleMultiple[bpParam.Index+1]+0.1f;
		if(txtHpTweenSequence != null)
		{
			if(!txtHpTweenSequence.isPaused)
			{
				txtHpTweenSequence.Pause();
			}
			if(!txtHpTweenSequence.isEmpty)
			{
				txtHpTweenSequence.Clear();
			}
			// Any unfinished pulse is stopped and the scale snapped to base, so quick successive
			// additions restart from a known size.
			txtHp.transform.localScale = new Vector3(baseScale,baseScale,baseScale);
		}
		
		
		txtHpTweenSequence = new Sequence();
		txtHpTweenSequence.Append(HOTween.To(txtHp.transform,0.2f, new TweenParms().Prop("localScale", new Vector3(peakScale,peakScale,peakScale)).Ease(EaseType.EaseOutQuint)));
		txtHpTweenSequence.Append(HOTween.To(txtHp.transform,0.15f,new TweenParms().Prop("localScale",new Vector3(baseScale,baseScale,baseScale)).Ease(EaseType.EaseInQuart)));
		txtHpTweenSequence.Play();
	}
	
	
	private void proHpChange(float curr, float max)
    {
    	if(curr < 0)
    	{
    		curr = 0;
    	}
    	
    	// A non-positive max leaves the slider untouched rather than dividing by zero. A negative
    	// curr (damage above HP) shows as an empty bar.
    	if(max <= 0)
    	{
    		return;
    	}
    	
    	proHp.value = 1;
		proHp.value = curr / max;
    }
    
    public void Destory()
    {
    	Destroy(gameObject);
    }
    
	void OnDestroy()
	{
		if(txtHpTweenSequence !=  null)
		{
			txtHpTweenSequence.Pause();
			txtHpTweenSequence.Clear();
			txtHpTweenSequence = null;
		}
		if(immunoView != null)
		{
			// Passing the component to Destroy removes only the ImmunoView component, not its
			// GameObject.
			Destroy(immunoView);
			immunoView = null;
		}
		
		txtHp = null;
		proHp = null;
		proHp1 = null;
		proHp2 = null;
		mv = null;

    	atk = 0;
    	atkShow = 0;

		// Clears the static Instance, when it is this bar, so panels checking it skip a destroyed
		// bar.
		if(instance == this)
			instance = null;
		isAddatk = false;
	}
}
