/// <summary>The command sequences that take a new player through the first points, as a player would.</summary>
public static class Flows
{
    public const string Start1 = "touch m_mapPoints/point_1\nframes 30\ncall UI Root/UIControler/Start UIStartPanel.onStart\nframes 180\n";

    public const string Guided1 = @"
press UI Root/GamePanel/ele_2_4
over UI Root/GamePanel/ele_2_5
over UI Root/GamePanel/ele_2_6
release UI Root/GamePanel/ele_2_4
frames 150
press UI Root/GamePanel/ele_3_3
over UI Root/GamePanel/ele_3_4
over UI Root/GamePanel/ele_2_5
over UI Root/GamePanel/ele_2_6
release UI Root/GamePanel/ele_3_3
frames 240
";

    /// <summary>After them, the guide's tip of the greens still to clear closed, and a line of the last three.</summary>
    public const string Finish1 = @"
click UI Root/Camera/MaskBg
frames 30
press UI Root/GamePanel/ele_6_1
over UI Root/GamePanel/ele_6_2
over UI Root/GamePanel/ele_5_3
release UI Root/GamePanel/ele_6_1
frames 240
";

    /// <summary>Level 1 won by its two guided lines and one more and closed: the player back on the map with point 2 open.</summary>
    public const string WinLevel1 = HostRun.ToMap + Start1 + Guided1 + Finish1 + "call UI Root/Camera/succPanel SuccPanel.onClose\nframes 90\n";

    /// <summary>Then level 2 won by its guided line, and the egg lesson that point 3 starts: pet 9 from a gold egg, each
    /// step by a click on the button that the lesson lifts above its mask.</summary>
    public const string ToPoint3 = WinLevel1 + @"
touch m_mapPoints/point_2
frames 30
call UI Root/UIControler/Start UIStartPanel.onStart
frames 180
press UI Root/GamePanel/ele_2_3
over UI Root/GamePanel/ele_3_4
over UI Root/GamePanel/ele_4_5
over UI Root/GamePanel/ele_3_6
over UI Root/GamePanel/ele_4_7
release UI Root/GamePanel/ele_2_3
frames 240
call UI Root/Camera/succPanel SuccPanel.onClose
frames 90
frames 30
click UI Root/MainGuidance/btnEgg
frames 60
click UI Root/MainGuidance/goldBtn
frames 240
click UI Root/MainGuidance/btnClose
frames 60
";

    /// <summary>A cell of a shop tab bought from the main screen (with the cell's handler), the shop closed again.</summary>
    public static string Buy(string tab, string cellClick)
    {
        return "call UI Root/UIControler/Main/btnShop UISysBtn.onClick\nframes 30\nclick UI Root/UIControler/Shop/" + tab + "\nframes 3\ncall UI Root/UIControler/Shop/"
            + cellClick + "\nframes 3\nclick UI Root/UIControler/Shop/buyPanel/view/btnBuy\nframes 60\nkey escape\nframes 60\n";
    }

    /// <summary>An exchange code typed and sent from the main screen, its result panel left to close.</summary>
    public static string Code(string code)
    {
        return "call UI Root/UIControler/Main/btnExchangeCode UISysBtn.onClick\nframes 3\ncall UI Root/UIControler/ExchangeCode/codeLabel UILabel.set_text "
            + code + "\ncall UI Root/UIControler/ExchangeCode UIExchangeCodePanel.onExchange\nframes 210\nkey escape\nframes 2\n";
    }
}
