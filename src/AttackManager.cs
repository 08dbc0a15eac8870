/*
 * Moves matched pieces across the screen as attacks. Pieces travel from the board to the pet of
 * the chain's colour, then on to the monster. It also moves a board element onto a cell it
 * attacks. StartAttack(VoidDelegate) stores the end-of-volley callback, and StartAttack(GameObj)
 * is then called once per piece: it builds a copy under the attack panel and sends it to the pet,
 * straight to the monster, or destroys it. attackMonsterNum counts arrivals against
 * attackMonsterCount, and when every piece has reached the pet they fly on together.
 * AttackMonsterDone resets the counters, restores the panel's sorting order and fires the stored
 * callback once.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Data;
using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// Elements attack some thing.
/// </summary>
public class AttackManager : MonoBehaviour
{
    /// <summary>
    /// Tween durations in seconds: element to pet, element to monster (also the landing leg of
    /// AttackElement), and pet to monster. pTm_off is the extra delay added for each successive
    /// piece leaving the pet.
    /// </summary>
    private const float speed_Tp = 0.25f;
    private const float speed_Tm = 0.3f;
    private const float speed_pTm = 0.25f;
    private const float pTm_off = 0.02f;

    /// <summary>
    /// Assigned in Awake with no lazy creation, so Instance stays null until this component has
    /// woken.
    /// </summary>
    private static AttackManager instance = null;

    public static AttackManager Instance
    {
        get
        {
            return instance;
        }
    }

    private AttackManager() { }

    public UIPanel attackPanel;

    /// <summary>
    /// Set by StartAttack(VoidDelegate); AttackMonsterDone calls it and then clears it.
    /// </summary>
    private ProcessManager.VoidDelegate onAttackMonsterComplete;

    /// <summary>
    /// Pieces made by GetAttack that are still flying; ToMonsterComplete removes each one as it
    /// lands, and FromPetToMonster launches every entry from the pet.
    /// </summary>
    List<GameObject> attackElements = new List<GameObject>();

    #region private variate

    /// <summary>
    /// Pet whose colour matches the line's first element; while it is null, pieces skip the pet.
    /// </summary>
    PetView colorPet;
    MonsterView monsterView;

    /// <summary>
    /// attackCount rises for each accepted AttackElement and attackNum for each finished one; both
    /// return to zero once they meet.
    /// </summary>
    int attackCount;
    int attackNum;

    int totalATK;
    int doneAttack;

    /// <summary>
    /// attackMonsterNum counts pieces that have arrived; attackMonsterCount is the expected total,
    /// and 0 means no volley is under way.
    /// </summary>
    int attackMonsterCount = 0;
    int attackMonsterNum = 0;

    /// <summary>
    /// -1 means no colour is chosen; GetAttack falls back to this colour when the piece's own
    /// colour has no attack data.
    /// </summary>
    int colorAttack = -1;
    #endregion

    public int DoneAttack
    {
        get
        {
            return doneAttack;
        }
        set
        {
            doneAttack = value;
        }
    }

    public int TotalATK
    {
        get
        {
            return totalATK;
        }
    }

    /// <summary>
    /// Cached in Start and used as the parent of every attack piece made by GetAttack.
    /// </summary>
    private Transform m_transform;
    public Transform AttackParent
    {
        get
        {
            return m_transform;
        }
    }

    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        m_transform = transform;
        // The attack sorting order is applied here; GetAttack lowers it to the root order while
        // pieces fly, and AttackMonsterDone restores it.
        SetRenderSort(Constants.SORTINGORDER_ATTACK);

        LineManager.Instance.FirstLineElementEvent += UpdateColorPet;
        ProcessManager.Instance.onCancelElement += CancelHandle;
    }

    /// <summary>
    /// Being an ordinary method and not Unity's OnDestroy, this runs only when called, and it is
    /// what removes the two event subscriptions made in Start.
    /// </summary>
    public void Destroy()
    {
        LineManager.Instance.FirstLineElementEvent -= UpdateColorPet;
        ProcessManager.Instance.onCancelElement -= CancelHandle;

        colorPet = null;
        monsterView = null;
        attackElements.Clear();

        attackCount = attackNum = 0;
        attackMonsterNum = attackMonsterCount = 0;

        m_transform = null;
    }

    /// <summary>
    /// Dropping the pet makes later pieces go straight to the monster or be discarded.
    /// </summary>
    private void CancelHandle()
    {
        colorAttack = -1;
        colorPet = null;
    }

    private void UpdateColorPet(Element element)
    {
        colorAttack = element.GetColor();
        colorPet = SceneManager.Instance.GameScene.GetPetByColor(colorAttack);
    }

    private void SetRenderSort()
    {
        attackPanel.sortingOrder = Constants.SORTINGORDER_ATTACK;
    }

    private void SetRenderSort(int sort)
    {
        attackPanel.sortingOrder = sort;
    }

    public void ResetAttack()
    {
        colorPet = null;
        monsterView = null;
        attackElements.Clear();
    }

    public void UpdateMonster()
    {
        monsterView = null;
    }

    /// <summary>
    /// mv must not be null, because UpdateMV is called on it at once.
    /// </summary>
    public void UpdateMonster(MonsterView mv)
    {
        monsterView = mv;
        mv.UpdateMV();
    }

    /// <summary>
    /// Check up ele or wall is can be attacked.
    /// </summary>
    /// <returns><c>true</c>, if can be attack was ised, <c>false</c> otherwise.</returns>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">The y coordinate.</param>
    public bool IsCanBeAttack(int attackType, int x, int y)
    {
        // A negative attack type never attacks. An empty cell can be attacked only by the bomb and
        // sludge types.
        if (attackType < 0) { return false; }

        GameObject attacked = GameControler.Instance.gamePanel.GetElementObjects(x, y);
        if (attacked == null)
        {
            if (attackType == ConfigData.ATTACK_TYPE_BOMB || attackType == ConfigData.ATTACK_TYPE_SLUDGE)
            {
                return true;
            }
            return false;
        }

        return IsCanBeAttack(attackType, attacked.GetComponent<Element>());
    }

    /// <summary>
    /// Check up ele or wall is can be attacked.
    /// </summary>
    /// <returns><c>true</c>, if can be attack was ised, <c>false</c> otherwise.</returns>
    /// <param name="element">Element.</param>
    public bool IsCanBeAttack(int attackType, Element element)
    {
        if (attackType < 0) { return false; }

        if (element == null || element.Data == null)
        {
            return false;
        }
        // devourParam holds '+'-separated flags indexed by attack type, and a flag of 1 allows the
        // attack: "0+1+0" with type 1 gives true. A type past the last flag, or a flag that is not
        // a number, throws.
        var strs = element.Data.devourParam.Split('+');
        var num = int.Parse(strs[attackType]);
        return num == 1;
    }

    /// <summary>
    /// Attack the specified target.
    /// </summary>
    /// <param name="element">Element.</param>
    /// <param name="target">Target.</param>
    public bool AttackElement(Element element, int[] targetIndex, int attackType)
    {
        return AttackElement(element, targetIndex, false, attackType);
    }

    public bool AttackElement(Element element, int[] targetIndex, bool isWall, int attackType)
    {
        return AttackElement(element, targetIndex, isWall, attackType, null);
    }

    public delegate void AttackElementComplete(params object[] aecParams);

    public bool AttackElement(Element element, int[] targetIndex, int attackType, AttackElementComplete onAttackComplete, params object[] aecParams)
    {
        return AttackElement(element, targetIndex, false, attackType, onAttackComplete, aecParams);
    }

    /// <summary>
    /// Every check runs before anything changes, so a false return leaves the board untouched; on
    /// true, the move finishes later in AttackOver.
    /// </summary>
    public bool AttackElement(Element attack, int[] targetIndex, bool isWall, int attackType, AttackElementComplete onAttackComplete, params object[] aecParams)
    {
        if (attack == null || targetIndex == null || targetIndex.Length < 2)
        {
            return false;
        }

        Vector3 targetLocalPos = GameControler.Instance.gamePanel.GetV3ByBagPos(targetIndex[0], targetIndex[1]);
        // A z of -1 from GetV3ByBagPos is treated as a cell off the board.
        if (targetLocalPos.z == -1)
        {
            return false;
        }
        if (isWall)
        {
            // Wall attacks also need the attacker's cell and the target to be in line, as judged
            // by IsLine.
            if (!GameControler.Instance.gamePanel.IsLine(attack.ObjIndex, targetIndex)) 
            { 
                return false;
            }
        }
        if (!IsCanBeAttack(attackType, targetIndex[0], targetIndex[1])) 
        {
            return false;
        }

        targetLocalPos = GameControler.Instance.gamePanel.MTransform.TransformPoint(targetLocalPos);
        // Paired with attackNum++ in AttackOver.
        attackCount++;
        attack.Depth = 103;

        // AttackOver reads its parameters by position (0 attacker, 1 target index, 2 type, 3
        // callback, 4 callback arguments), so this order must match.
        TweenDelegate.TweenCallbackWParms action = AttackOver;

        Sequence sequence = new Sequence(
           new SequenceParms().OnComplete(action, attack, targetIndex, attackType, onAttackComplete, aecParams));
        //attacker position up
        sequence.Append(HOTween.To(attack.transform, 0.4f, new TweenParms().
                Prop("position", new Vector3(targetLocalPos.x * 0.8f, targetLocalPos.y * 0.6f)).
                Prop("localScale", new Vector3(1.5f, 1.5f, 1.5f)).
                Ease(EaseType.EaseOutCubic).Delay(0.1f)));
        //attack attacked
        sequence.Append(HOTween.To(attack.transform, speed_Tm, new TweenParms().
                Prop("position", new Vector3(targetLocalPos.x, targetLocalPos.y)).
                Prop("localScale", new Vector3(1f, 1f, 1f)).
                Ease(EaseType.EaseOutQuint)));

        sequence.Play();

        return true;
    }

    /// <summary>
    /// A mucus attack keeps the target as the attacker's BottomObj; any other type destroys it. The
    /// attacker then takes the target cell in either case.
    /// </summary>
    private void AttackOver(TweenEvent e)
    {
        var attack = ((object[])e.parms)[0] as Element;
        if (attack == null)
        {
            return;
        }
        var tIndex = ((object[])e.parms)[1] as int[];

        Element tg = GameControler.Instance.gamePanel.GetElement(tIndex[0], tIndex[1]);
        if (tg != null)
        {
            var attackType = (int)((object[])e.parms)[2];

            //update bottomObj
            if (attackType == ConfigData.ATTACK_TYPE_MUCUS)
            {
                attack.BottomObj = tg;
            }
            else
            {
                GameObj.DestroyGameObject(tg.gameObject);
            }
        }

        GameControler.Instance.gamePanel.SetGameObject(tIndex, attack);

        AttackElementComplete onAttackComplete = ((object[])e.parms)[3] as AttackElementComplete;
        if (onAttackComplete != null)
        {
            object[] aecParams = ((object[])e.parms)[4] as object[];
            // A callback given no extra arguments gets an empty params array, which is passed on
            // as it is; only an explicit null leads to a call with no arguments.
            if (aecParams == null) { onAttackComplete(); }
            else              
            { 
                onAttackComplete(aecParams); 
            }
        }

        attackNum++;
        if (attackNum >= attackCount)
        {
            attackNum = attackCount = 0;
        }
    }

    /// <summary>
    /// Builds a new piece of ElementHandle.TYPE in the source's colour, or in colorAttack when that
    /// colour has no data. It is placed at the source's world position under AttackParent.
    /// </summary>
    private GameObject GetAttack(Element element)
    {
        if (element == null) { return null; }

        Data.Element attackData = ElementData.getElementByTypeColor(ElementHandle.TYPE, element.GetColor());
        if (attackData == null)
        {
            attackData = ElementData.getElementByTypeColor(ElementHandle.TYPE, colorAttack);
        }

        if (attackData == null)
        {
            return null;
        }

        GameObject go = ElementFactory.Instance.CreateGo(AttackParent, Constants.ELETYPE_ELE, attackData.id, 0, 0);
        if (go == null)
        {
            return null;
        }

        // The source's name replaces the prefab name CreateGo assigned, so end-name checks against
        // GameObjDestroy.EndName still work on the copy.
        go.name = element.name;
        go.transform.position = new Vector3(element.transform.position.x, element.transform.position.y);
        go.GetComponent<GameObj>().HoverObj();

        // Lowers the panel's sorting order while pieces fly; AttackMonsterDone puts the attack
        // order back.
        instance.SetRenderSort(Constants.SORTINGORDER_ROOT);
        return go;
    }

    /// <summary>
    /// auto attack monster.
    /// </summary>
    /// <param name="onAttackComplete">Callback when attack  over.</param>
    public void StartAttack(ProcessManager.VoidDelegate onAttackComplete)
    {
        if (MonsterHP.Instance != null)
        {
            // totalATK keeps its old value when there is no MonsterHP instance.
            totalATK = MonsterHP.Instance.AtkShow;
        }

        onAttackMonsterComplete = onAttackComplete;
    }

    private void initAMC()
    {
        // The first piece of a volley fixes the expected total at the line's length, and later
        // pieces keep it until it is reset to 0. With 5 elements in the line, the fifth arrival
        // ends the volley.
        if (attackMonsterCount == 0)
        {
            attackMonsterCount = LineManager.Instance.ElementList.Count;
            attackMonsterNum = 0;
        }
    }

    /// <summary>
    ///  "element to pet" and "element to monster"  and all.
    /// </summary>
    /// <param name="gameObj">Game object.</param>
    public void StartAttack(GameObj gameObj)
    {
        if (gameObj == null)
        {
            return;
        }

        Element element = gameObj as Element;
        if (element == null)
        {
            return;
        }

        initAMC();

        GameObject gmAttack = GetAttack(element);
        // With no pet and no monster, the piece is discarded but still counted. With no pet and a
        // monster, it flies straight at the monster. With a pet, it flies to the pet first.
        if (colorPet == null)
        {
            if (monsterView == null)
            {
                FromeEleToNull(gmAttack);
            }
            else
            {
                // Kept until it arrives, so that a missing end-named piece can hand its name to it.
                attackElements.Add(gmAttack);
                FromEleToMonster(gmAttack, 0);
            }
        }
        else if (gmAttack == null)
        {
            // A piece that could not be made counts as arrived at the pet.
            ToPetComplete(null);
        }
        else
        {
            attackElements.Add(gmAttack);
            FromEleToPet(gmAttack, 0);
        }

        if (gmAttack == null && monsterView != null && element.name == GameObjDestroy.EndName)
        {
            // The end-named piece could not be made: the last piece made that is still on its way
            // takes its name and ends the volley, or the monster ends it now when there is none.
            GameObject last = attackElements.FindLast(g => g != null);
            if (last != null) { last.name = element.name; }
            else { monsterView.attackBeAttackDone(AttackMonsterDone); }
        }
    }

    /// <summary>
    /// The last expected piece ends the volley 0.1 s later. Invoke finds AttackMonsterDone by its
    /// name string, so renaming that method breaks this call without a compile error.
    /// </summary>
    private void FromeEleToNull(GameObject gameObject)
    {
        // A piece that could not be made still counts toward completion.
        if (gameObject != null) { GameObj.DestroyGameObject(gameObject); }

        attackMonsterNum++;
        if (attackMonsterNum < attackMonsterCount)
        {
            return;
        }

        Invoke("AttackMonsterDone", 0.1f);
    }

    private void FromEleToPet(GameObject gameObject, float delay)
    {
        // The target is the pet's UI_HIT bone, worked out from the pet's local position and then
        // converted to world space through the pet's parent.
        Spine.Bone bone = colorPet.spineAnimation.GetBoneByName(BFSpineAnimation.UI_HIT);
        Vector3 petScale = colorPet.spineAnimation.animationScale;
        Vector3 boneLocalPos = Extension.GetBonePos(colorPet.transform.localPosition, bone, petScale);
        Vector3 boneWorldPos = colorPet.transform.parent.TransformPoint(boneLocalPos);

        MoveTo(gameObject, boneWorldPos, speed_Tp, delay, ToPetComplete);
    }

    private void FromEleToMonster(GameObject gameObject, float delay)
    {
        // The monster's UI_HIT bone position is used directly as the world-space end of the tween.
        Vector3 bonePos = monsterView.spineAnimation.GetBonePosByNGUI(monsterView.MonsterPos, BFSpineAnimation.UI_HIT);
        MoveTo(gameObject, bonePos, speed_Tm, delay, ToMonsterComplete);
    }

    private void FromPetToMonster(float delay)
    {
        Vector3 endPos = monsterView.spineAnimation.GetBonePosByNGUI(monsterView.MonsterPos, BFSpineAnimation.UI_HIT);
        // Arrivals are counted again from zero, although the landing path through
        // ToMonsterComplete does not add to this count.
        attackMonsterNum = 0;

        Vector3 petPos = colorPet.transform.localPosition;
        Vector3 petScale = colorPet.spineAnimation.animationScale;
        // The pieces leave only when the pet's attack animation calls back with its bone, so that
        // they start from the bone's position.
        colorPet.spineAnimation.ChangeAnimation(PetView.SA_ATTACK, false,
            delegate(string animationName, Spine.Bone bone, object[] objects)
            {
                GameObject gameObject = null;
                Element elementA = null;

                int count = attackElements.Count;

                Vector3 bonePos = Extension.GetBonePos2(petPos, bone, petScale);
                for (int i = 0; i < count; i++)
                {
                    gameObject = attackElements[i];
                    // Each closure captures its own piece: gameObject is declared outside the
                    // loop, so a closure over it would see only the last piece.
                    GameObject target = gameObject;
                    gameObject.transform.localPosition = bonePos;
                    elementA = gameObject.GetComponent<Element>();
                    if (elementA != null)
                    {
                        elementA.AlphaElement(false);
                        elementA.HoverObj();
                    }

                    TweenParms parms = new TweenParms();
                    parms.Prop("position", endPos).Prop("localScale", new Vector3(0.7f, 0.7f, 0.7f));
                    parms.OnStart(() =>
                        {
                            // Resets the shrunken piece to full size when its delayed tween
                            // actually starts, after which it shrinks to 0.7 on the way.
                            target.transform.localScale = new Vector3(1f, 1f, 1f);
                        });
                    parms.Ease(EaseType.EaseInCirc).OnComplete(ToMonsterComplete, gameObject).Delay(delay);
                    HOTween.To(gameObject.transform, speed_pTm, parms);

                    // Staggers the launches: three pieces leave at 0, 0.02 and 0.04 s, each flying
                    // for speed_pTm.
                    delay += pTm_off;
                }
            });
    }

    private void MoveTo(GameObject gameObject, Vector3 endPos, float speed, float delay, TweenDelegate.TweenCallbackWParms callBack)
    {
        // A null piece gets no tween and no callback, so callers that must count it do so
        // themselves, as StartAttack does through ToPetComplete(null).
        if (gameObject == null)
        {
            return;
        }

        // Pieces start at 1.2 and shrink to 0.8 while they move.
        gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

        TweenParms parms = new TweenParms();
        parms.Prop("position", endPos).Prop("localScale", new Vector3(0.8f, 0.8f, 0.8f));
        parms.Ease(EaseType.EaseInCirc).OnComplete(callBack, gameObject).Delay(delay);
        HOTween.To(gameObject.transform, speed, parms);
    }

    void ToPetComplete(TweenEvent e)
    {
        GameObject gameObject = e == null ? null : ((object[])e.parms)[0] as GameObject;

        // Counted before the null check, so a piece that could not be made still counts as
        // arrived.
        attackMonsterNum++;

        Element element = gameObject == null ? null : gameObject.GetComponent<Element>();
        if (element != null)
        {
            element.OutObj();
            // Dimmed pieces wait at the pet until FromPetToMonster shows them again.
            element.UISprite.alpha = 0.6f;
        }

        if (attackMonsterNum < attackMonsterCount)
        {
            return;
        }

        // Runs once, on the last expected arrival. Without a monster, the pieces are destroyed,
        // the pet returns to standing and the volley ends; otherwise everything moves on to the
        // monster.
        colorPet.DestroyPetAttackBgEff();
        if (monsterView == null)
        {
            int count = attackElements.Count;
            GameObject game = null;
            for (int i = 0; i < count; i++)
            {
                game = attackElements[i];
                if (game != null)
                {
                    GameObj.DestroyGameObject(game);
                }
            }

            colorPet.spineAnimation.ChangeAnimation(PetView.SA_STAND);
            AttackMonsterDone();
        }
        else
        {
            FromPetToMonster(0);
        }
    }

    void ToMonsterComplete(TweenEvent e)
    {
        GameObject gameObject = ((object[])e.parms)[0] as GameObject;
        // Arrived: no longer on its way, so it can't take the name of a missing end-named piece.
        attackElements.Remove(gameObject);

        Element element = gameObject.GetComponent<Element>();

        bool isMonsterDamage = false;
        if (element != null && monsterView != null)
        {
            // AttackMonster reports whether the monster took the piece and receives
            // AttackMonsterDone as its completion callback; a piece that was not taken is
            // destroyed here.
            isMonsterDamage = monsterView.AttackMonster(element, AttackMonsterDone);
        }
        if (!isMonsterDamage)
        {
            GameObj.DestroyGameObject(gameObject);
        }
    }

    private void AttackMonsterDone()
    {
        // Zeroing the count lets the next volley's first piece recapture the line length in
        // initAMC.
        attackMonsterNum = attackMonsterCount = 0;
        instance.SetRenderSort();

        attackElements.Clear();
        if (onAttackMonsterComplete != null)
        {
            onAttackMonsterComplete();
            // Cleared after the call, so a second call of AttackMonsterDone does not fire it
            // again.
            onAttackMonsterComplete = null;
        }
    }
}
