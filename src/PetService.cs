/*
 * Manages the player's pets in Account.myPets. It creates pets from PetInstance data, raises their
 * level or star tier at a cost in resources and items, and keeps one selected pet per color in the
 * player's selectPet1 to selectPet5 fields. In this class addPet is the path that stores a new
 * pet: it saves, auto-selects the pet when its color slot is empty and notifies GameService. A pet
 * whose base Pet is already owned is not stored again but turned into pieces, which are granted as
 * items through ItemService. The item-used subscription lets an item with the get-pet logic add a
 * pet instance.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;

public class PetService : IService
{
    public PetService()
    {
    }

    public void onRegister()
    {
        GameService.Instance.itemUsedEvent += this.onItemUsed;
    }

    public void onInit()
    {
    }

    public void onTickSec()
    {
    }

    public void save()
    {
    }

    private MyPet createPet(PetInstance instance)
    {
        return createPet(instance.petLevelId, instance.petStarId);
    }

    /// <summary>
    /// Returns null and logs when either the level id or the star id is absent from its data table,
    /// so callers must check the result before storing it.
    /// </summary>
    private MyPet createPet(int petLevelId, int petStarId)
    {
        if (PetLevelData.datas.ContainsKey(petLevelId) && PetStarData.datas.ContainsKey(petStarId))
        {
            return new MyPet()
            {
                petLevelId = petLevelId,
                petStarId = petStarId
            };
        }
        Debug.Log("createPet error: " + petLevelId + "_" + petStarId);
        return null;
    }

    private void addPet(MyPet pet)
    {
        Account.addMyPets(pet);
        Account.saveMyPets();
        onPetCreated(pet);
        GameService.Instance.onPetAddNew(pet);
    }

    /// <summary>
    /// INIT_PETS is split by SP_2 into PetInstance ids. Entries that parse to 0 are skipped,
    /// unknown ids are logged, and only pets that were actually stored are returned.
    /// </summary>
    public List<MyPet> createFirstPets()
    {
        string[] toCreatPet = ConfigData.INIT_PETS.Split(Constants.SP_2);

        List<MyPet> createPets = new List<MyPet>();
        for (int i = 0; i < toCreatPet.Length; i++)
        {
            int petInstanceId = Util.toInt(toCreatPet[i], 0);
            if (petInstanceId == 0)
            {
                continue;
            }
            PetInstance pi = PetInstanceData.get(petInstanceId);
            if (pi != null)
            {
                MyPet petCreate = createPet(pi);
                if (petCreate != null)
                {

                    addPet(petCreate);
                    createPets.Add(petCreate);

                }
            }
            else
            {
                Debug.Log("Constants.INIT_PETS error: " + ConfigData.INIT_PETS);
            }
        }
        return createPets;
    }

    //宠物升级
    public bool petLevelUp(MyPet pet)
    {
        PetLevel srcLevel = PetLevelData.get(pet.petLevelId);
        // Refuses at the level cap, at a level without a next id, when gold or rare is short, or
        // when the next level is missing. All of these checks come before anything is spent, so
        // the two deductions below cannot be refused for lack of balance.
        if (srcLevel.lvl >= ConfigData.MAX_LEVEL)
        {
            return false;
        }
        //等级已满
        if (srcLevel.nextLevelId == 0)
        {
            return false;
        }

        if (Account.player.gold < srcLevel.levelUpGold || Account.player.rare < srcLevel.levelUpRare)
        {
            return false;
        }

        PetLevel desLevel = PetLevelData.get(srcLevel.nextLevelId);
        if (desLevel == null)
        {
            return false;
        }

        //消耗金币
        GameService.Instance.ResouceService.changeGold(-srcLevel.levelUpGold);
        TalkingDataTest.Instance.OnUse("升级宠物消耗金币", srcLevel.levelUpGold);
        GameService.Instance.ResouceService.changeRare(-srcLevel.levelUpRare);
        TalkingDataTest.Instance.OnUse("升级宠物消耗肥料", srcLevel.levelUpRare);
        //升级
        pet.petLevelId = desLevel.id;
        Account.saveMyPets();

        GameService.Instance.onPetLevelUp(pet, srcLevel, desLevel);

        // The sound is played at the map camera's transform, so this needs MapControler.instance
        // and its camera to exist.
        SoundManager.instance.Play("petUpdate", MapControler.instance.mapCamera.realCamera.transform);
        return true;
    }

    /// <summary>
    /// Checks gold and the required item stack before spending anything. The item is consumed
    /// through ItemService.useItem, which also notifies item-use listeners and removes the stack
    /// when it empties.
    /// </summary>
    public bool petStarUp(MyPet pet)
    {
        PetStar srcStar = PetStarData.get(pet.petStarId);

        if (srcStar.star >= ConfigData.MAX_STAR)
            return false;

        if (srcStar.nextStarId == 0)
            return false;

        if (Account.player.gold < srcStar.starUpGold)
            return false;

        BagItem itemEnough = GameService.Instance.ItemService.findByItemId(srcStar.starUpItemId);
        if (itemEnough == null)
            return false;

        if (itemEnough.itemNum < srcStar.starUpItemNum)
            return false;


        PetStar desStar = PetStarData.get(srcStar.nextStarId);
        if (desStar == null)
            return false;


        //消耗金币
        GameService.Instance.ResouceService.changeGold(-srcStar.starUpGold);
        TalkingDataTest.Instance.OnUse("宠物升心消耗金币", srcStar.starUpGold);
        //消耗道具
        GameService.Instance.ItemService.useItem(itemEnough, srcStar.starUpItemNum);
        //升星
        pet.petStarId = desStar.id;
        Account.saveMyPets();

        GameService.Instance.onPetStarUp(pet, srcStar, desStar);

        // MainGuidance.Instance may be absent; when it is present, the star-up step of the guide
        // is advanced and saved.
        if (MainGuidance.Instance != null)
        {
            MainGuidance.Instance.Next(MainGuidance.guidance_petStarUp);
            MainGuidance.Instance.saveGuidance();
        }
        SoundManager.instance.Play("petUpdate", MapControler.instance.mapCamera.realCamera.transform);
        return true;
    }


    /// <summary>
    /// Returns the created MyPet in both branches, including when it was turned into pieces and
    /// never stored. It returns null only when the instance's level or star id is unknown.
    /// </summary>
    public MyPet addPetInstance(PetInstance pi)
    {
        MyPet pet = createPet(pi);
        if (pet == null)
        {
            return null;
        }
        if (hasPet(pet))
        {
            toPieces(pi);

        }
        else
        {
            addPet(pet);
        }
        return pet;
    }

    //检测是否已有这个宠物 向上查找
    public bool hasPet(MyPet p)
    {
        // Compares base Pet ids found through each pet's PetLevel, so two pets of the same kind
        // match whatever their level or star.
        Pet meta = PetData.get(PetLevelData.get(p.petLevelId).petId);
        foreach (MyPet myPet in Account.myPets.Values)
        {
            Pet petMeta = PetData.get(PetLevelData.get(myPet.petLevelId).petId);
            if (petMeta.id == meta.id)
            {
                return true;
            }
        }
        return false;
    }

    //检测是否已有这个宠物 向下查找
    public bool hasPet(int petId)
    {
        foreach (MyPet myPet in Account.myPets.Values)
        {
            Pet petMeta = PetData.get(PetLevelData.get(myPet.petLevelId).petId);
            if (petId == petMeta.id)
            {
                return true;
            }
        }
        return false;
    }

    public MyPet getMyPet(int petId)
    {
        foreach (MyPet myPet in Account.myPets.Values)
        {
            Pet petMeta = PetData.get(PetLevelData.get(myPet.petLevelId).petId);
            if (petId == petMeta.id)
            {
                return myPet;
            }
        }
        return null;
    }
    //转碎片
    public void toPieces(PetInstance pi)
    {
        GameService.Instance.onPetToPieces(pi);
        // addItem can trigger auto-use of the piece item if its data marks it so.
        GameService.Instance.ItemService.addItem(pi.itemID, pi.pieces);
    }

    private void onItemUsed(BagItem bagItem, int useNum)
    {
        Item item = ItemData.get(bagItem.itemId);
        if (item == null)
        {
            return;
        }

        // logicParam is parsed as a PetInstance id, and one instance is added per call whatever
        // useNum is.
        if (item.logic == Constants.ITEM_LOGIC_GETPET)
        {
            PetInstance pi = PetInstanceData.get(int.Parse(item.logicParam));
            addPetInstance(pi);
        }
    }

    /// <summary>
    /// Slot i follows getSelectPetIds. A zero or unknown id leaves that slot null, and the array is
    /// COLOR_MAX long.
    /// </summary>
    public MyPet[] getSelectPets()
    {
        int[] ids = getSelectPetIds();
        MyPet[] pets = new MyPet[Constants.COLOR_MAX];
        for (int i = 0; i < ids.Length; i++)
        {
            if (ids[i] != 0 && Account.myPets.ContainsKey(ids[i]))
            {
                pets[i] = Account.myPets[ids[i]];
            }
        }
        return pets;
    }

    public int[] getSelectPetIds()
    {
        int[] sp = new int[Constants.COLOR_MAX];
        // Indexes 0 to 4 hold the purple, red, green, blue and yellow selections, the same mapping
        // selectPet writes through.
        sp[0] = Account.player.selectPet1;
        sp[1] = Account.player.selectPet2;
        sp[2] = Account.player.selectPet3;
        sp[3] = Account.player.selectPet4;
        sp[4] = Account.player.selectPet5;
        return sp;
    }

    /// <summary>
    /// The color of the pet's base Pet picks the slot; reselecting the pet already in its slot
    /// returns before saving.
    /// </summary>
    public void selectPet(MyPet myPet)
    {
        PetLevel p_level = PetLevelData.get(myPet.petLevelId);
        Pet p = PetData.get(p_level.petId);
        switch (p.color)
        {
            case Constants.COLOR_PURPLE:
                if (Account.player.selectPet1 == myPet.id)
                    return;
                Account.player.selectPet1 = myPet.id;
                break;
            case Constants.COLOR_RED:
                if (Account.player.selectPet2 == myPet.id)
                    return;
                Account.player.selectPet2 = myPet.id;
                break;
            case Constants.COLOR_GREEN:
                if (Account.player.selectPet3 == myPet.id)
                    return;
                Account.player.selectPet3 = myPet.id;
                break;
            case Constants.COLOR_BLUE:
                if (Account.player.selectPet4 == myPet.id)
                    return;
                Account.player.selectPet4 = myPet.id;
                break;
            case Constants.COLOR_YELLOW:
                if (Account.player.selectPet5 == myPet.id)
                    return;
                Account.player.selectPet5 = myPet.id;
                break;
        }
        GameService.Instance.AccountService.save();
    }
    //新的宠物产生后，检查该宠物的颜色是否已有宠物存在，不存在自动设置为该颜色的选中宠物
    private void onPetCreated(MyPet myPet)
    {
        PetLevel p_level = PetLevelData.get(myPet.petLevelId);
        Pet p = PetData.get(p_level.petId);
        switch (p.color)
        {
            case Constants.COLOR_PURPLE:
                if (Account.player.selectPet1 == 0)
                    selectPet(myPet);
                break;
            case Constants.COLOR_RED:
                if (Account.player.selectPet2 == 0)
                    selectPet(myPet);
                break;
            case Constants.COLOR_GREEN:
                if (Account.player.selectPet3 == 0)
                    selectPet(myPet);
                break;
            case Constants.COLOR_BLUE:
                if (Account.player.selectPet4 == 0)
                    selectPet(myPet);
                break;
            case Constants.COLOR_YELLOW:
                if (Account.player.selectPet5 == 0)
                    selectPet(myPet);
                break;
        }
    }

    /// <summary>
    /// Returns the first pet whose star record has the element id, in dictionary enumeration order,
    /// or null if none matches.
    /// </summary>
    public MyPet selectMyPetByElementId(int elementId)
    {
        foreach (MyPet p in Account.myPets.Values)
        {
            PetStar ps = PetStarData.get(p.petStarId);
            if (ps.elementId == elementId)
            {
                return p;
            }
        }
        return null;
    }

}
