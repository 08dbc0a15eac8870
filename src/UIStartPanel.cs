/*
 * Level start panel, opened by UIControler with a map point id. onOpen fills in the level name,
 * the stars, up to five goal icons, the step count and the energy cost, all from the playable
 * level for that point. It then builds one pet chooser per color from the player's pets.
 * UIStartPetChoose reports centered pets back through Instance.showInfo. onStart asks MapService
 * to start the level and sends the player to buy energy if it refuses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Data;
using AppBase;

/// <summary>  
/// 关卡开始面板
/// </summary>  
public class UIStartPanel : UIBase
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the pet choosers read it through Instance.
    /// </summary>
    static UIStartPanel instance;
    public UIStartStar[] stars = new UIStartStar[3];

    public UILabel nameLabel;
    public UIGrid starGrid;

    public UIGrid goalsGrid;
    public UILabel stepLabel;
    public UIGrid petGrids;

    public UILabel infoSprite;
    public UISprite skillSprite;
    public UILabel infoLabel;
    public TweenAlpha infoTweenAlpha;

    public UILabel energyLabel;

    public UISprite[] goalsSprite = new UISprite[5];
    /// <summary>
    /// Replaced in onOpen by the chooser components found under this panel.
    /// </summary>
    UIStartPetChoose[] pets = new UIStartPetChoose[5];

    public static UIStartPanel Instance
    {
        get
        {
            return instance;
        }
    }

    private int curPointId;
    private Level curLevel;

    /// <summary>
    /// Last pet shown by showInfo, so showing the same pet again skips the refresh.
    /// </summary>
    private MyPet currentInfoPet;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    // Use this for initialization  
    void Start()
    {

    }

    // Update is called once per frame  
    void Update()
    {

    }

    protected override void onInit()
    {

    }

    protected override void onOpen(System.Object param)
    {
        // param must be a boxed int; any other type throws here.
        int pointId = (int)param;

        int currentStar = GameService.Instance.MapService.getPointStar(pointId);
        int maxStar = GameService.Instance.MapService.getPointMaxStar (pointId);

        // Which level is shown depends on the stars already earned at this point.
        Level l = GameService.Instance.MapService.getPointPlayableLevelByCurrentStar(pointId, currentStar);

        curPointId = pointId;
        curLevel = l;




        nameLabel.text = curLevel.name;
        for (int i = 0; i < stars.Length; i++)
        {
            // Example: maxStar 2 with currentStar 1 fills the first star, leaves the second empty
            // and hides the third.
            if (i < maxStar)
            {
                stars[i].gameObject.SetActive(true);
                if (i < currentStar)
                {
                    stars[i].setEmpty(false);
                }
                else
                {
                    stars[i].setEmpty(true);
                }
            }
            else
            {
                stars[i].gameObject.SetActive(false);
            }
        }
        starGrid.Reposition();




        for (int i = 0; i < goalsSprite.Length; i++)
        {
            Goal g = null;
            // Goal slots beyond the level's goal count get null, and setGoal hides them.
            if (i < curLevel.goals.Count)
            {
                g = curLevel.goals[i];
            }
            setGoal(goalsSprite[i], g);
        }
        goalsGrid.Reposition();

        stepLabel.text = curLevel.step.ToString();

        energyLabel.text = "x" + ConfigData.COST_ENERGY_PER_LEVEL.ToString();

        pets = GetComponentsInChildren<UIStartPetChoose>(true);
        // Choosers are ordered left to right, so chooser i lines up with color list i in setPets.
        Array.Sort(pets, comparePetChoose);
        setPets();
    }
    int comparePetChoose(UIStartPetChoose a, UIStartPetChoose b)
    {
        // The float gap is cut to an int, so choosers less than one unit apart compare as equal.
        return (int)(a.transform.localPosition.x - b.transform.localPosition.x);
    }

	void setPets()
	{
		List<MyPet>[] colorPets =  new List<MyPet>[Constants.COLOR_MAX];
		
		for (int i = 0; i < colorPets.Length; i++)
		{
			colorPets[i] = new List<MyPet>();
		}
		foreach (MyPet myPet in Account.myPets.Values)
		{
			PetLevel pl = PetLevelData.get(myPet.petLevelId);
			if (pl == null)
			{
				continue;
			}
			Pet p = PetData.get(pl.petId);
			if (p == null)
			{
				continue;
			}
            // Colors are 1-based: color 1 goes into list 0. Pets with missing level or pet data
            // were skipped above.
            colorPets[p.color - 1].Add(myPet);
		}

        // One saved selection id per color, read at the same index as the color lists.
        int[] selectIds = GameService.Instance.PetService.getSelectPetIds();

		for (int i = 0; i < colorPets.Length; i++)
		{
            colorPets[i].Sort(compareOrderInColor);
            // Needs at least as many choosers as colors; each chooser gets its color's sorted pets
            // and saved selection.
            pets[i].resetPets(colorPets[i], selectIds[i]);
		}
        petGrids.Reposition();
	}

    static int compareOrderInColor(MyPet a, MyPet b)
    {
        // Sorts ascending by the ordersInColor value from each pet's data.
        int r = PetData.get(PetLevelData.get(a.petLevelId).petId).ordersInColor;
        int t = PetData.get(PetLevelData.get(b.petLevelId).petId).ordersInColor;
        return r - t;
    }

    void setGoal(UISprite sp, Goal goal)
    {
        if (goal == null)
        {
            sp.gameObject.SetActive (false);
            return;
        }
        sp.gameObject.SetActive (true);
        // The goal's id names its sprite, and its count goes on the child label.
        sp.spriteName = goal.id.ToString ();
        UILabel l = sp.GetComponentInChildren<UILabel> ();
        l.text = goal.num.ToString ();
    }

    protected override void onClose()
    {
        
    }
    
    public void onStart()
    {
        // A false result is treated as lack of energy, and the BuyEnergy pop-up opens.
        bool suc = GameService.Instance.MapService.startPlay(curPointId);
        if (!suc)
        {
            UIControler.instance.gotoBuyEnergy();
        }
    }

    public void showInfo(MyPet myPet, Pet pet, PetLevel petLevel, PetStar petStar)
    {
        if (currentInfoPet == myPet)
            return;
        currentInfoPet = myPet;
        skillSprite.spriteName = "element_" + petStar.elementId.ToString();
        infoLabel.text = string.Format(LangData.get(13), pet.name, petLevel.lvl, petLevel.attack);
        // Resetting before playing restarts the fade even while it is running.
        infoTweenAlpha.ResetToBeginning();
        infoTweenAlpha.PlayForward();
    }

    public override void onSystemBtnBackClick()
    {
        // The back button goes to Main instead of popping the stack.
        gotoMain();
    }
    
}
