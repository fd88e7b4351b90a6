/*
 * Soccer: the snake takes the ball and carries it into a goal, or kicks it in; goals are counted
 * and shown in the results in place of the pickups.
 */
using UnityEngine;

public class SoccerGameMode : GameMode
{
	override public void goalScored( Vector3 goalPos )
	{
		goalsScored++;
		addScore( GameBalance.getGameObjectScoreVal( eRoadObjectType.SoccerGoal ), true );
		GUI2D.Hud.setKickButton( false );
	}

	public void kickBall()
	{
		if( soccerBall == null )
		{
			return;
		}

		SoundManager.Instance.Play2D( SoundManager.eSoundClip2D.fx_BallKick );
		soccerBall.moveDir = snake[0].transform.forward;
		soccerBall.kick();
		soccerBall = null;
		GUI2D.Hud.setKickButton( false );
	}

	override protected void createResults()
	{
		base.createResults();
		rData.scoreVals[2] = goalsScored;
	}
}
