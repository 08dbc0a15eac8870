/*
 * Shows a star rating by activating the first n star objects and hiding the rest; layout re-sorts
 * the grid.
 */
using UnityEngine;

public class UIPetStar : MonoBehaviour {
	public UIGrid grid;
	public GameObject[] inners = new GameObject[5];

	void Start () {
		
	}
	
	void Update () {
	
	}

	public void setStar(int n) {
		for(int i=0;i<inners.Length;i++ ) {
			inners[i].SetActive(i<n);
		}
	}

	public void layout () {
		grid.Reposition();
	}

}
