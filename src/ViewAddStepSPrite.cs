/*
 * Draws an element with a step sprite on top of it. resouceID holds two comma-separated ids: the
 * first is for the element, the second for the step.
 */
using System;
using UnityEngine;

public class ViewAddStepSPrite : ElementHandle
{	
	public UISprite eleSprite;
	public UISprite stepSprite;
	
	void Start()
	{
	}

	public override UISprite UISprite{
		get{
			return eleSprite;
		}
	}
	
	protected override void setResPath ()
	{
		string[] res = Data.resouceID.Split(',');
		resPath = "element_" + res[0];	//第一个id是Element
		
		eleSprite.spriteName = "element_" + res[0];
		stepSprite.spriteName = "element_" + res[1];		//第二个id是Step
	}
	/// <summary>
	/// Converts to the element with the incoming type and color but this element's display type.
	/// </summary>
	public override void onConvertorSpread (Data.Element data, bool isLock)
	{
		if(Data.canBeConvert){
			convertBefore = Data;
			
			data = global::Data.ElementData.getElementByTypeDisplayColor(data.type, Data.displayType, data.color);
			int newDataElementId = data.id; //新的ELEMENTid
			
			convertEle(newDataElementId, Constants.ELETYPE_ELE, isLock);
		}
	}
	
	void OnDepthChange(){
		stepSprite.depth = eleSprite.depth + 1;
	}
}
