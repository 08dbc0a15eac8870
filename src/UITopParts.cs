/*
 * Fly-to animations on the top UI layer. UITopPanel spawns item and pet icons that travel from a
 * source object to a target button and destroy themselves on arrival. They follow either a Bezier
 * arch stepped each frame or, for the special item ids, a HOTween ease. UIFlyGemContainer scatters
 * gem prefabs at random positions in a box, one every 0.05 seconds, and clears them all waitTime
 * after the last one appears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Data;


/// <summary>  
/// 拖胖子小钻石的容器
/// </summary>  
public class UIFlyGemContainer : MonoBehaviour
{
    /// <summary>
    /// Local-space box that the gem positions are drawn from.
    /// </summary>
    public float minX;
    public float maxX;
    public float minY;
    public float maxY;
    public float waitTime;

    public UnityEngine.Object flyGemPrefab;

    /// <summary>
    /// Set by play before the spawn coroutine reads it.
    /// </summary>
    int num;
    List<UnityEngine.GameObject> gems = new List<GameObject>();

    /// <summary>
    /// When play activates the object, the spawn starts here; a play on an already active object
    /// starts the spawn directly instead.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine(playInternal());
    }


    // Update is called once per frame
    void Update()
    {

    }

    public void play(int n)
    {
        num = n;
        if (gameObject.activeSelf)
        {
            StartCoroutine(playInternal());
        }
        else
        {
            gameObject.SetActive(true);
        }
    }

    IEnumerator waitEnd()
    {
        yield return new WaitForSeconds(waitTime);

        for (int i = 0; i < gems.Count; i++)
        {
            UnityEngine.Object.DestroyObject(gems[i]);
        }
        gems.Clear();

        // Deactivating lets the next play reach OnEnable again.
        gameObject.SetActive(false);
    }

    IEnumerator playInternal()
    {
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < num; i++)
        {
            StartCoroutine(createFlyGemOne(i));
        }

    }
    IEnumerator createFlyGemOne(int n)
    {
        // Example: with num 4, gems appear at 0, 0.05, 0.10 and 0.15 seconds.
        yield return new WaitForSeconds(n * 0.05f);

        UnityEngine.Object flyGem = UnityEngine.GameObject.Instantiate(flyGemPrefab);
        GameObject flyGemObj = flyGem as GameObject;
        gems.Add(flyGemObj);

        flyGemObj.transform.parent = gameObject.transform;
        flyGemObj.transform.localPosition = new Vector3(UnityEngine.Random.Range(minX, maxX), UnityEngine.Random.Range(minY, maxY), 0);
        flyGemObj.transform.localScale = Vector3.one;
        // A random angle in degrees about z.
        flyGemObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, UnityEngine.Random.Range(0, 360)));

        // Only the last gem starts the cleanup timer; with num 0 no gem spawns and the container
        // stays active.
        if (n == num - 1)
        {
            StartCoroutine(waitEnd());
        }
    }



}

/// <summary>  
/// 物品画面层
/// </summary>  
public class UITopFlyItem : UnityEngine.MonoBehaviour
{
    public UISprite itemSprite;
    public Bezier myBezier;
    /// <summary>
    /// Curve parameter: it starts at 0 and grows by timeAddtion each frame, not by elapsed time.
    /// </summary>
    float t;
    public float timeAddtion = 0.01f;
    public float timeTotal = 1f;




    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (myBezier == null)
            return;

        Vector3 pos = myBezier.GetPointAtTime(t);
        transform.localPosition = pos;

        t += timeAddtion;
        // With the defaults of 0.01 and 1, the icon is destroyed after about 101 frames.
        if (t > timeTotal)
        {
            disapear();
        }
    }

    public void go(int itemId, GameObject from, GameObject to)
    {
        Item item = ItemData.get(itemId);
        itemSprite.spriteName = item.iconId.ToString();






        transform.localScale = Vector3.one;
        // Both ends are converted into the parent's local space, because the icon moves by
        // localPosition.
        transform.localPosition = transform.parent.InverseTransformPoint(from.transform.position);

        Vector3 startPos = transform.localPosition;
        Vector3 endPos = transform.parent.InverseTransformPoint(to.transform.position);

        // Special items tween straight to the target over timeTotal seconds and are destroyed on
        // completion; clearing myBezier makes Update skip them.
        if (UITopPanel.item_specials.indexOf(itemId) != -1)
        {
            TweenParms p = new TweenParms();
            p.Ease(EaseType.EaseInOutQuart);
            p.Prop("localPosition", endPos).OnComplete(disapear);
            HOTween.To(transform, timeTotal, p);

            myBezier = null;
        }
        else
        {
            //计算实现贝塞尔曲线动画
            Vector3 m = startPos;
            m.x = (startPos.x + endPos.x) / 2;
            // Both control points sit at the horizontal midpoint, 300 units above the start, which
            // gives one arch ending at the target.
            m.y = startPos.y + 300f;
            Vector3 n = m;
            myBezier = new Bezier(startPos, m, n, endPos);
        }
    }

    public void disapear()
    {
        DestroyObject(gameObject);
    }
}

public class UITopFlyPet : UnityEngine.MonoBehaviour
{
    public UISprite petSprite;
    public Bezier myBezier;
    float t;
    public float timeAddtion = 0.01f;
    public float timeTotal = 1f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (myBezier == null)
            return;

        Vector3 pos = myBezier.GetPointAtTime(t);
        transform.localPosition = pos;

        t += timeAddtion;
        if (t > timeTotal)
        {
            disapear();
        }
    }

    public void go(int petId, GameObject from, GameObject to)
    {
        Pet pet = PetData.get(petId);
        petSprite.spriteName = pet.model.ToString();

        transform.localScale = Vector3.one;
        transform.localPosition = transform.parent.InverseTransformPoint(from.transform.position);

        Vector3 startPos = transform.localPosition;
        Vector3 endPos = transform.parent.InverseTransformPoint(to.transform.position);


        //计算实现贝塞尔曲线动画
        Vector3 m = startPos;
        m.x = (startPos.x + endPos.x) / 2;
        // The same arch as the item version, but 400 units high.
        m.y = startPos.y + 400f;
        Vector3 n = m;
        myBezier = new Bezier(startPos, m, n, endPos);
    }

    public void disapear()
    {
        DestroyObject(gameObject);
    }
}

public class UITopPanel : UnityEngine.MonoBehaviour
{
    public static UITopPanel instance;

    public UnityEngine.Object flyItemPrefab;
    public UnityEngine.Object flyPetPrefab;
    public UIFlyGemContainer flyGemContainer;
    /// <summary>
    /// Targets for the special items, matched by index to item_specials, so both arrays need the
    /// same order.
    /// </summary>
    public GameObject[] m_itemSpecialObjects;

    int m_depth;

    public static int[] item_specials = new int[] { 3005, 3006, 3007 };

    public int Depth
    {
        get
        {
            return m_depth;
        }
    }

    // Use this for initialization
    void Start()
    {
        // instance is set in Start, so calls made before then find it null.
        instance = this;
        m_depth = GetComponent<UIPanel>().depth;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDestroy()
    {
        instance = null;
    }

    public void createFlyItemToBag(int itemId, int num, GameObject from)
    {
        for (int i = 0; i < num; i++)
        {
            // Index of the item among the special ids; -1 is taken as an ordinary item, which
            // flies to the bag button.
            int specialIndex = item_specials.indexOf(itemId);
            if (specialIndex == -1)
            {
                StartCoroutine(createFlyItemOne(itemId, from, UIMainPanel.instance.btnBag.gameObject, i));
            }
            else
            {
                StartCoroutine(createFlyItemOne(itemId, from, m_itemSpecialObjects[specialIndex], i));
            }
        }
    }

    IEnumerator createFlyItemOne(int itemId, GameObject from, GameObject end, int n)
    {
        // Each copy starts 0.15 seconds after the previous one.
        yield return new WaitForSeconds(n * 0.15f);

        GameObject flyItemObj = UnityEngine.Object.Instantiate(flyItemPrefab) as GameObject;
        // Parenting happens before go, so go converts positions into this panel's space.
        flyItemObj.transform.parent = transform;
        UITopFlyItem flyItem = flyItemObj.GetComponent<UITopFlyItem>();
        flyItem.go(itemId, from, end);
    }

    public void createFlyPet(int petId, GameObject from)
    {
        GameObject flyPetObj = UnityEngine.Object.Instantiate(flyPetPrefab) as GameObject;
        flyPetObj.transform.parent = transform;
        UITopFlyPet flyPet = flyPetObj.GetComponent<UITopFlyPet>();
        // A pet flies at once to the pet button, with no staggering.
        flyPet.go(petId, from, UIMainPanel.instance.btnPet.gameObject);
    }

    public void createFlyGem(int num)
    {
        flyGemContainer.play(num);
    }
}
