/*
 * Plays map points in process through MapService. It checks how a loss, a first win and a replayed
 * win change the map position, the stars and the energy.
 */
using Data;
using Xunit;

[Collection("in-process")]
public class ProgressTests
{
    public ProgressTests() { InProcess.Start(); }

    /// <summary>
    /// Starts the point, then ends it with a play log built from the current map point, so only the
    /// outcome is chosen by the caller.
    /// </summary>
    static void Play(int pointId, bool win)
    {
        Assert.True(GameService.Instance.MapService.startPlay(pointId));
        MapPoint p = GameService.Instance.getCurrentPlayMapPoint();
        GameService.Instance.MapService.endPlay(new PlayLog { mapPointId = p.id, levelId = p.levelId, star = p.star, isWin = win });
    }

    [Fact]
    public void OnlyAFirstWinMovesOnGivesAStarAndRefundsTheEnergy()
    {
        Player player = Account.player;
        player.energy = ConfigData.MAX_ENERGY;
        int point = player.mapPoint, star = player.star, total = player.starTotal;

        Play(point, false);
        Assert.Equal(point, player.mapPoint);
        Assert.Equal(star, player.star);
        // A loss costs COST_ENERGY_PER_LEVEL and changes nothing else.
        Assert.Equal(ConfigData.MAX_ENERGY - ConfigData.COST_ENERGY_PER_LEVEL, player.energy);

        Play(point, true);
        Assert.Equal(point + 1, player.mapPoint);
        Assert.Equal(star + 1, player.star);
        Assert.Equal(total + 1, player.starTotal);
        // After the win, energy is where the loss left it, so the win's cost does not stay spent.
        Assert.Equal(ConfigData.MAX_ENERGY - ConfigData.COST_ENERGY_PER_LEVEL, player.energy);

        // A replayed win keeps the position but raises the point to 2 stars and adds one more to
        // player.star.
        Play(point, true);
        Assert.Equal(point + 1, player.mapPoint);
        Assert.Equal(star + 2, player.star);
        Assert.Equal(2, GameService.Instance.MapService.getPointStar(point));
        Assert.Equal(ConfigData.MAX_ENERGY - ConfigData.COST_ENERGY_PER_LEVEL, player.energy);
    }
}
