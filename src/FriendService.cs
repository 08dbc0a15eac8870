/*
 * Service whose lifecycle hooks are all empty: it subscribes to nothing, loads nothing and saves
 * nothing.
 */
using UnityEngine;

public class FriendService :IService{
	public void onRegister(){

	}
	
	public void onInit(){

	}
	
	public void onTickSec(){

	}
	
	public void save(){

	}
}
