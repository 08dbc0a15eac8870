/*
 * Holds the state of the loaded battle scene: the instantiated scene object, the monster spawn
 * points found in it, the level's monsters with a window of live monster views, and the pet views.
 * LoadScene does one of two things. If the same scene id is requested again, it rebuilds only the
 * monsters. Otherwise it tears the old scene down, instantiates the new one, and runs InitData to
 * map spawn points, spawn monsters, create pets and wire camera events. currPos and currColor mark
 * the monster under attack. MonsterDie advances them, and the element attack methods act on the
 * view currPos selects.
 */
using System;
using System.Collections.Generic;
using Data;
using UnityEngine;

public class GameScene
{
    GameObject sceneObj;
    Monstor[] levelMonsters;
    /// <summary>
    /// Spawn point transforms keyed by the number after "monster_" in their names; filled by
    /// initMonsterPos each time a new scene is instantiated.
    /// </summary>
    Dictionary<int, Transform> MonsterPos = new Dictionary<int, Transform>();
    /// <summary>
    /// Parallel to levelMonsters by index. Only the current monster and the one after it get views
    /// ahead of time; other slots stay null until reached, and dead monsters' slots are set back to
    /// null.
    /// </summary>
    MonsterView[] Monsters;
    PetView[] Pets;
    /// <summary>
    /// pos of the monster under attack, or -1 when none is left or no level is loaded.
    /// </summary>
    int currPos = -1;
    Scene scene;
    public Scene Scene
    {
        get { return scene; }
    }
    public GameObject SceneObj
    {
        get { return sceneObj; }
    }
    /// <summary>
    /// Immunity color of the current monster; 0 when no monster is current.
    /// </summary>
    int currColor;
    public int CurrColor
    {
        get { return currColor; }
    }

    /// <summary>
    /// Pets are not cleared here, so initPets keeps the existing pet views across scene changes.
    /// </summary>
    private void ClearData()
    {
        MonsterPos.Clear();
        DestroyMonster();
        scene = null;
        currPos = -1;
        currColor = 0;
    }
    private void InitData(CameraPath cp)
    {
        // Must run before updateMonster, which looks up each monster's spawn point in MonsterPos
        // and throws on a missing key.
        initMonsterPos(sceneObj);
        updateMonster();
        initPets();
        initCameraPathEvent(cp);
    }

    /// <summary>
    /// On the same-scene path cpa and cp keep the values the caller passed; they are assigned only
    /// after a new scene is instantiated. Returns false when no scene data exists for sceneId or
    /// the resource does not instantiate as a GameObject.
    /// </summary>
    public bool LoadScene(int sceneId, ref CameraPathAnimator cpa, ref CameraPath cp)
    {
        if (this.scene != null && this.scene.id == sceneId)
        {
            // Same scene already loaded: keep the scene object, spawn points and camera events,
            // and only recreate the monsters for the current level.
            DestroyMonster();
            updateMonster();
        }
        else
        {
            ClearData();
            if (sceneObj != null)
            {
                // The old scene object is destroyed only after ClearData has destroyed its monster
                // views.
                UnityEngine.Object.Destroy(sceneObj);
            }
            scene = SceneData.get(sceneId);
            if (scene == null)
            {
                return false;
            }
            UnityEngine.Object res = ResourceManager.SceneRes(scene.resource);
            if (res == null)
            {
                //测试临时处理方式
                res = ResourceManager.SceneRes("Scene_Fight_4");
            }
            sceneObj = UnityEngine.Object.Instantiate(res) as GameObject;
            if (sceneObj == null)
            {
                return false;
            }
            sceneObj.name = "scene_" + scene.resource;
            sceneObj.transform.parent = SceneManager.Instance.transform;
            sceneObj.transform.localPosition = Vector3.zero;

            cpa = sceneObj.GetComponentInChildren<CameraPathAnimator>();
            cp = sceneObj.GetComponentInChildren<CameraPath>();
            InitData(cp);
        }
        return true;
    }




