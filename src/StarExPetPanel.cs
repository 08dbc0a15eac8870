/*
 * Fills the pet exchange cells from left to right with entries from the pet list. Cells beyond the
 * end of the list get null and hide themselves, and then the grid lays out the cells again.
 */
using UnityEngine;
using Data;

public class StarExPetPanel : MonoBehaviour {

	public UIGrid grid;
	void Start () {
	}
	
	public void reset()
    {
		StarExPetCell[] cells = GetComponentsInChildren<StarExPetCell>(true);
        System.Array.Sort(cells, compare);
		for (int i = 0; i < cells.Length; i++)
        {
			StarExPetCell cell = cells[i];
			Data.StarExchange ex = null;
			if (i < Data.StarExchangeData.pets.Count)
            {
				ex = Data.StarExchangeData.pets[i];
			}
			cell.init(ex);
		}
        grid.Reposition();
	}

    int compare(StarExPetCell a, StarExPetCell b)
    {
        // Cells are ordered by local x, so the leftmost cell takes pets[0].
        return (int)(a.transform.localPosition.x - b.transform.localPosition.x);
    }

	void Update () {
	}
}
