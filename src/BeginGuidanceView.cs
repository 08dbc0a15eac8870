/*
 * Shows a sequence of full-screen guidance textures, one per click, then hands control back to
 * MainGuidance. The lazily created singleton instantiates its prefab under MainGuidance's
 * transform. Start loads the textures and puts them in order, and OnClick advances through them.
 * Destroying the view through SetActive(false) clears the static instance, so the next Instance
 * access builds a fresh view.
 */
using UnityEngine;

public class BeginGuidanceView : MonoBehaviour
{
    private static BeginGuidanceView instance;

    public BeginGuidanceView() { }

    public static BeginGuidanceView Instance
    {
        get
        {
            if (instance == null)
            {
                instance = getBGV();
            }

            return instance;
        }
    }

    private static BeginGuidanceView getBGV()
    {
        Object obj=Resources.Load("UIControl/Control-BeginGuidanceView");
        GameObject gameObj=Instantiate(obj) as GameObject;
        gameObj.name="BeginGuidanceView";
        gameObj.transform.parent = MainGuidance.Instance.M_transform;
        gameObj.transform.localScale = new Vector3(1, 1, 1);
        BeginGuidanceView bgv = gameObj.GetComponent<BeginGuidanceView>();

        return bgv;
    }

    public UITexture m_myTexture;

    private Texture[] m_textures;

    private Object[] bgvObjs;

    private int index;

    void Start()
    {
        bgvObjs = Resources.LoadAll("BeginGuidance/",typeof(Texture));
        m_textures = new Texture[bgvObjs.Length];

        for (int i = 0; i < bgvObjs.Length;i++ )
        {
            // Each texture's asset name must be an integer from 0 to count-1. That number is its
            // slot, so names 0, 1 and 2 fill a three-slot array in display order, whatever order
            // LoadAll returns them in.
            m_textures[int.Parse(bgvObjs[i].name)] = bgvObjs[i] as Texture;
        }

        index = 0;

        updateTexture();
    }

    void OnClick()
    {
        // index has already been advanced past the shown texture. With 3 textures, the third click
        // after Start finds index 3 and finishes instead of reading out of range.
        if (index == m_textures.Length)
        {
            MainGuidance.Instance.Next(string.Empty);

            return;
        }

        updateTexture();
    }

    private void updateTexture()
    {
        m_myTexture.mainTexture = m_textures[index++];
    }

    void Update()
    {
    }

    void OnDestroy()
    {
        m_textures = null;
        bgvObjs = null;
        instance = null;
    }

    public void SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);

        if (!isActive) Destroy(gameObject);
    }
}
