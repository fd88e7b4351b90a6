/*
 * Something on the road (obstacle, wall, fruit, goal...). Placed under a RoadPattern it registers
 * there, which gives it its ID.
 */
using UnityEngine;

public class RoadObject : MonoBehaviour
{
	public int ID = -1;
	public eRoadObjectType objectType = eRoadObjectType.Unknown;
	public bool isBreakAble = false;

	protected void Start()
	{
		RoadPattern rp = transform.parent != null ? transform.parent.GetComponent<RoadPattern>() : null;
		if( rp != null )
		{
			rp.addRoadObject( this );
		}
	}

	public static bool isFrog( eRoadObjectType t )
	{
		return t >= eRoadObjectType.FrogGreen && t <= eRoadObjectType.FrogStadium;
	}

	// needParticle: it bursts with the FruitEat particle of its type
	public void destroyObject( bool needParticle )
	{
		if( needParticle == true )
		{
			Gamelogic.GM().playParticleEffect( Constants.eParticelType.FruitEat, transform, objectType );
		}

		RoadPattern rp = transform.parent != null ? transform.parent.GetComponent<RoadPattern>() : null;
		if( rp != null )
		{
			rp.deleteRoadObject( ID );
		}

		Destroy( gameObject );
	}
}
