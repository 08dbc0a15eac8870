/*
 * Fills a UILabel with the language table text for langId, formatting it through string.Format
 * when arguments are passed. Awake caches the label and fills it once, skipping that when langId
 * is 0.
 */
using UnityEngine;

public class UILabelLang : MonoBehaviour {
	
	public int langId;
	private UILabel label;
	
	void Awake () {
		label = this.GetComponent<UILabel>();
		if(langId == 0){
			return;
		}
		
		if(label == null){
			return;
		}
		label.text = Data.LangData.get(langId);
	}

	public void Text(){
		if(label == null){
			return;
		}
		label.text = Data.LangData.get(langId);
	}
	public void Text(object obj1){
		if(label == null){
			return;
		}
		label.text = string.Format(Data.LangData.get(langId),obj1);
	}
	public void Text(object obj1,object obj2){
		if(label == null){
			return;
		}
		label.text = string.Format(Data.LangData.get(langId),obj1,obj2);
	}
	public void Text(object obj1,object obj2,object obj3){
		if(label == null){
			return;
		}
		label.text = string.Format(Data.LangData.get(langId),obj1,obj2,obj3);
	}
	/// <summary>
	/// Calls with more than three arguments, or with an array, land here.
	/// </summary>
	public void Text(params object[] objs){
		if(label == null){
			return;
		}
		label.text = string.Format(Data.LangData.get(langId),objs);
	}
}
