/*
 * One road segment (10 wide, RoadGenerator.eRoadLen long) and the pattern of objects on it.
 */
using UnityEngine;

public class Road : MonoBehaviour
{
	public RoadPattern roadPattern;

	public RoadPattern RoadPattern
	{
		get { return roadPattern; }
	}
}
