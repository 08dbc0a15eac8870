/*
 * Drives the host in its own process through command scripts, as a player would, then checks what
 * it printed and the save it wrote. Each run starts from a fresh save folder with seed 1, so
 * boards come out the same and the scripts can name fixed cells. These tests are not in the
 * in-process collection, because each game lives in a separate process.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// One drag: press the first cell, pass over the rest, release on the first. It then waits 150
    /// frames and prints the step counter, so each call leaves one lblStep block in the output.
    /// </summary>
    static string Draw(params string[] cells)
    {
        string s = "press UI Root/GamePanel/ele_" + cells[0] + "\n";
        foreach (string c in cells.Skip(1)) s += "over UI Root/GamePanel/ele_" + c + "\n";
        return s + "release UI Root/GamePanel/ele_" + cells[0] + "\nframes 150\ntree UI Root/GameUI/lblStep\n";
    }

    [Fact]
    public void ChoosingALevelShowsItsPanelAndALockedPointItsHint()
    {
        HostRun r = HostRun.Run(HostRun.ToMap + @"
touch m_mapPoints/point_1
frames 30
tree UI Root/UIControler/Start
key escape
frames 2
add Tests/Open TestOpen
call Tests/Open TestOpen.click
frames 30
tree UI Root/MainGuidance
touch m_mapPoints/point_3
frames 3
tree UI Root/UITopPanel/UIHintView
");
        string[] start = r.Tree("UI Root/UIControler/Start");
        Assert.Contains(start, l => l.Contains("nameLabel [UILabel \"1\"]"));
        Assert.Contains(start, l => l.Contains("goal0 [UISprite '1', UILabel \"10\"]"));
        Assert.Contains(start, l => l.Contains("stepLabel [UILabel \"15\"]"));
        Assert.Contains(start, l => l.Contains("energyLabel [UILabel \"x5\"]"));
        Assert.Contains(r.Tree("UI Root/UITopPanel/UIHintView"), l => l.Contains("累计获得2颗星星解锁该关卡"));
        // The map built again: the finished opening lesson does not come back.
        Assert.DoesNotContain(r.Tree("UI Root/MainGuidance"), l => l.Contains("BeginGuidanceView"));
    }

    [Fact]
    public void TappingAPetShowsEachColoursAttackAndADrawnLineItsCharge()
    {
        // Point 1 is replayed after its win; the drag is never released, so the last print of the
        // panel shows the line while it is still held.
        HostRun r = HostRun.Run(Flows.WinLevel1 + Flows.Start1 + @"
click UI Root/AttackManager/pet_3_1_3
frames 3
tree UI Root/Camera/petSkillPanel
click UI Root/AttackManager/pet_3_1_3
press UI Root/GamePanel/ele_2_4
over UI Root/GamePanel/ele_2_5
over UI Root/GamePanel/ele_2_6
tree UI Root/Camera/petSkillPanel
");
        // Tree(path, 0) takes the first print of the panel, Tree(path) the last.
        string[] open = r.Tree("UI Root/Camera/petSkillPanel", 0), line = r.Tree("UI Root/Camera/petSkillPanel");
        Assert.Equal(5, open.Count(l => l.Contains("[PetInfoView]")));
        Assert.Contains(open, l => l.Contains("txtAttack [UILabel \"15\"]"));
        // Skip(1) passes over the panel's own line, so the two lines compared are the first
        // entries under it.
        Assert.Equal(new[] { "petInfo2 [PetInfoView]", "skillItem [UISprite 'element_13']" }, line.Skip(1).Take(2).Select(l => l.Trim()));
    }

    [Fact]
    public void ChoosingAPetChangesTheTeamTheSaveAndThePetsOfTheLevel()
    {
        // choose3's btnDown runs before the level starts; the test then finds the chosen pet in
        // myPets by the id stored in selectPet3.
        HostRun r = HostRun.Run(HostRun.ToMap + @"
touch m_mapPoints/point_1
frames 30
call UI Root/UIControler/Start/petGrids/choose3 UIStartPetChoose.btnDown
frames 2
call UI Root/UIControler/Start UIStartPanel.onStart
frames 180
tree UI Root/AttackManager
");
        JSONObject save = r.Save();
        int selected = r.Player("selectPet3"), level = 0;
        JSONObject pet = save["myPets"].list.First(p => { int id = 0; p.GetField(ref id, "id"); return id == selected; });
        pet.GetField(ref level, "petLevelId");
        Assert.Equal(601, level);
        Assert.Contains(r.Tree("UI Root/AttackManager"), l => l.Contains("pet_3_1_6 [PetView"));
    }

    [Fact]
    public void TheGuidedLinesLeaveThreeGreensWhoseLineWinsLevelOneAndOpensTheNextPoint()
    {
        // The first Draw comes before the guided lines and is refused: the host reports that
        // ele_3_3 takes no touch, and the step counter stays at 15. The guide's tip is printed
        // before Finish1 closes it.
        HostRun r = HostRun.Run(HostRun.ToMap + Flows.Start1 + Draw("3_3", "3_4", "2_5") + Flows.Guided1 + "tree UI Root/Camera/Control-Guidance2(Clone)\n" + Flows.Finish1 + @"
tree UI Root/GamePanel
tree UI Root/Camera/succPanel
call UI Root/Camera/succPanel SuccPanel.onClose
frames 90
tree m_mapPoints
");
        Assert.Contains("! UI Root/GamePanel/ele_3_3 takes no touch (its collider is off)", r.Output);
        Assert.Contains(r.Tree("UI Root/GameUI/lblStep"), l => l.Contains("\"15\""));
        Assert.Contains(r.Tree("UI Root/Camera/Control-Guidance2(Clone)"), l => l.Contains("m_lblMsg [UILabel \"消除3个四叶草，才可以过关哟！~\"]"));
        // The last line took two cells of the bottom row: the pieces above fall into them.
        Assert.Contains(r.Tree("UI Root/GamePanel"), l => l.Contains("ele_6_1 [ElementHandle"));
        Assert.Contains(r.Tree("UI Root/GamePanel"), l => l.Contains("ele_6_2 [ElementHandle"));
        Assert.Contains(r.Tree("UI Root/Camera/succPanel"), l => l.Contains("m_spoils [UISprite '10000']"));
        Assert.Contains(r.Tree("m_mapPoints"), l => l.Contains("point_2 [MapLevelPoint"));
        Assert.Equal(2, r.Player("mapPoint"));
        Assert.Equal(1, r.Player("star"));
        Assert.Equal(1, r.Player("starTotal"));
        Assert.Equal(30, r.Player("energy"));
        JSONObject point = r.Save()["mapPoints"][0];
        bool won = false;
        point.GetField(ref won, "isWined");
        Assert.True(won);
    }

    [Fact]
    public void LinesNeedThreeOfOneColourNoWallBetweenAndTakeTheRainbow()
    {
        // The step count stays at 20 after the first two drags, which are not taken as lines, and
        // falls to 19 after the third, which is.
        HostRun r = HostRun.Run(Flows.WinLevel1 + Flows.Start1 + Draw("0_3", "0_4", "0_5") + Draw("0_4", "0_5") + Draw("2_8", "3_8", "4_8"));
        string[] steps = r.Output.Split('\n').Where(l => l.StartsWith("lblStep")).ToArray();
        // Substring(IndexOf('"'), 4) keeps the value with its quotes, which fits two-digit counts
        // such as "20".
        Assert.Equal(new[] { "\"20\"", "\"20\"", "\"19\"" }, steps.Select(l => l.Substring(l.IndexOf('"'), 4)).ToArray());
    }

    [Fact]
    public void WhenTheStepsRunOutTheLevelIsLostOrRestarted()
    {
        // A kept-running session is used, since each drag depends on the board that the previous
        // one left.
        using (HostSession s = new HostSession())
        {
            s.Do(Flows.WinLevel1 + Flows.Start1);
            string camera = "";
            for (int i = 0; i < 30 && !camera.Contains("stepDonePanel ["); i++)
            {
                string tree = s.Do("tree UI Root/GamePanel");
                // avoid = 3 skips lines starting on colour 3, which is drawn only when no other
                // line is found. If both calls give null, the concatenation yields just "frames
                // 150" and the round only waits.
                s.Do((HostSession.Line(tree, 3, 3) ?? HostSession.Line(tree)) + "frames 150");
                camera = s.Do("tree UI Root/Camera");
            }
            Assert.Contains("stepDonePanel [", camera);
            // gonoGame prints the tip from AppTipPanel and leaves lblStep at 0; escape closes the
            // tip before endGame is called.
            string paid = s.Do("call UI Root/Camera/stepDonePanel StepDonePanel.gonoGame\nframes 3\ntree UI Root/AppTipPanel(Clone)\ntree UI Root/GameUI/lblStep\nkey escape\nframes 2");
            Assert.Contains("本次支付失败", paid);
            Assert.Contains("lblStep [UILabel \"0\"]", paid);
            // endGame opens the fail panel and logs OnFailed with the level's name; closing it
            // goes back to the map.
            string failed = s.Do("call UI Root/Camera/stepDonePanel StepDonePanel.endGame\nframes 3\ntree UI Root/Camera/failPanel");
            Assert.Contains("failPanel [FailPanel]", failed);
            Assert.Contains("OnFailed 第1关2星关卡", failed);
            s.Do("call UI Root/Camera/failPanel FailPanel.onClose\nframes 90");
        }
    }

    [Fact]
    public void ItemsComeFromTheBagOrAreOfferedForSaleUnpaid()
    {
        // The bag's 2001 shows 2, and one use on ele_3_3 leaves 1. ItemView_2002 has none, so its
        // buy view opens and onBuyItem logs doPay(7), while the bag's 2002 stays at 0.
        HostRun r = HostRun.Run(Flows.WinLevel1 + Flows.Code("STARGIFT") + Flows.Start1 + @"
tree UI Root/ItemViewManager/ItemView_2001
click UI Root/ItemViewManager/ItemView_2001
frames 3
click UI Root/GamePanel/ele_3_3
frames 120
tree UI Root/ItemViewManager/ItemView_2001
click UI Root/ItemViewManager/ItemView_2002
frames 3
tree UI Root/Camera/buyItemView
call UI Root/Camera/buyItemView BuyItemView.onBuyItem
frames 4
");
        Assert.Contains(r.Output.Split('\n'), l => l.Contains("numLabel [UILabel \"2\"]"));
        Assert.Contains(r.Tree("UI Root/ItemViewManager/ItemView_2001"), l => l.Contains("numLabel [UILabel \"1\"]"));
        Assert.Contains("TalkingData OnUse 使用背包道具:锤子 1", r.Output);
        Assert.Contains(r.Tree("UI Root/Camera/buyItemView"), l => l.Contains("m_lblName [UILabel \"魔法棒\"]"));
        Assert.Contains("GameAPI doPay(7)", r.Output);
        Assert.Equal(1, r.Bag(2001));
        Assert.Equal(0, r.Bag(2002));
    }

    [Fact]
    public void PlusFiveStepsIsBoughtForGemsAndAddsItsStepsInTheLevel()
    {
        // The item tab's cell 7 is bought with the gems from the code, then used in the level: the
        // steps go from the replayed level's 20 to 25, and the bag's 2007 is used up.
        HostRun r = HostRun.Run(Flows.WinLevel1 + Flows.Code("TREASURE") + Flows.Buy("itemToggle", "itemPanel/cell7 UIShopItemCell.onClick") + Flows.Start1 + @"
click UI Root/ItemViewManager/ItemView_2007
frames 60
tree UI Root/GameUI/lblStep
");
        Assert.Contains(r.Tree("UI Root/GameUI/lblStep"), l => l.Contains("\"25\""));
        Assert.Equal(0, r.Bag(2007));
        Assert.Equal(20 + 200 - 25, r.Player("gem"));
    }

    [Fact]
    public void PauseRestartsAndGivesUpAndWithoutEnergyTheEnergyShopOpens()
    {
        // With 30 energy at 5 a start, the first start and five restarts make the six OnBegin
        // lines and use it all. The sixth restart finds 0 energy, so the pause panel stays open,
        // and starting point 1 again opens BuyEnergy at 0/30.
        string restart = "key escape\nframes 3\nclick UI Root/Camera/pausePanel/m_btnRestart\nframes 180\n";
        HostRun r = HostRun.Run(Flows.WinLevel1 + Flows.Start1 + string.Concat(Enumerable.Repeat(restart, 6)) + @"
tree UI Root/Camera/pausePanel
call UI Root/Camera/pausePanel PausePanel.onGiveup
frames 3
tree UI Root/Camera/failPanel
call UI Root/Camera/failPanel FailPanel.onClose
frames 90
touch m_mapPoints/point_1
frames 30
call UI Root/UIControler/Start UIStartPanel.onStart
frames 3
tree UI Root/UIControler/BuyEnergy
");
        Assert.Equal(6, r.Output.Split('\n').Count(l => l == "TalkingData OnBegin 第1关2星关卡"));
        Assert.Contains(r.Tree("UI Root/Camera/pausePanel"), l => l.Contains("pausePanel [PausePanel]"));
        Assert.Contains("OnFailed 第1关2星关卡 玩家放弃", r.Output);
        Assert.Contains(r.Tree("UI Root/UIControler/BuyEnergy"), l => l.Contains("energyLabel [UILabel \"0/30\"]"));
        Assert.Equal(0, r.Player("energy"));
    }
}

public class GuideTests
{
    [Fact]
    public void TheLevelThreeGuideGivesItsItemForTheSwapThatMakesItsLines()
    {
        // ToPoint3 wins levels 1 and 2 and finishes the egg lesson, so point 3 is open. The guide
        // shows item 2004, which swaps ele_3_5 and ele_4_6, and the two five-cell lines drawn
        // after the swap win level 3.
        HostRun r = HostRun.Run(Flows.ToPoint3 + @"
touch m_mapPoints/point_3
frames 30
call UI Root/UIControler/Start UIStartPanel.onStart
frames 180
tree UI Root/Camera/Control-Guidance3(Clone)
click UI Root/Camera/MaskBg
frames 60
click UI Root/ItemViewManager/ItemView_2004
frames 30
click UI Root/GamePanel/ele_3_5
frames 30
click UI Root/GamePanel/ele_4_6
frames 90
press UI Root/GamePanel/ele_1_5
over UI Root/GamePanel/ele_2_6
over UI Root/GamePanel/ele_3_5
over UI Root/GamePanel/ele_4_4
over UI Root/GamePanel/ele_3_3
release UI Root/GamePanel/ele_1_5
frames 240
press UI Root/GamePanel/ele_6_4
over UI Root/GamePanel/ele_5_5
over UI Root/GamePanel/ele_4_6
over UI Root/GamePanel/ele_3_7
over UI Root/GamePanel/ele_2_8
release UI Root/GamePanel/ele_6_4
frames 240
tree UI Root/Camera/succPanel
");
        Assert.Contains(r.Tree("UI Root/Camera/Control-Guidance3(Clone)"), l => l.Contains("m_item [UISprite '2004']"));
        Assert.Contains("TalkingData OnUse 使用临时道具:交换 1", r.Output);
        Assert.Contains("TalkingData OnCompleted 第3关1星关卡", r.Output);
        Assert.Contains(r.Tree("UI Root/Camera/succPanel"), l => l.Contains("txtLevel [UILabel \"3\"]"));
    }
}
