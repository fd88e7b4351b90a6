/*
 * A switch on the road (layer Switch): the head pushes it once; it turns its targets on or off.
 */
using UnityEngine;

public class Switcher : RoadObject
{
	public GameObject[] targets = new GameObject[0];

	public void activateSwitcher()
	{
		foreach( GameObject go in targets )
		{
			go.SetActive( !go.activeSelf );
		}
	}

	// pushed down: it leaves the Switch layer, so it counts once
	public void pushed()
	{
		gameObject.layer = 0;
	}
}
