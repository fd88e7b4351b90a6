/*
 * The in-run screen: score, good-meter and "+score" texts, powerup bars, and the player's
 * controls: steering (0 left, 1 right, 2 up, 3 down, 4 dash), pause with a 3-2-1 resume, exit,
 * and the soccer kick.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Hud : WindowGUI
{
	public Text scoreLbl;
	public Text goodMeterLbl;
	public Text ingameLbl;
	public Text countdownLbl;
	public GameObject pausePanel;
	public Button dashBtn;
	public Button kickBtn;
	public Slider[] powerupBars; // by ePowerup

	private bool counting = false;

	void Start()
	{
		pausePanel.SetActive( false );
		countdownLbl.gameObject.SetActive( false );
		kickBtn.gameObject.SetActive( Gamelogic.GM().isBallTaken() );
		foreach( Slider s in powerupBars )
		{
			s.gameObject.SetActive( false );
		}
	}

	// the run starts at once: nothing to delay
	public void delayedStart()
	{
	}

	// eGameModeButtons: a d-pad button or a swipe in that direction
	public void onSteer( int button )
	{
		Gamelogic.GM().setButton( button, true );
	}

	public void onPause()
	{
		if( Gamelogic.GM().isIngame() == false )
		{
			return;
		}
		Gamelogic.GM().pause();
		pausePanel.SetActive( true );
	}

	public void onResume()
	{
		if( Gamelogic.GM().isPaused() == false || counting == true )
		{
			return;
		}
		pausePanel.SetActive( false );
		Gamelogic.GM().resume();
	}

	// leaving the run also ends a slow motion (GameMode only ends powerups at game over)
	public void onExit()
	{
		Time.timeScale = 1;
		Gamelogic.GM().exitToMenu( -1 );
	}

	public void onKick()
	{
		( (SoccerGameMode)Gamelogic.GM() ).kickBall();
	}

	public void start321()
	{
		StartCoroutine( countDown() );
	}

	private IEnumerator countDown()
	{
		counting = true;
		countdownLbl.gameObject.SetActive( true );
		for( int i = 3; i > 0; i-- )
		{
			countdownLbl.text = i.ToString();
			yield return new WaitForSeconds( 1 );
		}
		countdownLbl.gameObject.SetActive( false );
		counting = false;
		Gamelogic.GM().onResume();
	}

	public void setDashBtnVis( bool vis )
	{
		dashBtn.gameObject.SetActive( vis );
	}

	// the release HUD has no debug button
	public void setDebugButtonVis( bool vis )
	{
	}

	public void setKickButton( bool vis )
	{
		kickBtn.gameObject.SetActive( vis );
	}

	// per: the share of its life time left (-1: until used)
	public void setPowerupComp( int idx, bool on, float per )
	{
		powerupBars[idx].gameObject.SetActive( on );
		powerupBars[idx].value = per < 0 ? 1 : per;
	}

	public void updateScore( int score )
	{
		scoreLbl.text = Util.scoreFormatByPoint( score );
	}

	public void updateSnakeGoodMeter( string text )
	{
		goodMeterLbl.text = text;
	}

	// a short "+score" at the snake (shown in one label here)
	public void setIngameText( Vector3 worldPos, string text )
	{
		ingameLbl.text = text;
	}
}
