/*
 * The soccer ball: the head takes it (GameMode.ballTaken) and carries it; a kicked ball rolls on
 * along moveDir and scores when it enters a goal.
 */
using UnityEngine;

public class SoccerBall : RoadObject
{
	public bool isKicked = false;
	public Vector3 moveDir;

	const float eKickSpeed = 8;
	const float eKickTime = 2;
	private float kickTime = 0;

	public void kick()
	{
		isKicked = true;
		transform.parent = Gamelogic.Instance.gameWorld;
		GetComponent<SphereCollider>().enabled = true;
	}

	void Update()
	{
		if( isKicked == false )
		{
			return;
		}

		transform.position += moveDir * eKickSpeed * Time.deltaTime;
		kickTime += Time.deltaTime;
		if( kickTime >= eKickTime )
		{
			destroyBall( true );
		}
	}

	public void OnTriggerEnter( Collider other )
	{
		RoadObject ro = other.GetComponentInParent<RoadObject>();
		if( isKicked == true && ro != null && ro.objectType == eRoadObjectType.SoccerGoal && other.isTrigger == true )
		{
			Gamelogic.GM().goalScored( ro.transform.position );
			destroyBall( false );
		}
	}

	// needParticle: the ball bursts (FruitEat particle, soccer material)
	public void destroyBall( bool needParticle )
	{
		destroyObject( needParticle );
	}
}
