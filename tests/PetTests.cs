/*
 * Drives the pet, egg and star screens through HostRun scripts, then checks pet and egg rules
 * directly against GameService in this process. Each HostRun.Run plays a text script of commands
 * (call, click, key, touch, frames, tree). The asserts read what the run recorded: r.Tree for a
 * dumped path, r.Save for the written save, and r.Player and r.Bag for single values. Classes in
 * the in-process collection run the game inside the test process through InProcess, and xUnit runs
 * one collection's tests one at a time, so their constructors guard setup that may already exist.
 */
using System;
using System.Linq;
using Data;
using Xunit;

public class PetTests
{
    /// <summary>
    /// Returns the first pet in the save's myPets list whose petLevelId passes the test, or null if
    /// none does. l starts at 0, so a pet without that field is tested as level 0.
    /// </summary>
    static JSONObject Pet(JSONObject save, Func<int, bool> level)
    {
        return save["myPets"].list.FirstOrDefault(p => { int l = 0; p.GetField(ref l, "petLevelId"); return level(l); });
    }

    [Fact]
    public void PetsLevelAndStarUpAndAShortfallOffersGemsOrEggs()
    {
        // pet0 and pet1 are the first two pet cells on page3. The script levels pet0 up, tries its
        // star-up, dismisses the shortfall box and then star-ups pet1.
        const string page = "UI Root/UIControler/Pet/page3/";
        HostRun r = HostRun.Run(Flows.ToPoint3 + Flows.Code("TREASURE") + @"
call UI Root/UIControler/Main/btnPet UISysBtn.onClick
frames 30
call " + page + @"pet0 UIPet.onLevelUpClick
frames 30
call UI Root/UIControler/PetLevelUp UIPetLevelUpPanel.onLevelUpClick
frames 30
call UI Root/UIControler/PetLevelUp UIPetLevelUpPanel.onStarUpClick
frames 30
call UI Root/UIControler/PetStarUp UIPetStarUpPanel.onStarUpClick
frames 30
tree UI Root/UIControler/MsgBox/text
call UI Root/UIControler/MsgBox UIMsgBoxPanel.onCancel
frames 30
key escape
frames 30
call " + page + @"pet1 UIPet.onStarUpClick
frames 30
call UI Root/UIControler/PetStarUp UIPetStarUpPanel.onStarUpClick
frames 30
tree " + page + "pet1\n");
        // The message box text reports 2 star-up pieces missing, so the first star-up attempt did
        // not go through.
        Assert.Contains(r.Tree("UI Root/UIControler/MsgBox/text"), l => l.Contains("升星材料不足，还差2个"));
        // The save is read once and checked for three things: a pet at level 302 after the
        // level-up, the pet at 901 holding star 91, and no pieces of item 1009 left.
        JSONObject save = r.Save();
        Assert.NotNull(Pet(save, l => l == 302));
        int star = 0;
        // If no pet is at level 901, Pet returns null and this line throws, failing the test.
        Pet(save, l => l == 901).GetField(ref star, "petStarId");
        Assert.Equal(91, star);
        Assert.Equal(0, r.Bag(1009));
        // 250 is the gold after Flows.ToPoint3, as the last test of this class checks. The sum
        // keeps each term visible: 250 + 2000 - 100 - 200 = 1950.
        Assert.Equal(250 + 2000 - 100 - 200, r.Player("gold"));
        // Rare is traced the same way: 50 + 200 - 10 = 240.
        Assert.Equal(50 + 200 - 10, r.Player("rare"));
    }

    [Fact]
    public void BelowPointThreeThePetAndEggScreensAreShut()
    {
        // The pet button is pressed after HostRun.ToMap, before point 3, so only the not-yet-open
        // hint appears in UITopPanel.
        HostRun r = HostRun.Run(HostRun.ToMap + "call UI Root/UIControler/Main/btnPet UISysBtn.onClick\nframes 3\ntree UI Root/UITopPanel/UIHintView\n");
        Assert.Contains(r.Tree("UI Root/UITopPanel/UIHintView"), l => l.Contains("系统尚未开启"));
    }

    [Fact]
    public void EggsCostGoldOrGemsAndGiveWhatTheyDraw()
    {
        // The first gold buy lacks gold and offers to make up the difference with 5 gems.
        // Accepting buys the egg, and the later gem buy then finds too few gems.
        HostRun r = HostRun.Run(Flows.ToPoint3 + @"
call UI Root/UIControler/Main/btnEgg UISysBtn.onClick
frames 30
call UI Root/UIControler/BuyPet UIEggPanel.goldBuyClick
frames 3
tree UI Root/UIControler/MsgBox/text
call UI Root/UIControler/MsgBox UIMsgBoxPanel.onOK
frames 240
call UI Root/UIControler/BuyPet UIEggPanel.gemBuyClick
frames 3
tree UI Root/UIControler/MsgBox/text
");
        // Index 0 reads the first dump of the message box text, the 5-gem offer. The plain call
        // below is checked for the refusal shown by the later dump.
        Assert.Contains(r.Tree("UI Root/UIControler/MsgBox/text", 0), l => l.Contains("金币不足，是否花费5宝石补足？"));
        Assert.Contains(r.Tree("UI Root/UIControler/MsgBox/text"), l => l.Contains("宝石不足"));
        JSONObject save = r.Save();
        // Only the accepted gold buy is logged, so eggLogs holds one entry.
        Assert.Equal(1, save["log"]["eggLogs"].Count);
        Assert.Equal(15, r.Player("gem"));
        Assert.Equal(0, r.Player("gold"));
    }

    [Fact]
    public void StarsAreSpentOnPiecesAndPetsButTheTotalStays()
    {
        // The star screen is opened twice: once before the code, to see the refusal, and again
        // after STARGIFT has added stars.
        const string open = "call UI Root/UIControler/Main/btnStar UISysBtn.onClick\nframes 60\n";
        HostRun r = HostRun.Run(Flows.ToPoint3 + open + @"
tree UI Root/UIControler/Star/petPanel/cell1
click UI Root/UIControler/Star/petPanel/cell0/exchange
frames 3
tree UI Root/UIControler/MsgBox/text
call UI Root/UIControler/MsgBox UIMsgBoxPanel.onOK
frames 30
key escape
frames 30
" + Flows.Code("STARGIFT") + open + @"
click UI Root/UIControler/Star/petPanel/cell0/exchange
frames 3
click UI Root/UIControler/MsgBox/ok
frames 30
click UI Root/UIControler/Star/petPanel/cell0/exchange
frames 3
tree UI Root/UIControler/MsgBox
call UI Root/UIControler/Star/piecePanel/cell0 StarExPieceCell.onExchange
frames 3
call UI Root/UIControler/MsgBox UIMsgBoxPanel.onOK
frames 60
");
        // cell1 has an m_lock child, so the second pet is still locked.
        Assert.Contains(r.Tree("UI Root/UIControler/Star/petPanel/cell1"), l => l.Contains("m_lock"));
        Assert.Contains(r.Tree("UI Root/UIControler/MsgBox/text"), l => l.Contains("星星不足"));
        // After the pet has been exchanged, a second click on the same cell opens no message box
        // at all.
        Assert.Empty(r.Tree("UI Root/UIControler/MsgBox"));
        // Spending lowers star while starTotal keeps what was earned: 1 left, 2 in total.
        Assert.Equal(1, r.Player("star"));
        Assert.Equal(2, r.Player("starTotal"));
        Assert.Equal(1, r.Bag(1001));
        Assert.Contains(r.Save()["myPets"].list, p => { int l = 0; p.GetField(ref l, "petLevelId"); return l == 501; });
    }

    [Fact]
    public void TheEggLessonGivesPetNineOnceAndDoesNotComeBack()
    {
        // Flows.ToPoint3 alone already passes the egg lesson: the save records guidanceDone as 0_3
        // and holds pet 901.
        HostRun first = HostRun.Run(Flows.ToPoint3);
        JSONObject player = first.Save()["player"];
        string done = null;
        player.GetField(ref done, "guidanceDone");
        Assert.Equal("0_3", done);
        Assert.NotNull(Pet(first.Save(), l => l == 901));

        // Restarting on first.Data loads that save. Neither the lesson's tweens nor its background
        // come back, and gold stays at 250, so nothing is granted twice.
        HostRun again = HostRun.Run("frames 5\ncall Bootstrap Bootstrap.onStartGameBtnClick\nframes 60\ntree UI Root/MainGuidance\n", first.Data);
        Assert.DoesNotContain(again.Tree("UI Root/MainGuidance"), l => l.Contains("TweenScale") || l.Contains("guidanceBg"));
        Assert.Equal(250, again.Player("gold"));
    }
}

[Collection("in-process")]
public class EggRuleTests
{
    /// <summary>
    /// MapControler and MainGuidance are built only when MainGuidance.Instance is missing, because
    /// the in-process game keeps them between tests. Run(0.1f) lets them start before a test uses
    /// them.
    /// </summary>
    public EggRuleTests()
    {
        InProcess.Start();
        if (MainGuidance.Instance == null)
            UnityEngine.Engine.Build(() =>
            {
                new UnityEngine.GameObject("MapControler").AddComponent<MapControler>();
                new UnityEngine.GameObject("MainGuidance").AddComponent<MainGuidance>();
            });
        InProcess.Run(0.1f);
    }

    [Fact]
    public void TheDrawFollowsTheWeightsAndAnOwnedPetBecomesItsPieces()
    {
        // A fixed seed makes the 2000 draws repeatable.
        UnityEngine.Random.generator = new System.Random(7);
        int pets = 0, draws = 2000;
        // Both events add to one counter, so pets counts every draw that produced a pet, whether
        // new or turned into pieces.
        PetAddNewEvent added = p => pets++;
        PetToPiecesEvent pieces = p => pets++;
        GameService.Instance.petAddNewEvent += added;
        GameService.Instance.petToPiecesEvent += pieces;
        for (int i = 0; i < draws; i++)
        {
            // Gold is set to one egg's price before each draw, so every draw is affordable and
            // none leaves gold over; the final 0 shows each draw spent exactly the price.
            Account.player.gold = ConfigData.BUY_PET_PRICE;
            Assert.True(GameService.Instance.EggService.goldEgg());
        }
        GameService.Instance.petAddNewEvent -= added;
        GameService.Instance.petToPiecesEvent -= pieces;
        // With 2000 draws the accepted range is 500 to 700, a pet share of 25% to 35%.
        Assert.InRange(pets, draws * 0.25, draws * 0.35);
        Assert.Equal(0, Account.player.gold);

        // Item 1003 may not be in the bag yet, so a missing entry counts as 0.
        int before = GameService.Instance.ItemService.findByItemId(1003) == null ? 0 : GameService.Instance.ItemService.findByItemId(1003).itemNum;
        // Adding pet instance 3 here is expected to add 5 pieces of item 1003.
        GameService.Instance.PetService.addPetInstance(PetInstanceData.get(3));
        Assert.Equal(before + 5, GameService.Instance.ItemService.findByItemId(1003).itemNum);
    }
}

public class LessonTests
{
    /// <summary>
    /// Restarts from an existing save: waits for the bootstrap, presses start, then gives the map
    /// 90 frames.
    /// </summary>
    const string Boot = "frames 5\ncall Bootstrap Bootstrap.onStartGameBtnClick\nframes 90\n";

    static string Done(HostRun r)
    {
        string done = null;
        r.Save()["player"].GetField(ref done, "guidanceDone");
        return done;
    }

    [Fact]
    public void TheLaterLessonsGiveTheirGiftsWalkTheirStepsAndAreRecorded()
    {
        HostRun r = HostRun.Run(Flows.ToPoint3);
        // Every later run starts on this same data directory, so each lesson's record adds to the
        // last: 0_3, then 0_3_5, 0_3_5_10, 0_3_5_10_11 and 0_3_5_10_11_12.
        string data = r.Data;

        // --lesson 5 starts that lesson. Its gem egg grants pet 2001 while gems stay at 20.
        r = HostRun.Run(Boot + @"
touch
frames 60
click UI Root/MainGuidance/btnEgg
frames 60
click UI Root/MainGuidance/gemBtn
frames 240
click UI Root/MainGuidance/btnClose
frames 60
", data, "--lesson", "5");
        Assert.Contains("onPetAddNew:2001", r.Output);
        Assert.Equal(20, r.Player("gem"));
        Assert.Equal("0_3_5", Done(r));

        // Lesson 10's star-up uses 2 yellow pet pieces, which shows up as a TalkingData item-use
        // line.
        r = HostRun.Run(Boot + @"
touch
frames 90
click UI Root/MainGuidance/btnPet
frames 60
click UI Root/MainGuidance/buttonStarUp
frames 60
click UI Root/MainGuidance/btnStarUp
frames 60
click UI Root/MainGuidance/btnClose
frames 30
click UI Root/MainGuidance/m_close
frames 60
", data, "--lesson", "10");
        Assert.Contains("TalkingData OnUse 使用背包道具:黄色宠物碎片 2", r.Output);
        Assert.Equal("0_3_5_10", Done(r));

        r = HostRun.Run(Boot + @"
touch
frames 90
click UI Root/MainGuidance/btnPet
frames 60
click UI Root/MainGuidance/color4
frames 60
click UI Root/MainGuidance/buttonLevelUp
frames 60
click UI Root/MainGuidance/btnLevelUp
frames 60
click UI Root/MainGuidance/btnClose
frames 30
click UI Root/MainGuidance/m_close
frames 60
", data, "--lesson", "11");
        Assert.Equal("0_3_5_10_11", Done(r));

        // STARGIFT supplies the stars that lesson 12's exchange spends. The final save has pets at
        // 2002 and 501.
        r = HostRun.Run(Boot + Flows.Code("STARGIFT") + @"
frames 30
click UI Root/MainGuidance/btnStar
frames 60
click UI Root/MainGuidance/cell0/exchange
frames 60
click UI Root/MainGuidance/ok
frames 60
", data, "--lesson", "12");
        Assert.Equal("0_3_5_10_11_12", Done(r));
        JSONObject save = r.Save();
        int[] levels = save["myPets"].list.Select(p => { int l = 0; p.GetField(ref l, "petLevelId"); return l; }).ToArray();
        Assert.Contains(2002, levels);
        Assert.Contains(501, levels);
    }
}

[Collection("in-process")]
public class PetRuleTests
{
    public PetRuleTests() { InProcess.Start(); }

    [Fact]
    public void LevelAndStarUpAreRefusedWithoutTheirCostsAndAtTheTop()
    {
        // Pet 1 is set to level 101 and star 10, then refused in turn: with no gold, with no rare,
        // at level 103, for star-up without item 1001, and at star 12 even with 10 of item 1001.
        PetService pets = GameService.Instance.PetService;
        MyPet pet = pets.getMyPet(1);
        pet.petLevelId = 101;
        pet.petStarId = 10;
        Account.player.gold = 0;
        Account.player.rare = 100;
        Assert.False(pets.petLevelUp(pet));
        Account.player.gold = 1000;
        Account.player.rare = 0;
        Assert.False(pets.petLevelUp(pet));
        pet.petLevelId = 103;
        Account.player.rare = 100;
        Assert.False(pets.petLevelUp(pet));
        Assert.False(pets.petStarUp(pet));
        pet.petStarId = 12;
        GameService.Instance.ItemService.addItem(1001, 10);
        Assert.False(pets.petStarUp(pet));
        // None of the refusals spent anything: gold, level and star remain as set.
        Assert.Equal(1000, Account.player.gold);
        Assert.Equal(103, pet.petLevelId);
        Assert.Equal(12, pet.petStarId);
    }
}
