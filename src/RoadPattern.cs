/*
 * The objects of a road segment (its children that are RoadObjects), looked up by cell.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadPattern : MonoBehaviour
{
	private List<RoadObject> roadObjects = new List<RoadObject>();
	private int nextID = 0;

	public void addRoadObject( RoadObject ro )
	{
		ro.ID = nextID++;
		roadObjects.Add( ro );
	}

	// is an obstacle in the cell of this position (local to the pattern)?
	public bool isObstacleOnPos( Vector3 localPos )
	{
		foreach( RoadObject ro in roadObjects )
		{
			if( ro != null && ro.gameObject.layer == (int)Constants.eLayers.Obstacle &&
			    Mathf.RoundToInt( ro.transform.localPosition.x ) == Mathf.RoundToInt( localPos.x ) &&
			    Mathf.RoundToInt( ro.transform.localPosition.z ) == Mathf.RoundToInt( localPos.z ) )
			{
				return true;
			}
		}
		return false;
	}

	public void deleteRoadObject( int id )
	{
		roadObjects.RemoveAll( ro => ro.ID == id );
	}
}
