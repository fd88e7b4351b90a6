/*
 * Lays blank road segments (Prefabs/Road) in the game world ahead of the snake and drops those
 * far behind it.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadGenerator : MonoBehaviour
{
	public static RoadGenerator Instance;

	public const float eRoadLen = 10;
	const int eRoadsAhead = 4;
	const float eBehindZ = 20;

	private List<Road> roads = new List<Road>();
	private int nextRoadIdx = 0;
	private Road actualRoad = null;

	public Road ActualRoad
	{
		get { return actualRoad; }
	}

	void Awake()
	{
		Instance = this;
	}

	public void updateRoads( float z )
	{
		while( roads.Count > 0 && roads[0].transform.position.z + eRoadLen < z - eBehindZ )
		{
			Destroy( roads[0].gameObject );
			roads.RemoveAt( 0 );
		}

		for( int lastIdx = Mathf.FloorToInt( z / eRoadLen ) + eRoadsAhead; nextRoadIdx <= lastIdx; nextRoadIdx++ )
		{
			GameObject road = (GameObject)Instantiate( Resources.Load( "Prefabs/Road" ) );
			road.transform.parent = Gamelogic.Instance.gameWorld;
			road.transform.position = new Vector3( 0, 0, nextRoadIdx * eRoadLen );
			roads.Add( road.GetComponent<Road>() );
		}

		actualRoad = null;
		foreach( Road r in roads )
		{
			if( r.transform.position.z <= z && z < r.transform.position.z + eRoadLen )
			{
				actualRoad = r;
			}
		}
	}

	public void reset()
	{
		foreach( Road r in roads )
		{
			Destroy( r.gameObject );
		}
		roads.Clear();
		nextRoadIdx = 0;
		actualRoad = null;
	}
}
