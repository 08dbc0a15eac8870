/*
 * Scene-specific decoration that waits for game data before deciding. It unsubscribes on the first
 * onGameDataInit. If the current scene id is listed, it shows the object. Otherwise it applies the
 * configured replacement texture or atlas sprite and shows it, or destroys the object when neither
 * is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneUI : MonoBehaviour
{
	public List<int> sceneIds;
	
	public Texture  m_texture;
	public UIAtlas m_atlas;
	public string m_sprite;
	
	public UITexture m_myTexture ;
	public UISprite m_mySprite;

	// Use this for initialization
	void Start ()
	{
		if(m_texture == null && m_atlas == null)
		{
			gameObject.SetActive(false);
		}
		ProcessManager.Instance.onGameDataInit += onGameDataInit;
	}
	
	private void onGameDataInit()
	{
		ProcessManager.Instance.onGameDataInit -= onGameDataInit;
		// With no listed ids, the object keeps whatever state Start left it in.
		if(sceneIds == null || sceneIds.Count == 0)
		{
			return ;
		}
		
		int id = SceneManager.Instance.GameScene.Scene.id;
		if(sceneIds.Contains(id))
		{
			gameObject.SetActive(true);
		}else
		{
			if(m_texture == null && m_atlas == null )
			{
				Destroy(gameObject);
			}else
			{
				// A texture takes priority over an atlas sprite when both are configured.
				if(m_texture != null&& m_myTexture != null)
				{
					m_myTexture.mainTexture = m_texture;
				}else if(m_atlas != null && m_mySprite != null && m_sprite != null)
				{
					m_mySprite.atlas = m_atlas;
					m_mySprite.spriteName = m_sprite;
				}
				gameObject.SetActive(true);
			}
		}
	}
}
