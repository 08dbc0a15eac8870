/*
 * Keeps an effect object hidden from Awake until play activates it, after which it destroys itself
 * after destoryTime seconds unless a subclass's isAutoDestory returns false. OnDestroy raises
 * onEffectOver through callOver, and callOver can also be called directly.
 */
using System;
using UnityEngine;

public class BFEffect : MonoBehaviour{
	
	public EffectOverEvent onEffectOver;
	public float destoryTime;

	void Awake () {
		stopAtInit ();
	}

	void Start () {
	}

	void Update () {
	}

	void OnDestroy () {
		callOver ();
	}

	public void callOver () {
		if (onEffectOver != null) {
			onEffectOver ();
		}
	}

	protected virtual void stopAtInit () {
		gameObject.SetActive (false);
	}

	public virtual void play () {
		gameObject.SetActive (true);
		if (isAutoDestory()) {
			UnityEngine.Object.DestroyObject (gameObject, destoryTime);
		}
	}

	public virtual void clear () {}

	public virtual bool isAutoDestory () {
		return true;
	}
}
