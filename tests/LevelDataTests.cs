/*
 * Reads level 10001 and checks its size, scene, falls, chained elements and goals, then level 2's
 * wall grids and width.
 */
using Data;
using Xunit;

[Collection("in-process")]
public class LevelDataTests
{
    public LevelDataTests() { InProcess.Start(); }

    [Fact]
    public void ALevelIsBuiltWithItsChainsWallsAndGoals()
    {
        Level lv = LevelData.get(10001);
        Assert.Equal(7, lv.row);
        Assert.Equal(9, lv.col);
        Assert.Equal(1, lv.scene_id);
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, lv.falls);
        Assert.Equal(84, lv.elements[3, 0].id);
        Assert.Equal(30, lv.elements[6, 0].next.id);
        Assert.Null(lv.elements[6, 0].next.next);
        Assert.Null(lv.elements[0, 0].next);
        Assert.Equal(1, lv.goals[0].id);

        Level walled = LevelData.get(2);
        Assert.Equal(2, walled.v_wall[0, 4]);
        Assert.Equal(1, walled.h_wall[6, 0]);
        Assert.Equal(10, walled.vcol);

        // get gives null, not an exception, for an id with no row.
        Assert.Null(LevelData.get(7));
    }
}
