/*
 * Reads game.json from persistent storage and logs a random GUID with a SHA-256 signature over the
 * GUID plus a secret. It then sets player.id to 100 and logs the JSON and a reformatted date.
 * accessData walks a JSONObject recursively, logging keys and leaf values.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

public class TestJson : MonoBehaviour {

	void Start () {
		string path = Application.persistentDataPath + "/game.json";
		// ReadAllText throws if the file does not exist.
		string content = File.ReadAllText (path);
		JSONObject json = new JSONObject (content, false);
		
		
		string gameSecret = "YOUR_GAME_SECRET";
		string guid = Guid.NewGuid().ToString ("N");
		// The signature is Base64 of SHA-256 over the UTF-8 bytes of the 32 hex digit GUID
		// followed by the secret.
		byte[] sha = SHA256.Create ().ComputeHash (Encoding.UTF8.GetBytes (guid + gameSecret));
		string signStr = Convert.ToBase64String (sha);
		Debug.Log (guid);
		Debug.Log (signStr);
		
		// The indexer result is changed and written back under the same key.
		JSONObject json2 = json["player"];
		json2.SetField ("id", 100);
		json["player"] = json2;

		Debug.Log (json.ToString ());

		string modifyDateStr = "2004-11-1 12:06:44";
		DateTime modifyDate = DateTime.Parse (modifyDateStr);
		// HH formats the hour on the 24-hour clock.
		Debug.Log (modifyDate.ToString ("yyyy-MM-dd HH:mm:ss"));
	}
	
	void Update () {
	
	}
	
	void accessData (JSONObject obj) {
		switch (obj.type) {
		case JSONObject.Type.OBJECT:
			// For objects, keys and list share indices, so keys[i] names list[i].
			for (int i = 0; i < obj.list.Count; i ++) {
				string key = (string) obj.keys[i];
				JSONObject j = (JSONObject) obj.list[i];
				Debug.Log(key);
				accessData(j);
			}
			break;
		case JSONObject.Type.ARRAY:
			foreach (JSONObject j in obj.list)
				accessData(j);
			break;
		case JSONObject.Type.STRING:
			Debug.Log (obj.str);
			break;
		case JSONObject.Type.NUMBER:
			Debug.Log (obj.n);
			break;
		case JSONObject.Type.BOOL:
			Debug.Log (obj.b);
			break;
		case JSONObject.Type.NULL:
			Debug.Log ("NULL");
			break;
		}
	}
}
