/*
 * Something the snake's head eats: fruit and frogs feed the snake, a butterfly gives an extra
 * life, a powerup starts; a coin plays its pick-up animation, then coinPickedUp() pays it.
 */
using UnityEngine;
using System.Collections;

public class Fruit : RoadObject
{
	public ePowerup powerup = ePowerup.Invalid; // a powerup pick-up starts this one

	const float eCoinAnimTime = 0.5f;

	public void eat()
	{
		GameMode gm = Gamelogic.GM();

		if( objectType == eRoadObjectType.Coin )
		{
			gm.incPickups();
			StartCoroutine( playCoinAnim() );
			return;
		}

		if( powerup != ePowerup.Invalid )
		{
			gm.incPickups();
			User.Instance.addStat( (int)Constants.eUserStats.PowerupTaken, 1 );
			gm.activatePowerup( powerup );
		}
		else if( objectType == eRoadObjectType.ButterFly )
		{
			gm.incPickups();
			gm.butterFlyTaken();
		}
		else
		{
			User.Instance.addStat( (int)( isFrog( objectType ) ? Constants.eUserStats.FroggEaten : Constants.eUserStats.FruitEaten ), 1 );
			gm.feedTheSnake();
		}

		gm.addScore( GameBalance.getGameObjectScoreVal( objectType ), true );
		destroyObject( true );
	}

	// the coin's animation; at its end coinPickedUp() pays it (what AnimHandler's event does)
	private IEnumerator playCoinAnim()
	{
		yield return new WaitForSeconds( eCoinAnimTime );
		coinPickedUp();
	}

	public void coinPickedUp()
	{
		Gamelogic.GM().coinPickedUp();
		Destroy( gameObject );
	}
}
