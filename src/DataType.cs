/*
 * Pairs a prefab name with an untyped data payload in public fields.
 */
using UnityEngine;

public class DataType {
	public string prefabName;
	public object data;
}
