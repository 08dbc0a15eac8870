/*
 * Wraps wall data for a grid object. It reports the wall's direction as the object type and
 * decides what bombs and sweeps do to the wall.
 */
using System;
using UnityEngine;
using Data;

public class Wall : GameObj{
	
	public const int DIRECTION_H = 0;
	public const int DIRECTION_V = 1;
	
	public float OffX, OffY;
	
	/// <summary>
	/// Moves the wall once by its editor offsets.
	/// </summary>
	void Start(){
		Vector3 v = transform.localPosition;
		transform.localPosition = new Vector3(v.x + OffX, v.y + OffY, v.z);
	}
	
	public Data.Wall Data{
		get{
			return data as Data.Wall;
		}
	}
	
	public override int ObjType(){
		if(data == null)
			return 0;
		return Data.direction;
	}
	
	public override bool CanBeDetonate(){
		if(Data == null) return false;
		return Data.canBeDetonate;
	}
	
	public override bool CanBeBomb(){
		if(Data == null) return false;
		return Data.canBeBomb;
	}
	
	protected override void setResPath ()
	{
		resPath = "wall_"+Data.id;
	}
	
	/// <summary>
	/// A bombable wall with bombChangeId 0 is cleared and returns true. A non-zero id converts it
	/// to that wall and returns false. A wall that cannot be bombed also returns false.
	/// </summary>
	public static bool BeBombed(Wall wall){
		
		if(wall == null || wall.Data == null) return false;
		
		if(wall.Data.canBeBomb){
			int targetWallId = wall.Data.bombChangeId;
			if(targetWallId == 0){
				wall.onClear();
				return true;
			}else{
				wall.convertEle(targetWallId, 2);
			}
		}
		return false;
	}
	
	/// <summary>
	/// Follows the same rule using detonateChangeId, but the destroy effect plays first, even when
	/// the wall is converted instead of cleared.
	/// </summary>
	public static void BeSweeped(Wall wall){
		if(wall == null || wall.Data == null) return;
		
		if(wall.Data.canBeDetonate){
			int targetWallId = wall.Data.detonateChangeId;
			wall.ShowDestroyEffect();
			if(targetWallId == 0){
				wall.onClear();
			}else{
				wall.convertEle(targetWallId, 2);
			}
		}
	}
	
	
	
	public override void onBeSweeped ()
	{
		BeSweeped(this);
		
	}
	
	public override void onBeBombed ()
	{
		BeBombed(this);
	}
	
	public override string EffectId(){
		
		if(this.Data == null) 
			return null;
		
		// A blank or whitespace id counts as no effect.
		if(this.Data.effectID == null || this.Data.effectID.Trim() == string.Empty)
			return null;
		
		return this.Data.effectID;
		
	}
}
