/*
 * Sets this object's UILabel to two lines of text, where part of the second line uses NGUI size
 * markup.
 */
using UnityEngine;

public class TestLabel : MonoBehaviour {
	private UILabel m_label;

	void Start () {
		m_label = GetComponent<UILabel> ();
		m_label.text = "进阶宠物可以让战斗变\n[size=35]简单[-]哦！";
	}
	
	void Update () {
	
	}
}
