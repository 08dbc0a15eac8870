using UnityEngine;

/// <summary>
/// Asks the center server for the game server's address and keeps it in Constants.GAME_SERVER_URL,
/// which HttpServerAPI's requests use. Until it answers they go to Constants.API_SERVER_URL.
/// </summary>
public static class HttpCenterAPI
{
	public static void getGameServerInfo ()
	{
		new HttpRequest (Constants.CENTER_SERVER_URL + "?packinfo=" + Constants.VERSION + "_" + Constants.SDK_GROUP + "_" + Constants.CHANNEL, r => {
			if (!string.IsNullOrEmpty (r.www.error)) {
				Debug.Log ("center: " + r.www.error);
				return;
			}
			JSONObject jo = new JSONObject (r.www.text);
			jo.GetField (ref Constants.GAME_SERVER_URL, "url", null);
			Debug.Log ("game server: " + Constants.GAME_SERVER_URL);
		}).go ();
	}
}
