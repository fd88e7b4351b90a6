/*
 * An enemy on the road (layer Enemy): it crawls across the road and back while the run goes on.
 * The part of the snake it touches is cut off there (GameMode); the head only destroys it.
 */
using UnityEngine;

public class Enemy : RoadObject
{
	public float speed = 1; // cells a second, across the road

	void Update()
	{
		if( Gamelogic.GM().isIngame() == false )
		{
			return;
		}

		Vector3 pos = transform.localPosition;
		pos.x += speed * Time.deltaTime;
		if( pos.x < 1 || pos.x > 9 )
		{
			speed = -speed;
			pos.x = Mathf.Clamp( pos.x, 1, 9 );
		}
		transform.localPosition = pos;
	}
}
