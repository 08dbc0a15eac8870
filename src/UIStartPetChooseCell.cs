/*
 * One cell in a pet chooser. setPet stores a pet and looks up its level, star and pet data to set
 * the model and element sprites, or hides the cell when given null. isSelect and isEmpty read the
 * stored pet.
 */
using UnityEngine;
using Data;

public class UIStartPetChooseCell : MonoBehaviour
{
	public UISprite petSprite;
    public UISprite skillSprite;

    public MyPet myPet;
    public Pet pet;
    public PetLevel petLevel;
    public PetStar petStar;

    // Use this for initialization
    void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

    public void setPet(MyPet _myPet)
    {
        myPet = _myPet;
		if (myPet == null) 
		{
			gameObject.SetActive(false);
			return;
		}
        gameObject.SetActive(true);

        // These public fields are filled here and read by UIStartPetChoose when the cell is
        // centered.
        petLevel = Data.PetLevelData.get(myPet.petLevelId);
        petStar = Data.PetStarData.get(myPet.petStarId);
        pet = Data.PetData.get(petLevel.petId);

        petSprite.spriteName = pet.model.ToString();
        skillSprite.spriteName = "element_" + petStar.elementId.ToString();
    }
    public bool isSelect(int id)
    {
        if (myPet == null)
        {
            return false;
        }
        return myPet.id == id;
    }
    public bool isEmpty()
    {
        return myPet == null;
    }
}
