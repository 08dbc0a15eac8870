/*
 * Tracks progress on map points. Each point has up to MAP_POINT_MAX_STAR star tiers, stored as
 * separate MapPoint records in Account.mapPoints under ids offset by MAP_POINT_STAR_ID_OFFSET per
 * tier. startPlay checks energy and picks the tier to play from the stars already won; it then
 * creates or updates that tier's record, spends energy and notifies GameService. endPlay later
 * records score and result on the same record and notifies again. Level ids in LevelData share
 * this id scheme, since a level found by a map point id is passed on as that id.
 */
using System;
using Data;
using UnityEngine;
public class MapService : IService
{
    public MapService()
    {

    }

    public void onRegister()
    {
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

    private MapPoint getMapPoint(int mapPointId)
    {
        if (Account.mapPoints.ContainsKey(mapPointId))
        {
            return Account.mapPoints[mapPointId];
        }
        return null;
    }

    /// <summary>
    /// Tier 1 uses the bare point id; with an offset of 1000, point 12 at star 3 maps to 2012.
    /// </summary>
    private int getMapPointId(int pointId, int star)
    {
        return pointId + (star - 1) * Constants.MAP_POINT_STAR_ID_OFFSET;
    }

    /// <summary>
    /// Counts won tiers from tier 1 upward and stops at the first tier with no record, so a tier
    /// never played ends the count even if a higher tier has a record.
    /// </summary>
    public int getPointStar(int pointId)
    {
        int star = 0;
        for (int i = 1; i <= Constants.MAP_POINT_MAX_STAR; i++)
        {
            int mapPointId = getMapPointId(pointId, i);
            MapPoint tp = getMapPoint(mapPointId);

            if (tp == null)
            {
                break;
            }

            if (tp.isWined)
            {
                star++;
            }
        }
        return star;
    }

    public int getPointMaxStar(int pointId)
    {
        int star = 0;
        for (int i = 1; i <= Constants.MAP_POINT_MAX_STAR; i++)
        {
            int mapPointId = getMapPointId(pointId, i);
            Level lv = LevelData.get(mapPointId);
            if (lv != null)
            {
                star++;
            }
        }
        return star;
    }

    /// <summary>
    /// Index i addresses tier i+1, so with one star won it tries tier 2 first, the next unwon tier,
    /// and falls back to lower tiers that have a level. A fully starred point is clamped down so
    /// its top tier is replayed.
    /// </summary>
    public Level getPointPlayableLevelByCurrentStar(int pointId, int star)
    {
        if (star == Constants.MAP_POINT_MAX_STAR)
        {
            star--;
        }
        Level lv = null;
        for (int i = star; i >= 0; i--)
        {
            int mapPointId = pointId + i * Constants.MAP_POINT_STAR_ID_OFFSET;
            lv = LevelData.get(mapPointId);
            if (lv != null)
            {
                break;
            }
        }
        return lv;
    }

    public bool startPlay(int pointId)
    {
        if (Data.Account.player.energy < ConfigData.COST_ENERGY_PER_LEVEL)
        {
            return false;
        }
        int star = getPointStar(pointId);
        Level lv = getPointPlayableLevelByCurrentStar(pointId, star);
        if (lv == null)
        {
            Debug.LogError("startPlay.level is null : pointId=" + pointId);
            return false;
        }
        startPlayInternal(lv.id);
        return true;
    }

    public int mapPointIdToPointId(int mapPointId)
    {
        return mapPointId % Constants.MAP_POINT_STAR_ID_OFFSET;
    }

    /// <summary>
    /// Returns the first tier whose start, i times the offset, exceeds the id, so 2012 with an
    /// offset of 1000 gives 3. Ids at or past MAP_POINT_MAX_STAR times the offset give 0.
    /// </summary>
    public int mapPointIdToStar(int mapPointId)
    {
        for (int i = 1; i <= Constants.MAP_POINT_MAX_STAR; i++)
        {
            int mapPointStart = i * Constants.MAP_POINT_STAR_ID_OFFSET;
            if (mapPointStart > mapPointId)
            {
                return i;
            }
        }
        return 0;
    }

    private void startPlayInternal(int mapPointId)
    {
        MapPoint point = getMapPoint(mapPointId);
        if (point == null)
        {
            point = new MapPoint();
            point.id = mapPointId;
            point.levelId = this.mapPointIdToPointId(mapPointId);
            point.star = this.mapPointIdToStar(mapPointId);
            point.isWined = false;
            point.lastPlayTime = DateTime.Now;
            point.maxScore = 0;
            point.playTimes = 1;
            point.winTimes = 0;
            point.lossTimes = 0;
            Account.mapPoints.Add(point.id, point);
            Account.saveMapPoints();
        }
        else
        {
            point.lastPlayTime = DateTime.Now;
            point.playTimes++;
            Account.saveMapPoints();
        }
        TalkingDataTest.Instance.OnBegin(point);
        GameService.Instance.EnergyService.changeEnerge(-ConfigData.COST_ENERGY_PER_LEVEL, Constants.ENERGE_EVENT_PLAY_LEVEL, point.id);
        GameService.Instance.onStartPlayLevel(point);
    }

    public void endPlay(PlayLog log)
    {
        MapPoint point = getMapPoint(log.mapPointId);
        if (point == null)
        {
            Debug.Log("endPlay pointId is null: " + log.mapPointId);
            return;
        }
        if (point.maxScore < log.score)
        {
            point.maxScore = log.score;
        }
        // winTimes is raised before the end notification because StarService's end-of-level
        // handler takes the same point and treats winTimes == 1 as the first win.
        if (log.isWin == true)
        {
            point.isWined = true;
            point.winTimes++;
        }
        else
        {
            point.lossTimes++;
        }
        AccountLog.addPlayLog(log);
        Account.saveMapPoints();
        GameService.Instance.onEndPlayLevel(point, log);
    }
}
