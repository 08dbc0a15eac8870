/*
 * Presents an item reward with a message over the success panel's mask. Clicking the mask flies
 * the item into the game UI and advances the guidance after a delay. StartGuidance(stepData) fills
 * in the view, and StartGuidance() starts listening for the click.
 */
using UnityEngine;

/// <summary>
/// 引导界面--召唤兽引导
/// </summary>
public class GuidanceView3 : GuidanceView
{
    // 消息
    public UILabel txtMessage;
    // 图片
    public UISprite m_item;
    // 单品数量
    public UILabel m_txtNum;
    // 前景图片蒙版
    private MaskBgPanel MaskBg;

    // 道具数据
    private int itemId;
    private int itemNum;
    private string message;

    public GuidanceView3() { }

    void Awake()
    {
        MaskBg = GameControler.Instance.succPanel.MaskBg;
        MaskBg.gameObject.SetActive(true);
        transform.parent = MaskBg.transform.parent;
    }

    void OnDestroy()
    {
        // 清空引用
        MaskBg.gameObject.SetActive(false);
        MaskBg = null;

        itemId = 0;
        itemNum = 0;
        message = null;
    }

    public override int viewId
    {
        get { return 3; }
    }

    public override void StartGuidance(string stepData)
    {
        // Step data has the form itemId_itemNum_message; for example, "12_3_text" gives item 12
        // and count 3. The message is only the third part, so any text after a further '_' is not
        // shown.
        string[] paramS=stepData.Split('_');
        itemId = int.Parse(paramS[0]);
        itemNum = int.Parse(paramS[1]);
        message = paramS[2];


        // The item's icon id becomes the sprite name, so the item must exist in Data.ItemData.
        Data.Item itemData=Data.ItemData.get(itemId);

        m_item.spriteName=itemData.iconId;
        m_txtNum.text = string.Empty + itemNum;
        txtMessage.text = message;
    }

    public override void StartGuidance()
    {
        // 监听蒙版
        MaskBg.onMaskClick += closeGuidanceView;
    }

    private void closeGuidanceView()
    {
        MaskBg.onMaskClick -= closeGuidanceView;

        // 召唤兽飞入
        GameControler.Instance.gameUI.GetItem(m_item.transform.position, string.Empty+itemId, string.Empty+itemNum,  1, false);
        // The view is hidden rather than destroyed, and the next step is requested 1.5 s later
        // through Invoke.
        gameObject.SetActive(false);
        Invoke("nextStep", 1.5f);
    }

    private void nextStep()
    {
        GuidanceManager.Instance.IGuidance.NextStep();
    }
}