    public PetView[] GetAllPets()
    {
        return Pets;
    }
    /// <summary>
    /// Returns the first pet whose color matches, or null when none matches or the pets are not
    /// created yet.
    /// </summary>
    public PetView GetPetByColor(int color)
    {
        if (Pets == null)
        {
            return null;
        }
        for (int i = 0; i < Pets.Length; i++)
        {
            if (Pets[i].Pet.color == color)
            {
                return Pets[i];
            }
        }
        return null;
    }
    public Monstor[] GetAllMonster()
    {
        return levelMonsters;
    }
    /// <summary>
    /// Counts positions from the current one to the last, e.g. current pos 2 and last pos 5 gives
    /// 4; this assumes positions are consecutive and in array order. After the last monster died
    /// (currPos -1) it is 0.
    /// </summary>
    public int GetMonsterNum()
    {
        int len = levelMonsters.Length;
        if (len == 0 || currPos == -1)
        {
            return 0;
        }
        int lastPos = levelMonsters[len - 1].pos;
        return lastPos - currPos + 1;
    }
    /// <summary>
    /// Matches by spawn position rather than array index; null slots for dead or not yet spawned
    /// monsters are skipped.
    /// </summary>
    public MonsterView GetMonster(int pos)
    {
        if (Monsters == null)
        {
            return null;
        }
        for (int i = 0, len = Monsters.Length; i < len; i++)
        {
            if (Monsters[i] != null && Monsters[i].Pos == pos)
            {
                return Monsters[i];
            }
        }
        return null;
    }
    public MonsterView GetMonster()
    {
        return GetMonster(currPos);
    }
    /// <summary>
    /// Order matters: updateNextMonster reads mv.Pos and mv.HP before DestroyMonster releases mv.
    /// When currPos ends up -1, every monster in the level is dead and AttackManager is told to
    /// refresh.
    /// </summary>
    public void MonsterDie(MonsterView mv)
    {
        GameControler.Instance.gameUI.UpdateGoal((int)TargetType.KILL, 1);
        updateNextMonster(mv);
        DestroyMonster(mv);
        if (currPos == -1)
        {
            AttackManager.Instance.UpdateMonster();
        }
        SceneManager.Instance.CameraPlay(0.7f);
    }
    public void ClearElementATK()
    {
        MonsterView mv = GetMonster();
        if (mv == null)
        {
            return;
        }
        mv.ClearElementATK();
    }
    /// <summary>
    /// Registers the element with the pet skill panel and with the current monster if there is one,
    /// then refreshes the knocking view; a null element does nothing.
    /// </summary>
    public void AddElementATK(Element element)
    {
        if (element == null)
        {
            return;
        }
        GameControler.Instance.petSkillPanel.AddElementAttack(element);
        MonsterView mv = GetMonster();
        if (mv != null)
        {
            mv.AddElementATK(element);
        }
        KnockingView.UpdateKnockingView();
    }

    public void DelElementATK(Element element)
    {
        if (element == null)
        {
            return;
        }
        GameControler.Instance.petSkillPanel.DelElementAttack(element);
        MonsterView mv = GetMonster();
        if (mv != null)
        {
            mv.DelElementATK(element);
        }
        KnockingView.UpdateKnockingView();
    }

    public void HideMonsterHP()
    {
        MonsterView mv = GetMonster();
        if (mv == null)
        {
            return;
        }
        mv.HideHp();
    }


    /// <summary>
    /// Scans every transform under the scene, root included. A name starting with "monster_" must
    /// end in an integer, or int.Parse throws. Each number may appear only once, because
    /// Dictionary.Add throws on a duplicate key. Example: "monster_3" maps pos 3 to that transform.
    /// </summary>
    private void initMonsterPos(GameObject sceneObj)
    {
        Transform[] trans = sceneObj.GetComponentsInChildren<Transform>();
        string str;
        string monsterKey = "monster_";
        for (int i = 0, len = trans.Length; i < len; i++)
        {
            str = trans[i].name;
            if (str.IndexOf(monsterKey) == 0)
            {
                int pos = int.Parse(str.Substring(monsterKey.Length));
                MonsterPos.Add(pos, trans[i]);
            }
        }
    }
    /// <summary>
    /// Reloads the monster list for the current map point's level and creates views for at most the
    /// first two monsters; the first becomes current. For positions 1, 2, 3 it spawns views at 1
    /// and 2 and sets currPos to 1. With no monsters currPos stays -1 and currColor keeps its
    /// earlier value.
    /// </summary>
    private void updateMonster()
    {
        currPos = -1;
        Monstor mon;
        List<Monstor> mons = MonstorData.getLevelMonstor(GameControler.Instance.MapPoint.levelId);
        levelMonsters = mons.ToArray();
        Monsters = new MonsterView[levelMonsters.Length];

        for (int i = 0, len = levelMonsters.Length < 2 ? levelMonsters.Length : 2; i < len; i++)
        {
            mon = levelMonsters[i];
            Monsters[i] = MonsterView.CreateMV(mon, MonsterPos[mon.pos]);
            if (currPos == -1)
            {
                currPos = mon.pos;
                currColor = mon.immunoColor;
            }
        }
    }
    /// <summary>
    /// Makes the monster after mv current and keeps a view ready for the one after that. Example:
    /// index 0 dies with HP -30, so index 1 becomes current, a view is created for index 2 if
    /// missing, and index 1 takes the 30 overkill damage. If mv is the last monster or its pos is
    /// not found, currPos becomes -1 and currColor 0.
    /// </summary>
    private void updateNextMonster(MonsterView mv)
    {
        int nextIndex = -1;
        int monNum = levelMonsters.Length;
        for (int i = 0; i < monNum; i++)
        {
            if (levelMonsters[i].pos == mv.Pos)
            {
                nextIndex = i + 1;
                break;
            }
        }
        if (nextIndex == -1 || nextIndex >= monNum)
        {
            currPos = -1;
            currColor = 0;
        }
        else
        {
            Monstor mon = levelMonsters[nextIndex];
            currPos = mon.pos;
            currColor = mon.immunoColor;
            if (Monsters[nextIndex] == null)
            {
                Monsters[nextIndex] = MonsterView.CreateMV(mon, MonsterPos[mon.pos]);
            }
            nextIndex++;
            if (nextIndex < monNum && Monsters[nextIndex] == null)
            {
                mon = levelMonsters[nextIndex];
                Monsters[nextIndex] = MonsterView.CreateMV(mon, MonsterPos[mon.pos]);
            }
            if (mv.HP < 0)//攻击下一个怪物
            {
                // nextIndex was incremented above, so nextIndex - 1 is the newly current monster.
                Monsters[nextIndex - 1].AttackMonster(-mv.HP);
            }
        }
    }
    /// <summary>
    /// Clears mv's slot in Monsters so GetMonster no longer finds it; mv.Destroy runs even when mv
    /// is not found in the array.
    /// </summary>
    private void DestroyMonster(MonsterView mv)
    {
        if (mv == null)
        {
            return;
        }
        int index = -1;
        for (int i = 0, len = Monsters.Length; i < len; i++)
        {
            if (Monsters[i] == mv)
            {
                index = i;
            }
        }
        mv.Destroy();
        if (index > -1)
        {
            Monsters[index] = null;
        }
    }

