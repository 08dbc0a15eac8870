/*
 * Lays a slice's level points out on a spiral around the trunk and keeps them in creation order
 * for lookup by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreeSlice : MonoBehaviour {

	public GameObject trunk;
	public Object pointPrefab;
	public const float radius = 0.8f;

	private List<MapLevelPoint> points = new List<MapLevelPoint>();
	
	private void Start()
	{
	}

	void Update () {
	}

	public void init(int sliceId)
	{
		createPoints(sliceId);
	}

	//生成表面的关卡点
	//sliceId:body索引
	private void createPoints(int sliceId)
	{
		float r = 18;
		
		float sum = 0;
			
		// Points are spread evenly up the trunk's height, and each step turns another 18 degrees
		// around a circle of radius 0.8. So point 0 sits at 18 degrees, with x about 0.76, z about
		// 0.25 and y 0.
		float space = trunk.renderer.bounds.size.y / Constants.MAP_SLICE_POINT_NUM;
		for (int n = 0; n < Constants.MAP_SLICE_POINT_NUM; n++)
		{
			sum += r;
			float n1 = sum * Mathf.PI / 180;
			float x = radius * Mathf.Cos(n1);
			float y = space * n;
			float z = radius * Mathf.Sin(n1);

			Vector3 pos = new Vector3(x, y, z);

			points.Add(createPoint(pos, sliceId * Constants.MAP_SLICE_POINT_NUM + n + 1));
		}
	}

	//根据position，放里星级关卡
	private MapLevelPoint createPoint(Vector3 pos, int pointId)
	{
		GameObject po = (GameObject)Instantiate(pointPrefab, pos, Quaternion.identity);
		MapLevelPoint mlp = po.GetComponent<MapLevelPoint>();
		mlp.transform.parent = gameObject.transform;
		// Setting localPosition after parenting makes pos count from the slice rather than from
		// the world origin.
		mlp.transform.localPosition = pos;

		return mlp;
	}
	
	public MapLevelPoint getByIndex(int idx)
	{
		// Indexes follow creation order, so index n is the point built at step n; an index outside
		// the list throws.
		return points[idx];
	}

}
