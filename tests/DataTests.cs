/*
 * Checks, in the shared in-process game, that the tables hold the rows the game reads by id and
 * that the levels and scenes load. It also checks that texts follow Constants.LANG and that table
 * decimals parse alike under a comma-decimal culture. Last, it checks that each level item appears
 * in some level's item list and in the shop, and that shop prices agree with their discounts.
 */
using System.Globalization;
using System.Linq;
using Data;
using Xunit;

[Collection("in-process")]
public class DataTests
{
    /// <summary>
    /// InProcess.Start boots the game only once, so each constructor may call it; the collection
    /// keeps these tests from running beside others that share the game's statics.
    /// </summary>
    public DataTests() { InProcess.Start(); }

    [Fact]
    public void EveryTableAndLevelIsLoadedWithTheRowsTheCodeNames()
    {
        for (int id = 1; id <= 25; id++) Assert.True(ConfigData.datas.ContainsKey(id), "Config " + id);
        foreach (int id in new[] { 10000, 3005, 3006, 3007, 1004, 2004 }) Assert.NotNull(ItemData.get(id));
        Assert.NotNull(ChargeData.get(5));
        foreach (int id in new[] { 9, 20 }) { Assert.NotNull(PetData.get(id)); Assert.NotNull(PetInstanceData.get(id)); }
        foreach (int id in new[] { 1, 2, 4, 6, 7, 8, 9, 10, 11, 13, 14, 15, 17, 18 }) Assert.NotEqual("Lang-" + id, LangData.get(id));
        foreach (string ui in new[] { "Shop", "Pet", "BuyPet", "Star", "Sign", "Setting", "Bag", "ExchangeCode" })
            Assert.Contains(UIData.datas.Values, u => u.className == ui);
        for (int p = 1; p <= ConfigData.MAX_POINT; p++)
        {
            Assert.NotNull(LevelParamData.get(p));
            Assert.NotEmpty(MonstorData.getLevelMonstor(p));
            // Each point p has three level rows, at p, p + 10000 and p + 20000; for p = 1 that is
            // 1, 10001 and 20001.
            for (int s = 0; s < 3; s++) Assert.NotNull(LevelData.get(p + s * 10000));
        }
        Assert.True(SigninData.FIRST_MONTH_COUNT > 0 && SigninData.OTHER_MONTH_COUNT > 0);
        Assert.NotNull(SceneData.get(LevelData.get(1).scene_id));
    }

    [Fact]
    public void TextsFollowTheLanguageAndTheTablesDecimalsReadAlikeInEveryLocale()
    {
        Constants.LANG = 1;
        string en = LangData.get(4);
        // LANG is put back to 0 before the assertion, so a failing check cannot leave later tests
        // reading the other language.
        Constants.LANG = 0;
        Assert.Equal(LangData.datas[4].en, en);

        CultureInfo culture = CultureInfo.CurrentCulture;
        // de-DE writes decimals with a comma, so a value parsed with the current culture would not
        // come out as 1.2; the finally restores the culture even when the assertion fails.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try { Assert.Equal(1.2f, BombParam.GetBombParam(5).Param); }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void EveryItemOfTheLevelsIsInSomeLevelsBarAndSoldForGemsOnlyOfferedWithADiscount()
    {
        for (int item = 2001; item <= 2007; item++)
        {
            Assert.Contains(LevelParamData.datas.Values, l => l.itemParam.Split(',').Contains(item.ToString()));
            Assert.Contains(ShopData.items, s => s.itemID == item);
        }
        Assert.All(ShopData.datas.Values, s => Assert.True(s.discount == 0 ? s.nowPrice == s.originalPrice : s.nowPrice < s.originalPrice, s.name));
    }
}
