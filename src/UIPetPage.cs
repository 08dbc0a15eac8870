/*
 * One page of pet slots for a single color. Slots, including inactive ones, are gathered in Awake
 * and addressed by each pet's order within its color.
 */
using UnityEngine;

public class UIPetPage : MonoBehaviour {

	private UIPet[] pets;
	public int color;

	void Awake () {
		pets = this.gameObject.GetComponentsInChildren<UIPet>(true);
	}

	void Start () {}
	
	void Update () {}

	public void setPet(Data.MyPet myPet, Data.Pet pet) {
		pets[pet.ordersInColor].setPetData(myPet);
	}

	public void setColor(int c) {
		this.color = c;
		for(int i=0;i<pets.Length;i++) {
			pets[i].setColor(color);
		}
	}
}
