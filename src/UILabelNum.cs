/*
 * Shows an integer on a UILabel that counts linearly for two seconds: setting num tweens FromValue
 * from its last value to the new one, and the FromValue setter writes each step to the label.
 */
using UnityEngine;
using Holoville.HOTween;

public class UILabelNum : MonoBehaviour {
	
	UILabel label;
	int val;
	int fromVal;

	void Start () {
		label = GetComponent<UILabel>();
		label.text = "0";
	}
	
	
	public int num{
		set{
			val = value;
			HOTween.To(this,2.0f,new TweenParms().Prop("FromValue", this.val).Ease(EaseType.Linear));
		}
		get{
			return val;
		}
	}
	public int FromValue
	{ 
		get{
			return fromVal;
		}
	    set{
			if(label == null){
	    		return;
	    	}
	    	fromVal = value;
	    	label.text = fromVal.ToString();
	    }
	}

	public string numString{
		set{
			if(label == null){
				return;
			}
			label.text =  value;
		}
	}
}
