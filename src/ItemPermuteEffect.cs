/*
 * Swap item: the player picks two coloured elements, which stay highlighted while held in
 * permuteLockEle, and the panel swaps them. Tapping a held element again releases it. A rejected
 * pair drops only the second pick. UnlockItem releases whatever is still held.
 */
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class ItemPermuteEffect : ItemEffect {
	
	private List<Element> permuteLockEle = new List<Element> ();

	public ItemPermuteEffect () {
	}

	public override bool UseItem (ItemView itemView) {
		bool r = base.UseItem (itemView);
		if (r) {
			this.itemView.lockItem ();
		}
		return r;
	}
	
	public override bool UnlockItem () {
		if (permuteLockEle.Count > 0) {
			for (int i = 0; i < permuteLockEle.Count; i ++) {
				permuteLockEle [i].OutObj ();
			}
			permuteLockEle.Clear ();
		}

		if (itemView != null) {
			itemView.UnlockItem ();
			itemView = null;
			itemLogic = 0;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Takes either a single tapped element or a ready pair as an array; the use and done effects
	/// play only on a successful swap, in that order.
	/// </summary>
	public override bool UseItem (object obj) {
		Element element = obj as Element;
		bool r = false;
		if (element == null) {
			r = UsePermute (obj as Element[]);
		}else {
			r = UsePermute (element);
		}
		if (r ) {
			//道具使用时效果
			itemView.itemUseEffect ();
			//道具使用完毕时效果
			itemView.itemUseDoneEffect ();
		}
		return r;
	}

	private bool UsePermute (Element[] elements) {
		if (elements == null) {
			return false;
		}
		if (elements.Length < 2) {
			return false;
		}
		// Elements with colour 0 or below cannot be swapped.
		if (elements[0].GetColor () <= 0 ||
		    elements[1].GetColor () <= 0) {
			return false;
		}
		
		GamePanel gm = GameControler.Instance.gamePanel;
		// The panel's IsRound check must accept the pair, or nothing changes.
		if (!gm.IsRound(elements [0], elements [1])) {
			return false;
		}

		SoundManager.instance.Play ("item_permute", SceneManager.Instance.MainCamera.transform);
		bool r = gm.ConvertElement (elements[0], elements[1],true);//注意这个参数
		if (r) {
			// After a successful swap, any bomb's pending handling is cancelled. Both elements
			// lose their highlight and all lines are cancelled.
			if(elements [0] is ElementBombBase){
				(elements [0] as ElementBombBase).CancelBombHandle();
			}
			if(elements [1] is ElementBombBase){
				(elements [1] as ElementBombBase).CancelBombHandle();
			}
			elements [0].OutObj ();
			elements [1].OutObj ();
			LineManager.Instance.CancelAllLine();
			//这种情况需要 更新，因为FallManager.Instance.StartAllFall(); 不会执行直接退出StartCheck，这个问题在以后考虑 StartAllFall 的解偶
			GameControler.Instance.gamePanel.updateResetView();
			//Convert过后
			permuteLockEle.Clear ();
		}
		return r;
	}

	private bool UsePermute (Element element) {
		if (element == null) {
			return false;
		}
		// A second tap on a held element deselects it and counts as no use.
		if (permuteLockEle.Contains (element)) {
			permuteLockEle.Remove (element);
			element.OutObj ();
			return false;
		}

		permuteLockEle.Add (element);
		element.HoverObj ();
		
		bool result = false;
		// With two held, the swap is tried. For example, pick A, then a B that fails the checks: B
		// is released and A stays selected for another try.
		if (permuteLockEle.Count == 2) {
			result = UsePermute (new Element[] { permuteLockEle[0], permuteLockEle[1] });
			if (!result) {//因为1次只能交换两个elment.
				permuteLockEle.Remove (element);
				element.OutObj ();
				Debug.Log ("Cannot Permute Elements.");
			}
		}
		return result;
	}
}
