/*
 * Reveals a hatched pet. It looks up the level, star and pet data, spawns the pet model under
 * petPoint with its spine animation disabled, and sets the star row. A new pet then plays the move
 * tween after one second. A pet turned to pieces instead waits two seconds, plays an effect, hides
 * this panel and, half a second later, tells the egg panel the effect is over so the item reveal
 * can follow. moveToPetIcon and clear work like their counterparts on the item panel.
 */
using UnityEngine;
using System.Collections;
using Data;

public class UIEggPetPanel : MonoBehaviour
{

    public UIPetStar petStarGrid;

    public GameObject petPoint;
    public TweenPosition tpMove;
    public TweenPosition tpMove2;
    public TweenScale tpScale2;
    public GameObject target;
    public GameObject effectPoint;

    private GameObject petObj;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void showPet(int levelId, int starId, bool isGotoBigger)
    {
        gameObject.SetActive(true);

        PetLevel levelInfo = PetLevelData.get(levelId);
        PetStar starInfo = PetStarData.get(starId);
        Pet petInfo = PetData.get(levelInfo.petId);

        // Each call creates a new model; clear destroys this panel together with it.
        petObj = GameObject.Instantiate(ResourceManager.GetPetRes(petInfo.model)) as GameObject;
        BFSpineAnimation sa = petObj.GetComponent<BFSpineAnimation>();
        if (sa != null)
        {
            sa.enabled = false;
        }
        petObj.transform.parent = petPoint.transform;
        petObj.transform.localScale = Vector3.one;
        petObj.transform.localPosition = Vector3.zero;
        // The layer is copied so the model is drawn by the same cameras as this panel.
        petObj.layer = gameObject.layer;

        petStarGrid.setStar(starInfo.star);

        if (isGotoBigger)
        {
            StartCoroutine(gotoBigger());
        }
        else
        {
            StartCoroutine(playEffect());
        }
    }

    IEnumerator gotoBigger()
    {
        yield return new WaitForSeconds(1);
        tpMove.enabled = true;
        tpMove.ResetToBeginning();
        tpMove.PlayForward();
    }

    IEnumerator playEffect()
    {
        yield return new WaitForSeconds(2);
        // The effect is created at effectPoint's world position under effectPoint's grandparent
        // and is then moved onto this panel's layer.
        GameEffect eff = GameEffect.ShowEffect(effectPoint.transform.parent.parent, effectPoint.transform.position, "24", false);
        eff.gameObject.layer = gameObject.layer;
        Invoke("effOver", 0.5f);
        gameObject.SetActive(false);
    }

    void effOver()
    {
        // This goes through the static instance, so the egg panel must still be open.
        UIEggPanel.instance.onEffectOver();
    }

    public void moveToPetIcon()
    {
        tpMove2.from = transform.localPosition;
        // The target's world position is converted into the parent's local space to match the
        // local start position.
        tpMove2.to = transform.parent.InverseTransformPoint(target.transform.position);
        tpMove2.PlayForward();
        tpScale2.PlayForward();
    }

    public void clear()
    {
        GameObject.DestroyObject(gameObject);
    }
    
}
