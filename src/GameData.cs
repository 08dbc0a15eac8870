/*
 * Holds the level record and level parameters for one map point. The level's fields are exposed
 * through properties that return 0 or null while no level is loaded. LoadLevel returns false for a
 * null map point or for an id that LevelData lacks.
 */
using System.Collections.Generic;
using Data;

public class GameData {
	
	private Level level;
	private MapPoint mapPoint;
	private LevelParam levelParam;

	public GameData () {
	}

	public Level Level {
		get { return level; }
	}

	public MapPoint MapPoint {
		get { return mapPoint; }
	}

	public LevelParam LevelParam {
		get { return levelParam; }
	}
	
	public int LevelId {
		get { return null == level ? 0 : level.id; }
	}
	
	public int Step {
		get { return null == level ? 0 : level.step; }
	}
	
	public int SceneId {
		get { return null == level ? 0 : level.scene_id; }
	}
	
	public string Name {
		get { return null == level ? null : level.name; }
	}
	
	public int Rule {
		get { return null == level ? 0 : level.rule; }
	}
	
	public List<Goal> Goals {
		get { return null == level ? null : level.goals; }
	}
	
	public int Row {
		get { return null == level ? 0 : level.row; }
	}
	
	public int Col {
		get { return null == level ? 0 : level.col; }
	}
	
	public int VRow {
		get { return null == level ? 0 : level.vrow; }
	}
	
	public int VCol {
		get { return null == level ? 0 : level.vcol; }
	}
	
	public int[] Falls {
		get { return null == level ? null : level.falls; }
	}
	
	public bool LoadLevel (MapPoint mapPoint) {
		if (mapPoint == null) {
			return false;
		}
		// The level is overwritten before the check. A failed lookup therefore clears an earlier
		// level, and the getters fall back to defaults, while mapPoint and levelParam keep their
		// older values.
		level = LevelData.get(mapPoint.id);
		if (level == null) {
			return false;
		}
		this.mapPoint = mapPoint;
		// Parameters are looked up by the map point id, not by the level's own id.
		levelParam = LevelParamData.get (mapPoint.id);
		return true;
	}
}
