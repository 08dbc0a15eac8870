/*
 * Fills the piece exchange cells from left to right with entries from the pieces list. Cells
 * beyond the end of the list get null and hide themselves, and then the grid lays out the cells
 * again.
 */
using UnityEngine;
using Data;

public class StarExPiecePanel : MonoBehaviour {

	public UIGrid grid;
	void Start () {
	}
	
	public void reset()
    {
		StarExPieceCell[] cells = GetComponentsInChildren<StarExPieceCell>(true);
        System.Array.Sort(cells, compare);
		for (int i = 0; i < cells.Length; i++)
        {
			StarExPieceCell cell = cells[i];
			Data.StarExchange ex = null;
			if (i < Data.StarExchangeData.pieces.Count)
            {
				ex = Data.StarExchangeData.pieces[i];
			}
			cell.init(ex);
		}
        grid.Reposition();
	}
	    
    int compare(StarExPieceCell a, StarExPieceCell b)
    {
        // Cells are ordered by local x, so the leftmost cell takes pieces[0].
        return (int)(a.transform.localPosition.x - b.transform.localPosition.x);
    }


	void Update () {
	}
}
