/*
 * A scrollable column of pet cells for one color on the start panel. resetPets fills the cells top
 * to bottom with that color's pets and centers the saved selection. When UICenterOnChild settles
 * on a cell, the callback selects that pet, shows its info on UIStartPanel, and updates the up and
 * down buttons from the cell's index. btnUp and btnDown center a neighboring cell, which passes
 * through the same callback.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Data;

public class UIStartPetChoose : MonoBehaviour
{
    public UICenterOnChild centerOnChild;

    public UIStartPetChooseCell[] cells;

    public UISprite btnUpSprite;
    public UISprite btnDownSprite;

    /// <summary>
    /// Number of pets given to resetPets; cells at or past this count are empty.
    /// </summary>
    int cellSize;
    /// <summary>
    /// Index of the cell last centered; it keeps its old value when the centered cell is not found.
    /// </summary>
    int curCellIndex;

    // Use this for initialization
    void Start()
    {
        centerOnChild.onCenter = OnCenterCallback;
    }

    void OnCenterCallback(GameObject obj)
    {
        Debug.Log(obj.name);
        UIStartPetChooseCell cell = obj.GetComponent<UIStartPetChooseCell>();
        // The centered object may be a child of the cell, so the parent chain is searched too.
        if (cell == null)
        {
            cell = obj.GetComponentInParent<UIStartPetChooseCell>();
        }

        if (cell != null &&!cell.isEmpty())
        {
            GameService.Instance.PetService.selectPet(cell.myPet);
            UIStartPanel.Instance.showInfo(cell.myPet, cell.pet, cell.petLevel, cell.petStar);

            resetBtn(cell);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void resetPets(List<MyPet> pets, int selectId)
    {
        cellSize = pets.Count;

        cells = GetComponentsInChildren<UIStartPetChooseCell>(true);
        // Sorted by descending y, so the top cell comes first.
        Array.Sort(cells, cellCompare);

        if (pets == null || pets.Count == 0)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        for (int i = 0; i < cells.Length; i++)
        {
            MyPet p = null;
            if (i < pets.Count)
            {
                p = pets[i];
            }
            cells[i].setPet(p);
        }
        // A selectId of 0 means there is no saved choice, so nothing is centered.
        if (selectId != 0)
        {
            for (int i = 0; i < cells.Length; i++)
            {
                if (cells[i].isSelect(selectId))
                {
                    centerOnChild.CenterOn(cells[i].transform);
                    break;
                }
            }
        }
    }

    int cellCompare(UIStartPetChooseCell a, UIStartPetChooseCell b)
    {
        return (int)(b.transform.localPosition.y - a.transform.localPosition.y);
    }

    void resetBtn(UIStartPetChooseCell cell)
    {
        for (int i = 0; i < cells.Length; i++)
        {
            if (!cells[i].isEmpty())
            {
                if (cell == cells[i])
                {
                    curCellIndex = i;
                    break;
                }
            }
        }
        // Example: with three pets at index 0, down shows and up hides; at index 2, only up shows.
        if (curCellIndex + 1 < cellSize)
        {
            btnDownSprite.gameObject.SetActive(true);
        }
        else
        {
            btnDownSprite.gameObject.SetActive(false);
        }
        if (curCellIndex - 1 < 0)
        {
            btnUpSprite.gameObject.SetActive(false);
        }
        else
        {
            btnUpSprite.gameObject.SetActive(true);
        }
    }

    public void btnUp()
    {
        if (curCellIndex - 1 < 0)
        {
            return;
        }
        centerOnChild.CenterOn(cells[curCellIndex - 1].transform);
    }

    public void btnDown()
    {
        if (curCellIndex + 1 >= cellSize)
        {
            return;
        }
        centerOnChild.CenterOn(cells[curCellIndex + 1].transform);
    }
}
