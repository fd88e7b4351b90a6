/*
 * A one-shot zone on the road (on the Obstacle layer, so the head reports it instead of crashing):
 * entering it uses it up.
 */
using UnityEngine;

public class EventTrigger : MonoBehaviour
{
	public void onEnter()
	{
		gameObject.SetActive( false );
	}
}