    /// <summary>
    /// Builds pet views only while Pets is null, which holds until Destroy. Null entries in the
    /// selected pets are skipped so Pets has no gaps, and the skill panel is initialized after the
    /// views exist.
    /// </summary>
    private void initPets()
    {
        if (Pets != null)
        {
            return;
        }
        MyPet[] selectPets = GameService.Instance.PetService.getSelectPets();
        List<MyPet> myPets = new List<MyPet>();
        for (int i = 0; i < selectPets.Length; i++)
        {
            MyPet p = selectPets[i];
            if (p == null)
            {
                continue;
            }
            myPets.Add(p);
        }
        Pets = new PetView[myPets.Count];
        for (int i = 0; i < Pets.Length; i++)
        {
            Pets[i] = PetView.CreatePV(myPets[i]);
        }
        GameControler.Instance.petSkillPanel.InitPetSkillPanel();
    }


    /// <summary>
    /// Turns the first N path events into calls to CameraStop on the SceneManager object, N being
    /// the smaller of the path's and the event list's point counts. The string argument is the
    /// 1-based index and the event's world position joined by underscores. Example: the second
    /// event at (3.5, 0, -2) gives "2_3.5_0_-2".
    /// </summary>
    private void initCameraPathEvent(CameraPath cp)
    {
        CameraPathEventList events = cp.eventList;
        int eventNum = cp.realNumberOfPoints;
        if (eventNum > events.realNumberOfPoints)
        {
            eventNum = events.realNumberOfPoints;
        }
        for (int i = 0; i < eventNum; i++)
        {
            CameraPathEvent cpe = events[i];
            cpe.type = CameraPathEvent.Types.Call;
            cpe.target = SceneManager.Instance.gameObject;
            cpe.methodName = "CameraStop";
            cpe.methodArgument = (i + 1) + "_" + cpe.worldPosition.x + "_" + cpe.worldPosition.y + "_" + cpe.worldPosition.z;
            cpe.argumentType = CameraPathEvent.ArgumentTypes.String;
        }
    }


    /// <summary>
    /// Destroys each non-null view and drops both monster arrays, so GetMonster returns null until
    /// updateMonster runs again.
    /// </summary>
    private void DestroyMonster()
    {
        if (Monsters != null && Monsters.Length > 0)
        {
            for (int i = 0, len = Monsters.Length; i < len; i++)
            {
                if (Monsters[i] != null)
                {
                    UnityEngine.Object.Destroy(Monsters[i]);
                }
            }
        }
        Monsters = null;
        levelMonsters = null;
    }

    /// <summary>
    /// Resets every field to the unloaded state, including Pets, so a later InitData creates the
    /// pet views again.
    /// </summary>
    public void Destroy()
    {
        MonsterPos.Clear();
        sceneObj = null;
        Monsters = null;
        levelMonsters = null;
        Pets = null;
        scene = null;
        currPos = -1;
        currColor = 0;
    }
}
