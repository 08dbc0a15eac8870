/*
 * Creates, selects and loads the player account, uploads changed data on a timer and advances
 * level progress. onRegister subscribes to the level-end event. onInit makes a guest account when
 * no guest or platform account is stored. When no current account is recorded it picks one, guest
 * first, then platform, and reads that account's save file. A new guest gets a GUID id, a key
 * hashed from that id, and a fresh player record with default resources and starter pets, and the
 * config is written to JSON. onTickSec uploads only when the change flag is set and more than 300
 * seconds have passed since the last upload.
 */
using UnityEngine;
using Data;
using System;
using System.IO;

public class AccountService : IService
{
	const double UPLOAD_INTERVAL_SEC = 300.0;
	/// <summary>
	/// Time of the last upload. onInit sets it to now, so the first upload waits a full interval
	/// after start-up.
	/// </summary>
	DateTime lastUploadTime ;

	public void onRegister(){
		GameService.Instance.endPlayLevelEvent += onEndPlayLevel;
	}

	public void onInit()
	{
		// createGuestAccount also builds and saves the player record, before the current account
		// is chosen below.
		if(AppConfig.Instance.guestAccount == null
		   && AppConfig.Instance.platformAccount == null){
			createGuestAccount();
		}
		// When an account already is current, nothing is reloaded here.
		if(AppConfig.Instance.currentAccount == null){
			if(AppConfig.Instance.guestAccount != null){
				AppConfig.Instance.setCurrentAccountInfo(AppConfig.Instance.guestAccount);
			}
			else if(AppConfig.Instance.platformAccount != null){
				AppConfig.Instance.setCurrentAccountInfo(AppConfig.Instance.platformAccount);
			}
			
			loadCurrentAccount();
		}

		lastUploadTime = System.DateTime.Now;
	}

	public void createGuestAccount(){
		AppConfig.Instance.guestAccount = createNewAccountInfo();
		createNewAccount(AppConfig.Instance.guestAccount);
		AppConfig.Instance.toJsonFile();
	}

	public AppConfig.AccountInfo createNewAccountInfo(){
		// Format "N" gives 32 hex digits with no hyphens.
		string newId = System.Guid.NewGuid().ToString("N");
		// The key is the Base64 of SHA-256 over the ASCII bytes of the id plus a fixed suffix. The
		// same id therefore always yields the same 44-character key.
		byte[] cipherBytes = System.Security.Cryptography.SHA256.Create().ComputeHash
			(System.Text.Encoding.ASCII.GetBytes(newId+"ACCOUNT_KEY_SALT_PLACEHOLDER"));
		string key = Convert.ToBase64String(cipherBytes);

		AppConfig.AccountInfo info = new AppConfig.AccountInfo();
		info.accountId = newId;
		info.accountKey = key;
		info.isBindPlatform = false;
		info.platform = string.Empty;
		info.platformUserid = string.Empty;

		return info;
	}

	public void onTickSec(){
		if(Account.CHANGE_FLAG > 0){
			var now = DateTime.Now;
			// The tick difference is read as seconds. Example: 301 seconds since the last upload
			// triggers one; exactly 300 does not.
			if(new TimeSpan(now.Ticks - lastUploadTime.Ticks).TotalSeconds > UPLOAD_INTERVAL_SEC){
				Account.uploadData();
				lastUploadTime = DateTime.Now;
			}
		}
	}

	public void save(){
		Account.savePlayer();
	}

	public void loadCurrentAccount(){
		// The path is GAME_PATH followed directly by the account id, with no separator added. The
		// bytes go through Util.decodeJSON before the account is rebuilt.
		byte[] data = File.ReadAllBytes(Constants.GAME_PATH + AppConfig.Instance.currentAccount.accountId);
		string json = Util.decodeJSON(data);
		Account.initFromJSONString(json);
	}

	/// <summary>
	/// Order matters here. newAccount replaces Account.player before its fields are filled. Starter
	/// pets are added before the synchronous save, and listeners hear of the new player only after
	/// it is saved.
	/// </summary>
	public void createNewAccount(AppConfig.AccountInfo info){
		Account.newAccount();
		var player = Account.player;
		player.nickname = string.Empty;
		player.accountId = info.accountId;
		player.accountKey = info.accountKey;
		player.gold = ConfigData.DEF_GOLD;
		player.rare = ConfigData.DEF_RARE;
		player.gem = ConfigData.DEF_GEM;
		player.energy = ConfigData.MAX_ENERGY;
		// MinValue marks that no energy recovery is running, which is the marker EnergyService
		// checks.
		player.energyCDStartTime = DateTime.MinValue;

		player.lastLoginTime = DateTime.Now;
		player.mapPoint = 1;
		player.regTime = DateTime.Now;

		GameService.Instance.PetService.createFirstPets();

		Account.saveAccountSync();

		GameService.Instance.onCreateNewPlayer(player);
	}

	void onEndPlayLevel(MapPoint point, PlayLog log){
		// Progress advances only when the won level is the current frontier. Example: winning
		// level 3 while mapPoint is 5 changes nothing.
		if(log.isWin && point.levelId == Account.player.mapPoint){
			++Account.player.mapPoint;
			save();
			TalkingDataTest.Instance.SetLevel(Account.player.mapPoint);
		}
	}

	/// <summary>
	/// Looks at every guide entry of type 1 whose condition equals levelId. It grants that entry's
	/// optional pet instance, then items parsed from giftItems. The item list is split by SP_1 into
	/// entries, and each entry is split by SP_3 into an id and a count; entries whose id or count
	/// parses to 0 are skipped.
	/// </summary>
	void giveGuideGift(int levelId){
		foreach(var item in GuideData.datas.Values){
			if(item.type != 1)
				continue;
			if(item.conditions != levelId)
				continue;
			if(item.giftPet != 0){
				PetInstance pet = PetInstanceData.get(item.giftPet);
				GameService.Instance.PetService.addPetInstance(pet);
			}
			if(!string.IsNullOrEmpty(item.giftItems)){
				string[] itemStrs = item.giftItems.Split(Constants.SP_1);
				foreach(string str in itemStrs){
					string[] keyVal = str.Split(Constants.SP_3);
					int itemId = Util.toInt(keyVal[0],0);
					int itemcount = Util.toInt(keyVal[1],0);
					if(itemId == 0 || itemcount == 0)
						continue;
					GameService.Instance.ItemService.addItem(itemId,itemcount);
				}
			}
		}
	}
}
