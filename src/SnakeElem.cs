/*
 * One part of the snake (head on layer 10, body parts on 11, the tail). GameMode moves it from
 * origiPos to moveTarget each step. Its collisions go to the head's pick-ups (Fruit, SoccerBall)
 * and to the game mode.
 */
using UnityEngine;
using System.Collections.Generic;

public class SnakeElem : MonoBehaviour
{
	public int snakeElemIdx = 0;
	public bool noTail = false; // the head of a snake without a tail part

	public Vector3 origiPos;
	public Vector3 moveTarget;
	public float rotPrevY = 0;
	public float rotNextY = 0;

	public GameObject actVisual; // the look it shows now (GameMode swaps it with the old tail's)
	public List<Material> sMaterials = new List<Material>();
	public GameObject deathAnimPos;
	public List<SkidMark> skidmark = new List<SkidMark>(); // straight, left, right; none here

	public float ghostAlpha = 0.4f;

	// idx: the part's place in the snake (-1: its own)
	public void setVisual( int idx = -1 )
	{
		actVisual.SetActive( true );
	}

	public void setVisibility( bool visible )
	{
		actVisual.SetActive( visible );
	}

	// the part pops up (the first ones with a bigger bounce); art is blank, nothing to animate
	public void playStartAnim( bool big )
	{
	}

	public void updateGhostMode( bool on )
	{
		foreach( Material m in sMaterials )
		{
			m.color = new Color( m.color.r, m.color.g, m.color.b, on == true ? ghostAlpha : 1 );
		}
	}

	public void OnTriggerEnter( Collider other )
	{
		GameMode gm = Gamelogic.GM();

		if( gameObject.layer == 10 && gm.isIngame() == true )
		{
			Fruit fruit = other.GetComponent<Fruit>();
			if( fruit != null )
			{
				fruit.eat();
			}

			SoccerBall ball = other.GetComponent<SoccerBall>();
			if( ball != null )
			{
				gm.ballTaken( ball );
			}
		}

		gm.OnTriggerEnter( this, other );
	}
}
