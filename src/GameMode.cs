/*
 * Runs one round of the snake game. It owns the snake's body list and turns queued button or swipe
 * input into one-unit grid steps. It also moves the camera, times powerups, handles trigger hits
 * and drives the round through prepare, ingame, pause, restart and end states. A round needs init,
 * then createSnake, then start, and onRestart performs that order after a restart. While the state
 * is Ingame, update runs each frame and each grid step ends in setNextMoveTarget, which applies
 * the next command and passes each element's old position to the element behind it. Score,
 * distance and length are gathered into results when the round ends through gameOver, endGame and
 * finish.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class GameMode
{
	/// <summary>
	/// Lifecycle of a round: init sets Prepare, start and onResume set Ingame, pause sets Pause,
	/// restart and reset set Restarting, and gameOver sets EndGame. update, LateUpdate and
	/// OnTriggerEnter do nothing unless the state is Ingame.
	/// </summary>
	public enum eGameModeState
	{
		Invalid = -1,
		Prepare,

		Ingame,
		Pause,
		Restarting,

		EndGame,
	}

	/// <summary>
	/// Starts as Invalid; init moves it to Prepare.
	/// </summary>
	public GameMode()
	{
		gamelogic = Gamelogic.Instance;
		gmState = eGameModeState.Invalid;
	}

	/// <summary>
	/// Crazy and Soccer share the "crazy" handling: linear interpolation instead of Mathfx.Berp, a
	/// camera that follows the head directly, and no boost. isFrenzyMode, by contrast, is true only
	/// for Crazy.
	/// </summary>
	public bool needCrazyMode()
	{
		return ( ID == eGameModes.Crazy || ID == eGameModes.Soccer );
	}

	//--- Data Members ---
	protected Gamelogic gamelogic;
	protected bool debugMode;

	public eGameModeState gmState = eGameModeState.Invalid;
	public eGameModes ID;

	/// <summary>
	/// distTaken counts completed grid steps. scoreTaken is a float because addScore takes float
	/// values, and it is truncated to int for the HUD and the results.
	/// </summary>
	protected int distTaken;
	protected float scoreTaken;
	protected int goalsScored;

	protected int collectedCoins;
	protected int pickups;
	protected float ingameTimeElapsed;
	/// <summary>
	/// Static, so unlike ingameTimeElapsed it is not reset by start and keeps adding across rounds
	/// and GameMode instances.
	/// </summary>
	public static float ingameGlobalTimeElapsed = 0;

	private float startZ = 0;
	/// <summary>
	/// startBoost sets nextBoostState to 1, and each frame it is copied into actBoostState, which
	/// shortens the step to 0.1 s. It goes back to 0 when a step completes, so a boost lasts one
	/// step. boostTimer runs for 0.2 s, and breakable obstacles are smashed while it is above zero.
	/// </summary>
	private int nextBoostState = 0;
	private int actBoostState = 0;
	private float boostTimer = 0;
	private int[] powerupGuiState = new int[] { -1, -1, -1 };
	/// <summary>
	/// Set when invulnerability ends, because the snake may still be inside an obstacle. While it
	/// is set, obstacle hits do not end the game, and updateNormalSnakeMode clears it once the head
	/// reaches a spot with no obstacle.
	/// </summary>
	protected bool afterGhostMode = false;

	/// <summary>
	/// Length used for scoring, the good-meter and results. It grows on every feed even when no
	/// element is added, so it can exceed snake.Count, whose growth stops at 50.
	/// </summary>
	int snakeVirtualLen =0;
	/// <summary>
	/// Only the first nonzero value passed to setTutorialNextObsZ is kept, until init sets it back
	/// to 0.
	/// </summary>
	float tutorialNextObsZ = 0;

	RoadObject butterfly = null;
	/// <summary>
	/// Butterflies taken this round; finish shows the butterfly reward popup when this is above
	/// zero.
	/// </summary>
	int _butterflyTaken = 0;
	int _butterFlyGenerated = 0;
	public RoadObject ButterFly 
	{
		get { return butterfly; }
		set { butterfly = value; }
	}
	
	public void butterFlyGenerated() { _butterFlyGenerated++; }
	/// <summary>
	/// True only while no butterfly has been generated. init starts the count at 1 when the
	/// congratulation tutorial is not completed, which blocks butterflies until it is.
	/// </summary>
	public bool CanGenerateButterFly { get { return _butterFlyGenerated == 0; } }

	//--- Data Members ---

	//--- Move Info --- 
	protected float moveBasicTimeStamp = 0.5f;

	/// <summary>
	/// Head position as of the last update. init sets it to the start position and start sets it to
	/// the origin; update then refreshes it from snake[0] each frame.
	/// </summary>
	protected Vector3 lastPlayerPos = new Vector3( 0, 0, 0 );

	/// <summary>
	/// Raw presses for Left, Right, Up, Down and Dash, in that index order. setButton writes them,
	/// and they are cleared each frame after being turned into commands.
	/// </summary>
	private bool[] buttons = new bool[5];
	/// <summary>
	/// Queue of at most two commands, with actCommand as the index of the next one to use. Once the
	/// second is used, the queue is cleared and the index returns to 0.
	/// </summary>
	private List<eGameModeButtons> commands = new List<eGameModeButtons>();
	/// <summary>
	/// Two button indices pressed in order during an automatic escape from the lane edge;
	/// setDirectMovements fills them and updateDirectMovements presses them on successive steps.
	/// </summary>
	private int[] controlBuffer = new int[2] { 1, 1 };
	private int actCommand = -1;

	public List<SnakeElem> snake = new List<SnakeElem>();
	/// <summary>
	/// Grid direction as {x, z}, with each component -1, 0 or 1 and only one nonzero; {0, 1} is
	/// forward along +z. nextMoveDir becomes moveDir when the next step starts.
	/// </summary>
	protected int[] moveDir = new int[2] { 0, 1 };
	private int[] nextMoveDir = new int[2] { 0, 1 };
	/// <summary>
	/// Multiplier on the frame time added to moveTime; init resets it to 1.
	/// </summary>
	private float snakeSpeed = 1;

	private AudioSource musicSrc = null;
	private List<SkidMark> skidmarks = new List<SkidMark>();

	/// <summary>
	/// Largest head z reached this round. It drives road generation, music choice and powerup
	/// generation, and the backward-distance checks compare against it.
	/// </summary>
	protected float lastZ = 0;
	/// <summary>
	/// How far the head may fall behind lastZ. More than 12 ends the game in update, and LateUpdate
	/// stops following once the gap reaches 12 minus the camera offset.
	/// </summary>
	private const float eBackwardZ = 12;
	private Vector3 nextCamPos = new Vector3();
	private Vector3 prevCamPos = new Vector3();
	/// <summary>
	/// Camera easing state: camMoveTime runs from 0 to 0.5 s while blending from prevCamPos to
	/// nextCamPos. lastCamBackwardZ and wasBackwardCamStop record a stop while the snake moves
	/// back.
	/// </summary>
	private float camMoveTime = 0;
	private float lastCamBackwardZ = 0;
	private bool wasBackwardCamStop = false;

	/// <summary>
	/// Remaining automatic steps: setDirectMovements sets 3, and setNextMoveTarget lowers it by one
	/// each step. While it is above 0, player input is discarded and lane-edge checks are skipped.
	/// Values above 10 press no buttons.
	/// </summary>
	private int directMovements = 0;

	/// <summary>
	/// Duration of the current step in seconds: MoveBasicTimeStamp normally, 0.1 while boosting.
	/// </summary>
	private float maxMoveTime = 0.5f;

	/// <summary>
	/// Side of the latest turn relative to the heading: -1 left, 1 right, 0 after a boost. It picks
	/// the skid mark and the sideways offset of the body at a corner.
	/// </summary>
	protected int lastPressed = 0;
	/// <summary>
	/// Head yaw in degrees: the button handlers choose nextRotY, which becomes actRotY when the
	/// next step starts.
	/// </summary>
	private float nextRotY = 0;
	private float actRotY = 0;

	const float eSnakeSpeedModifier = 1.025f;

	/// <summary>
	/// Time into the current step. 0 marks a step boundary, where setNextMoveTarget chooses the
	/// next target.
	/// </summary>
	private float moveTime = 0;
	private float waitingTime = 0;
	/// <summary>
	/// Grid cell size: each step moves the head this far, and the lane is bounded at x 0.4 and 9.6.
	/// </summary>
	const float offSetX = 1;

	public static int snakeIdx = 0;

	/// <summary>
	/// Tail start point and yaw for the step that just began, saved in setNextMoveTarget so
	/// _feedTheSnake can place a new element where the tail was.
	/// </summary>
	Vector3 snakeTailPos;
	float snakeTailRotY = 0;
	bool changeMoveTarget = false;
	//--- Move Info --- 

	const int snakeHeadLayer = 10;

	//--- Powerups ---
	private int ghostBlDir = 1;
	/// <summary>
	/// Ghost blinking: once invulnerability has 2 s or less left, updateGhostModeAnim toggles the
	/// ghost look every 0.25 s, and ghostBlDir gives the next state.
	/// </summary>
	private float ghostDt = 0;
	private bool enabledGhostBlinking = false;

	/// <summary>
	/// Indexed by (int)ePowerup in step with GameBalance.Powerups; the entries are created in
	/// initPowerups.
	/// </summary>
	private PowerupData[] powerups = new PowerupData[3];
	//--- Powerups --- 

	//--- CoinGUI ---
	private float coinTimer = 0;
	/// <summary>
	/// updateCollectedCoinsGUI clears coinCollectToShow when coinTimer runs out.
	/// </summary>
	private int coinCollectToShow = 0;
	//--- CoinGUI ---

	protected SoccerBall soccerBall = null;
	/// <summary>
	/// Filled by createResults and handed to the results screen.
	/// </summary>
	protected ResultsData rData;
	
	//--- Music && SFX ---
	protected int lastPlayedMusicIdx = -1;
	/// <summary>
	/// Seconds until the next ambient frog sound. The integer Random.Range(0, 3) gives 0 to 2, so
	/// the first one comes after 3 to 5 s.
	/// </summary>
	private float nextAmbientSFXTime = 3 + Random.Range( 0, 3 );
	
	private const float eCoinPickUpShowTime = 1.0f;
	/// <summary>
	/// Shared source for coin sounds; coinPickUpSoundStacked counts pickups waiting to replay it,
	/// up to 3.
	/// </summary>
	private AudioSource coinPickAudioSrc = null;
	int coinPickUpSoundStacked = 0;
	//--- Music && SFX ---	

	AudioSource lastPlayedClip = null;
	
	#region LENGTH_CALC
	public void incPickups() { pickups++; }
	#endregion

	#region INIT
	/// <summary>
	/// Prepares a round before the snake exists. It resets movement, camera, boost, input and
	/// powerup state and builds the first roads from z 0. Score, distance, coins and music are left
	/// alone; start resets those.
	/// </summary>
	virtual public void init()
	{
		gmState = eGameModeState.Prepare;
		_butterFlyGenerated = User.Instance.isTutorialCompleted( (int)Constants.eTutorialTypes.CONGRATULATION ) ? 0 : 1;

		initWorld();
		
		//--- Move Info ---
		moveDir = new int[2] { 0, 1 };
		nextMoveDir = new int[2] { 0, 1 };

		for( int i = 0; i < buttons.Length; i++ )
		{
			buttons[i] = false;
		}

		clearCommands();

		snakeSpeed = 1;
		moveTime = 0;

		camMoveTime = 0;
		lastCamBackwardZ = 0;
		wasBackwardCamStop = false;

		soccerBall = null;

		snake.Clear();

		LastPlayerPos = Gamelogic.ePlayerStartPos;
		startZ = 0;
		lastZ = 0;

		nextRotY = 0;
		actRotY = 0;

		nextBoostState = 0;
		actBoostState = 0;
		boostTimer = 0;

		lastPressed = 0;
		directMovements = 0;

		//--- Move Info ---
		pickups = 0;
		
		_butterflyTaken = 0;

		tutorialNextObsZ = 0;
		goalsScored = 0;
		afterGhostMode = false;

		initPowerups();
	}

	public bool isFrenzyMode() { return ID == eGameModes.Crazy; }
	public bool isSoccerMode() { return ID == eGameModes.Soccer; }

	public void setTutorialNextObsZ( float z )
	{		
		if( tutorialNextObsZ == 0 )
		{
			tutorialNextObsZ = z;
		}
	}

	public Vector3 LastPlayerPos
	{
		get { return lastPlayerPos; }
		set { lastPlayerPos = value; }
	}
	
	public float MoveBasicTimeStamp
	{
		get { return moveBasicTimeStamp; }
		// updateNormalSnakeMode recomputes maxMoveTime each frame anyway; setting it here keeps
		// the two in step until then.
		set { moveBasicTimeStamp = value; maxMoveTime = moveBasicTimeStamp; }
	}

	protected void initWorld()
	{
		RoadGenerator.Instance.updateRoads( 0 );
	}

	/// <summary>
	/// Starts play after createSnake. It counts a game played, clears score, distance, timers and
	/// coins, restarts music and sets the head's first target. setNextMoveTarget reads snake[0], so
	/// createSnake must come first.
	/// </summary>
	virtual public void start()
	{
		gmState = eGameModeState.Ingame;
		User.Instance.addStat( (int)Constants.eUserStats.GamesPlayed, 1 );

		distTaken = 0;
		scoreTaken = 0;

		LastPlayerPos = new Vector3( 0, 0, 0 );
		ingameTimeElapsed = 0;

		SoundManager.Instance.resetParallelMusic();
		lastPlayedMusicIdx = -1;
		lastPlayedClip = null;

		//--- coins ---
		collectedCoins = 0;
		coinTimer = 0;
		coinCollectToShow = 0;
		//--- coins ---

		for( int i = 0; i < powerupGuiState.Length; i++ )
		{
			powerupGuiState[i] = -1;
		}
		
		if( GUI2D.Hud != null )
		{
			// The dash button is shown only in FullGame with button controls.
			GUI2D.Hud.setDashBtnVis( ID == eGameModes.FullGame && User.Instance.ControlMethod == (int)Constants.eControllerType.Buttons );
		}

		playNextMusic();
		
		// The butterfly carries its own AudioSource, which is stopped here when sound is off.
		if( ButterFly != null && User.Instance.SoundEnabled == false )
		{
			AudioSource aSrc = ButterFly.GetComponent<AudioSource>();
			if( aSrc != null )
			{
				aSrc.Stop();
			}
		}

		setNextMoveTarget();
	}

	public void delayedStart()
	{
		GUI2D.Hud.delayedStart();
	}
	#endregion

	#region UPDATE
	/// <summary>
	/// Per-frame driver. It tracks the head position and lastZ and ends the game if the snake has
	/// left the area. Then it extends roads, reads input, moves the snake, ticks powerups, GUI,
	/// skid marks and ambient sound, and updates music. Escape pauses through the HUD and skips the
	/// rest of the frame.
	/// </summary>
	public void update()
	{
		if( isIngame() == false )
		{
			return;
		}

		if( UnityEngine.Input.GetKeyUp( KeyCode.Escape ) )
		{
			GUI2D.Hud.onPause();
			return;
		}
		
		if( snake.Count > 0 )
		{
			LastPlayerPos = snake[0].transform.position;
			
			if( lastZ < LastPlayerPos.z )
			{
				lastZ = LastPlayerPos.z;
			}
		}
	
		// Example: with lastZ at 40, the game ends once the head is below z 28, and it ends at any
		// time at z 1.5 or less.
		if( LastPlayerPos.z <= 1.5f || ( lastZ > LastPlayerPos.z && ( lastZ - LastPlayerPos.z ) > eBackwardZ ) ) //left the game area
		{
			gameOver( eGameOverCause.LeaveGameArea );
			return;
		}
		
		updateLevel();
		updateInput();
		updateSnakeMoving();
		updatePowerups();
		updateGUI();
		updateSkidMarks();
		updateAmbientSFX();
		playNextMusic();
	}
	
	/// <summary>
	/// Camera follow. Outside crazy mode, each 0.5 s window Slerps from the current camera toward
	/// the head's target z minus camOffSetZ; in crazy mode the camera z is set straight from the
	/// head. In both cases the camera moves only during vertical travel and does not follow the
	/// snake back past the backward limit. Requires snake[0].
	/// </summary>
	public void LateUpdate()
	{
		if( isIngame() == false )
		{
			return;
		}

		if( needCrazyMode() == false )
		{
			// At the start of each window, the target z is taken from the head's current step
			// target.
			if( camMoveTime == 0 )
			{
				prevCamPos = gamelogic.CameraPos;
				nextCamPos = new Vector3( prevCamPos.x, prevCamPos.y, snake[0].moveTarget.z - gamelogic.camOffSetZ );
			}
			
			if( moveDir[1] != 0 )
			{
				// Once stopped, the camera stays put until the head is back beyond the z where it
				// stopped. Returning here also leaves camMoveTime unadvanced.
				if( lastCamBackwardZ > LastPlayerPos.z )
				{
					wasBackwardCamStop = true;
					return;
				}

				if( LastPlayerPos.z <= 1.5f || ( lastZ - LastPlayerPos.z ) >= ( eBackwardZ - gamelogic.camOffSetZ ) )
				{
					lastCamBackwardZ = LastPlayerPos.z;
					wasBackwardCamStop = true;
					return;
				}

				// Coming out of a stop, the window restarts with the target equal to the current
				// position, so the camera holds still for that window instead of jumping.
				if( wasBackwardCamStop == true )
				{
					prevCamPos = gamelogic.CameraPos;
					nextCamPos = new Vector3( prevCamPos.x, prevCamPos.y, prevCamPos.z );
					camMoveTime = 0;
					wasBackwardCamStop = false;
				}

				if( camMoveTime > 0.5f )
				{
					camMoveTime = 0.5f;
				}
				// Example: at 0.25 s into the window the blend factor is 0.5.
				Vector3 newCamPos = Vector3.Slerp( prevCamPos, nextCamPos, ( camMoveTime / 0.5f ) );
				gamelogic.CameraPos = newCamPos;
			}
			
			// This also advances during horizontal travel, so windows keep cycling then too.
			camMoveTime += Time.deltaTime;
			
			if( camMoveTime >= 0.5f )
			{
				camMoveTime = 0;
			}
		}
		else 
		{
			if( moveDir[1] != 0 )
			{
				if( LastPlayerPos.z <= 1.5f || ( lastZ - LastPlayerPos.z ) >= eBackwardZ - gamelogic.camOffSetZ ) //do not follow back the snake
				{
					return;
				}	
				
				prevCamPos = gamelogic.CameraPos;
				gamelogic.CameraPos = new Vector3( prevCamPos.x, prevCamPos.y, LastPlayerPos.z - gamelogic.camOffSetZ );
			}
		}
	}

	/// <summary>
	/// Counts down the wall-breaking window, then reads player input, or during an automatic escape
	/// presses the stored buttons instead.
	/// </summary>
	private void updateInput()
	{
		if( boostTimer > 0 )
		{
			boostTimer-= Time.deltaTime;

			if( boostTimer < 0 )
			{
				boostTimer = 0;
			}	
		}

		if( directMovements > 0 )
		{
			updateDirectMovements();
		}
		else 
		{
			updateUserControl();
		}
	}

	/// <summary>
	/// Turns this frame's presses into commands in the fixed order Left, Right, Up, Down, Dash.
	/// Because of the two-command limit, later ones in that order may be dropped.
	/// </summary>
	private void updateUserControl()
	{
		if( buttons[0] == true )
		{
			addCommand( eGameModeButtons.Left );
		}
		
		if( buttons[1] == true )
		{
			addCommand( eGameModeButtons.Right );
		}
		
		if( buttons[2] == true )
		{
			addCommand( eGameModeButtons.Up );
		}
		
		if( buttons[3] == true )
		{
			addCommand( eGameModeButtons.Down );
		}
		
		if( buttons[4] == true)
		{
			addCommand( eGameModeButtons.Dash );
		}
		
		for( int i = 0; i < buttons.Length; i++ )
		{
			buttons[i] = false;
		}
	}

	/// <summary>
	/// Commands beyond two are dropped rather than queued.
	/// </summary>
	private void addCommand( eGameModeButtons egmb )
	{
		if( commands.Count < 2 )
		{
			commands.Add( egmb );
		}
	}

	/// <summary>
	/// Discards player input, then presses the stored button for this step. Trace: at
	/// directMovements 3 it presses controlBuffer[0], after one step at 2 it presses
	/// controlBuffer[1], and at 1 nothing is pressed.
	/// </summary>
	private void updateDirectMovements()
	{
		for( int i = 0; i < buttons.Length; i++ )
		{
			buttons[i] = false;
		}

		clearCommands();

		if( directMovements > 10 )
		{
			return;
		}

		if( directMovements > 1 )
		{
			buttons[controlBuffer[3-directMovements]] = true;
		}

		updateUserControl();
	}

	/// <summary>
	/// Blocks player input while the value stays above 10; setNextMoveTarget still lowers it by one
	/// per step.
	/// </summary>
	public void directMovementOn()
	{
		directMovements = 999;
	}

	public void directMovementOff()
	{
		directMovements = 0;
	}

	/// <summary>
	/// Crazy and Soccer never boost. Otherwise this plays the sound, makes the next step last 0.1 s
	/// and opens the 0.2 s wall-breaking window. It also sets lastPressed to 0, so the skid mark
	/// for that step is straight.
	/// </summary>
	virtual protected void startBoost()
	{
		//frenzy gamemod have no boost
		if( needCrazyMode() == true )
		{
			return;
		}
		
		playBoostSFX();
		nextBoostState = 1;
		boostTimer = 0.2f;
		lastPressed = 0;
	}
	
	/// <summary>
	/// Swipe control uses absolute directions. Left while heading left boosts; while heading right
	/// it is ignored, so the snake cannot reverse; while moving vertically it turns to -x at yaw
	/// -90. Button control turns relative to the heading: (x, z) becomes (-z, x), so {0, 1} becomes
	/// {-1, 0}, and yaw drops by 90.
	/// </summary>
	private void handleLeftButton()
	{
		if( User.Instance.ControlMethod == (int)Constants.eControllerType.Swipe )
		{
			if( moveDir[0] == -1 )
			{
				startBoost();
			}
			else if( moveDir[0] == 1 )
			{
				return;
			}
			else if( moveDir[1] != 0 )
			{
				nextMoveDir[0] = -1;
				nextMoveDir[1] = 0;
				nextBoostState = 0;
				nextRotY = -90;
				// Turning from +z to -x is a left turn (-1); turning from -z to -x is a right turn
				// (1).
				lastPressed = moveDir[1] == -1 ? 1 : -1;
			}
		}
		else if( User.Instance.ControlMethod == (int)Constants.eControllerType.Buttons )
		{
			Vector2 newDir = new Vector2( -moveDir[1], moveDir[0] );
			
			nextMoveDir[0] = (int)newDir.x;
			nextMoveDir[1] = (int)newDir.y;
			
			nextRotY = actRotY - 90;
			
			// Keeps yaw within one turn: a left turn from -270 gives -360, which is stored as 0.
			nextRotY = nextRotY == -360 ? 0 : nextRotY;
			nextBoostState = 0;
			lastPressed = -1;
		}
	}

	/// <summary>
	/// Mirror of handleLeftButton. With buttons, (x, z) becomes (z, -x), so {0, 1} becomes {1, 0};
	/// yaw rises by 90, and 360 wraps to 0.
	/// </summary>
	private void handleRightButton()
	{
		if( User.Instance.ControlMethod == (int)Constants.eControllerType.Swipe )
		{
			if( moveDir[0] == 1 )
			{
				startBoost();
			}
			else if( moveDir[0] == -1 )
			{
				return;
			}
			else if( moveDir[1] != 0 )
			{
				nextMoveDir[0] = 1;
				nextMoveDir[1] = 0;
				nextBoostState = 0;
				nextRotY = 90;
				lastPressed = moveDir[1] == -1 ? -1 : 1;
			}
		}
		else if( User.Instance.ControlMethod == (int)Constants.eControllerType.Buttons )
		{
			Vector2 newDir = new Vector2( moveDir[1], -moveDir[0] );
			
			nextMoveDir[0] = (int)newDir.x;
			nextMoveDir[1] = (int)newDir.y;
			
			nextRotY = actRotY + 90;
			
			nextRotY = nextRotY == 360 ? 0 : nextRotY;
			nextBoostState = 0;
			lastPressed = 1;
		}
	}
	
	/// <summary>
	/// Swipe only, because button control steers with Left and Right alone. Up boosts when heading
	/// +z, is ignored when heading -z, and turns to yaw 0 from horizontal travel.
	/// </summary>
	private void handleUpButton()
	{
		if( User.Instance.ControlMethod != (int)Constants.eControllerType.Swipe )
		{
			return;
		}

		if( moveDir[1] == 1 )
		{
			startBoost();
		}
		else if( moveDir[1] == -1 )
		{
			return;
		}
		else if( moveDir[0] != 0 )
		{
			nextMoveDir[0] = 0;
			nextMoveDir[1] = 1;
			nextBoostState = 0;
			nextRotY = 0;
			// Turning from -x to +z is a right turn (1); turning from +x to +z is a left turn
			// (-1).
			lastPressed = moveDir[0] == -1 ? 1 : -1;
		}
	}
	
	/// <summary>
	/// Swipe-only mirror of handleUpButton for -z, at yaw 180.
	/// </summary>
	private void handleDownButton()
	{
		if( User.Instance.ControlMethod != (int)Constants.eControllerType.Swipe )
		{
			return;
		}

		if( moveDir[1] == -1 )
		{
			startBoost();
		}
		else if( moveDir[1] == 1 )
		{
			return;
		}
		else if( moveDir[0] != 0 )
		{
			nextMoveDir[0] = 0;
			nextMoveDir[1] = -1;
			nextBoostState = 0;
			nextRotY = 180;
			lastPressed = moveDir[0] == -1 ? -1 : 1;
		}
	}

	/// <summary>
	/// idx follows the buttons order: 0 Left, 1 Right, 2 Up, 3 Down, 4 Dash.
	/// </summary>
	public void setButton( int idx, bool e )
	{
		buttons[idx] = e;
	}
	#endregion

	private void updateLevel()
	{
		RoadGenerator.Instance.updateRoads( lastZ );
	}
	
	/// <summary>
	/// Builds the starting snake one unit apart behind LastPlayerPos along -z. Index 0 uses the
	/// head prefab, the last element the tail prefab and the rest body prefabs; a head marked
	/// noTail gets body prefabs only. Example: start length 4 gives head, body, body, tail at z,
	/// z-1, z-2, z-3. Elements stay hidden until playStartAnim shows them.
	/// </summary>
	public void createSnake()
	{
		// Prefab rows are zero-based while LastSelectedSnake is one-based.
		int snakeID = User.Instance.LastSelectedSnake-1;
		int snakePartID = 0;
		for( int i = 0, snakeStartLen = GameBalance.getSnakeStartLenByGM( ID ) ; i < snakeStartLen; i++ )
		{
			GameObject snakeElem = null;

			if( i == 0 )
			{
				snakePartID = 0;
			}
			else
			{
				if( snake[0].noTail == true )
				{
					snakePartID = 1;
				}
				else 
				{
					snakePartID = ( i < snakeStartLen - 1 ? 1 : 2 );
				}
			}
			
			snakeElem = ( GameObject )Object.Instantiate( Storage.Instance.snakeElems[snakeID][snakePartID] );
			snakeElem.transform.parent = gamelogic.gameWorld;
			
			Vector3 newPos = new Vector3( LastPlayerPos.x, LastPlayerPos.y, LastPlayerPos.z - i );
			snakeElem.transform.position = newPos;

			// Only the head uses snakeHeadLayer, which the collision code checks. The element
			// right behind the head gets layer 0 rather than the SnakeElem layer, and only the
			// SnakeElem layer is handled as a self-crash.
			if( i == 0 )
			{
				snakeElem.layer = snakeHeadLayer;
			}
			else if( i == 1 )
			{
				snakeElem.layer = 0;
			}
			else 
			{
				snakeElem.layer = (int)Constants.eLayers.SnakeElem;
			}
			
			SnakeElem se = snakeElem.GetComponent<SnakeElem>();
			snake.Add( se );
			// snakeElemIdx is one-based, with the head at 1; truncateTheSnake compares against it.
			se.snakeElemIdx = snake.Count;

			se.setVisual();
			se.setVisibility( false );
		}
		
		snakeVirtualLen = snake.Count;
		
		gamelogic.StartCoroutine( playStartAnim() );
	}

	/// <summary>
	/// Shows one element every 0.075 s from head to tail; the first four get the true flag for
	/// their start animation.
	/// </summary>
	private IEnumerator playStartAnim()
	{
		for( int i = 0 ; i < snake.Count ; i++ )
		{
			snake[i].setVisibility( true );
			snake[i].playStartAnim( i < 4 );
			yield return new WaitForSeconds( 0.075f );
		}
	}

	private void updateSnakeMoving()
	{
		int snakeLen = snake.Count;
		
		if( snakeLen == 0 )
		{
			return;
		}

		updateNormalSnakeMode();
	}

	/// <summary>
	/// Advances the current grid step by this frame's time. A swipe in the current direction, or
	/// Dash with buttons, boosts at once and uses up that command. Head and body are placed by
	/// interpolating from origiPos to moveTarget by moveTime / maxMoveTime, and yaw likewise. When
	/// the step completes it is counted and scored, and setNextMoveTarget starts the next one.
	/// Returns false only when the lane check ended the game.
	/// </summary>
	virtual protected bool updateNormalSnakeMode()
	{
		int snakeLen = snake.Count;

		if( directMovements == 0 && commands.Count > actCommand )
		{
			bool needControl = false;

			if( User.Instance.ControlMethod == (int)Constants.eControllerType.Swipe ) 
			{
				switch( commands[actCommand] )
				{
					case eGameModeButtons.Left:

						if( moveDir[0] == -1 )
						{
							needControl = true;
						}

						break;
					case eGameModeButtons.Right:

						if( moveDir[0] == 1 )
						{
							needControl = true;
						}

						break;
					case eGameModeButtons.Up:

						if( moveDir[1] == 1 )
						{
							needControl = true;
						}

						break;
					case eGameModeButtons.Down:

						if( moveDir[1] == -1 )
						{
							needControl = true;
						}

						break;
				}
			}
			else
			{
				switch( commands[actCommand] )
				{
					case eGameModeButtons.Dash:
						
						needControl = true;
						
						break;
				}
			}

			if( needControl == true )
			{
				startBoost();
				actCommand++;

				if( actCommand == 2 )
				{
					clearCommands();
				}
			}
		}

		moveTime += Time.deltaTime * snakeSpeed;
		
		actBoostState = nextBoostState;
		// Boosting mid-step can end the step at once. Example: 0.3 s into a 0.5 s step, a boost
		// sets maxMoveTime to 0.1 and moveTime is clamped to 0.1, so the ratio is 1 and the step
		// completes this frame.
		maxMoveTime = actBoostState == 1 ? 0.1f : MoveBasicTimeStamp;
		
		// Crazy mode also snaps within 0.0074 s of the end: with a 0.5 s step, a moveTime of
		// 0.4930 counts as finished.
		if( moveTime > maxMoveTime || Mathf.Approximately( moveTime, maxMoveTime ) || ( needCrazyMode() == true && moveTime > maxMoveTime - 0.0074f ) )
		{
			moveTime = maxMoveTime;
		}
		
		Vector3 oldPos = snake[0].origiPos;
		Vector3 nextPos = needCrazyMode() == false ? Mathfx.Berp( oldPos, snake[0].moveTarget, moveTime / maxMoveTime) : Vector3.Lerp( oldPos, snake[0].moveTarget, moveTime / maxMoveTime );//Position for the SnakeHead
		
		// Stops the head from passing its target along z during vertical travel.
		if( ( moveDir[1] == 1 && nextPos.z > snake[0].moveTarget.z ) || ( moveDir[1] == -1 && nextPos.z < snake[0].moveTarget.z ) )
		{
			nextPos.z = snake[0].moveTarget.z;
		}

		snake[0].transform.position = nextPos;

		// Rotation for SnakeHead
		float nextRot = actRotY;
		//rotate snake only if motion needs it
		if( snake[0].transform.eulerAngles.y != actRotY )
		{
			nextRot = Mathf.LerpAngle( snake[0].rotPrevY, actRotY, moveTime / maxMoveTime );
			snake[0].transform.eulerAngles = new Vector3( 0, nextRot, 0 );
		}

		if( afterGhostMode == true ) //snake can stand on obstacle only if it use ghost mode before so let it work wee can disable it if snake is not close to obstacle
		{
			// The head's next position is tested for an obstacle in road-pattern local space; the
			// first obstacle-free position ends the post-ghost grace.
			RoadPattern rp = RoadGenerator.Instance.ActualRoad != null ? RoadGenerator.Instance.ActualRoad.RoadPattern : null;
			if( rp != null )
			{
				if( rp.isObstacleOnPos( rp.transform.InverseTransformPoint( nextPos ) ) == false )
				{
					afterGhostMode = false;

				}
			}
		}
		
		// Lane limits are x below 0.4 or above 9.6, and the check is skipped during an automatic
		// escape. An extra life is spent, which gives invulnerability and the escape;
		// invulnerability alone gives the escape at no cost; otherwise the game ends.
		if( nextPos.x < offSetX - 0.6f || nextPos.x > 10 - ( offSetX - 0.6f ) )
		{
			if( directMovements == 0 )
			{
				if( isPowerupActive( ePowerup.ExtraLife ) == true )
				{
					useExtraLife();
				}
				else if( isPowerupActive( ePowerup.Invulnerablity ) == true )
				{
					setDirectMovements();
				}
				else
				{
					gameOver( eGameOverCause.LeaveGameArea );
					return false;
				}
			}
		}

		//--- Update Other Snake Parts ---
		Vector3 nextOtherPos = new Vector3();

		float nextOtherRot = 0;

		for( int i = 1; i < snakeLen; i++ )
		{
			nextOtherPos = needCrazyMode() == false ? Mathfx.Berp( snake[i].origiPos, snake[i].moveTarget, moveTime / maxMoveTime ) : Vector3.Lerp( snake[i].origiPos, snake[i].moveTarget, moveTime / maxMoveTime );

			// Body elements alternate in height instead of using the interpolated y: odd indices
			// sit at 0.025 and even ones at the start height.
			nextOtherPos.y = i % 2 == 1 ? 0.025f : Gamelogic.ePlayerStartPos.y;
			snake[i].transform.position = nextOtherPos;

			if( snake[i].transform.eulerAngles.y != snake[i].rotNextY )
			{
				nextOtherRot = Mathf.LerpAngle( snake[i].rotPrevY, snake[i].rotNextY, moveTime / maxMoveTime );
				snake[i].transform.eulerAngles = new Vector3( 0, nextOtherRot, 0 );
			}
		}

		//--- Next Move ---
		if( moveTime > maxMoveTime || Mathf.Approximately( moveTime, maxMoveTime ) == true )
		{
			moveTime = 0;

			nextBoostState = 0;
			
			distTaken++;
			waitingTime = 0;

			addScore( GameBalance.getBasicGameScore( 1, snakeVirtualLen ), false );
		}
		
		// moveTime is 0 here right after a completed step, so the next target is set once per
		// step.
		if( moveTime == 0 )
		{
			setNextMoveTarget();
		}

		return true;
	}

	/// <summary>
	/// Also resets the read index, so the next read starts from the first queued command.
	/// </summary>
	private void clearCommands()
	{
		commands.Clear();
		actCommand = 0;
	}
	
	/// <summary>
	/// Starts a new grid step and does nothing unless moveTime is 0. It applies the next queued
	/// turn and sends the head one cell along the new moveDir. It then shifts the body: each
	/// element targets the position of the one ahead and starts from where it is. It also drops a
	/// skid mark, counts down automatic steps and places the head at the step start.
	/// </summary>
	private void setNextMoveTarget()
	{
		if( moveTime == 0 )
		{
			int snakeLen = snake.Count;

			if( commands.Count > actCommand )
			{
				switch( commands[actCommand] )
				{
				case eGameModeButtons.Left:
					handleLeftButton();
					break;
				case eGameModeButtons.Right:
					handleRightButton();
					break;
				case eGameModeButtons.Down:
					handleDownButton();
					break;
				case eGameModeButtons.Up:
					handleUpButton();
					break;
				}

				actCommand++;

				if( actCommand == 2 )
				{
					clearCommands();
				}
			}

			// Kept to tell whether this step turns, for the skid mark and the corner offset.
			int[] oldMoveDir = new int[2] { moveDir[0], moveDir[1] };
			moveDir[0] = nextMoveDir[0];
			moveDir[1] = nextMoveDir[1];

			snake[0].moveTarget = snake[0].transform.position + new Vector3( moveDir[0], 0, moveDir[1] ) * offSetX;
			snake[0].origiPos = snake[0].transform.position;

			//Rotation
			snake[0].rotNextY = nextRotY;
			snake[0].rotPrevY = snake[0].transform.eulerAngles.y;
			actRotY = nextRotY;

			if( snake[0].skidmark.Count > 0 )
			{
				// A turn is a change in a nonzero component of the old direction. Mark id 0 is
				// straight, 1 a left turn and 2 a right turn.
				bool needMark = ( ( oldMoveDir[0] != 0 && oldMoveDir[0] != moveDir[0] ) || ( oldMoveDir[1] != 0 && oldMoveDir[1] != moveDir[1] ) );

				int skidMarkID = ( needMark == false ? 0 : ( lastPressed == -1 ? 1 : 2 ) );

				SkidMark skidmarkTmp = UnityEngine.Object.Instantiate( snake[0].skidmark[skidMarkID] ) as SkidMark;
				skidmarkTmp.transform.parent = snake[0].transform.parent;
				skidmarkTmp.transform.position = new Vector3( snake[0].origiPos.x, 0, snake[0].origiPos.z );

				Vector3 newAngles = new Vector3( 0, snake[0].transform.eulerAngles.y, 0 );
				// Marks last longer on longer snakes: with 10 elements, integer division gives 5 +
				// 3 = 8 s before fading.
				skidmarkTmp.lifeTime = 5 + snake.Count / 3;

				skidmarkTmp.transform.eulerAngles = newAngles;

				skidmarks.Add( skidmarkTmp );
			}

			if( directMovements > 0 )
			{
				directMovements--;
			}

			//--- Update Snake Head 
			Vector3 oldPos = snake[0].origiPos;
			// moveTime is 0 here, so the ratio is 0 and the head stays at the step start.
			Vector3 nextPos = needCrazyMode() == false ? Mathfx.Berp( oldPos, snake[0].moveTarget, moveTime / maxMoveTime) : Vector3.Lerp( oldPos, snake[0].moveTarget, moveTime / maxMoveTime );

			//Position
			if( ( moveDir[1] == 1 && nextPos.z > snake[0].moveTarget.z ) || ( moveDir[1] == -1 && nextPos.z < snake[0].moveTarget.z ) )
			{
				nextPos.z = snake[0].moveTarget.z;
			}
			snake[0].transform.position = nextPos;

			//Rotation
			float oldRot = snake[0].rotPrevY;
			float nextRot = actRotY;
			if( snake[0].transform.eulerAngles.y != actRotY )
			{
				nextRot = Mathf.LerpAngle( snake[0].rotPrevY, actRotY, moveTime / maxMoveTime );
				snake[0].transform.eulerAngles = new Vector3( 0, nextRot, 0 );
			}

			// On a turn, the element behind the head aims at the middle angle, so 0 to -90 gives
			// -45. Its target also shifts 0.327 sideways: a left turn from {0, 1} to {-1, 0} gives
			// nextDir {-1, 1}, side vector {-1, -1} and an offset of (-0.327, 0, -0.327).
			if( actRotY != oldRot )
			{
				oldRot =Mathf.LerpAngle( oldRot, actRotY, 0.5f );

				if( Mathf.Abs( oldRot ) == 360 )
				{
					oldRot = 0;
				}

				int[] nextDir = new int[2];

				nextDir[0] = moveDir[0] != 0 ? moveDir[0] : oldMoveDir[0];
				nextDir[1] = moveDir[1] != 0 ? moveDir[1] : oldMoveDir[1];
				
				if( lastPressed == -1 )
				{	
					if( moveDir[0] != oldMoveDir[0] || moveDir[1] != oldMoveDir[1] )
					{
						int[] newDir = new int[2] { -nextDir[1], nextDir[0] };
						oldPos += new Vector3( newDir[0] * 0.327f, 0, newDir[1] * 0.327f );
					}
				} 
				else if( lastPressed == 1 )
				{			
					if( moveDir[0] != oldMoveDir[0] || moveDir[1] != oldMoveDir[1] )
					{
						int[] newDir = new int[2] { nextDir[1], -nextDir[0] };
						oldPos += new Vector3( newDir[0] * 0.327f, 0, newDir[1] * 0.327f );
					}
				}
			}
			
			// Each element takes over the target and yaw handed down from the one ahead, so the
			// body follows the head's path one cell per element.
			for( int i = 1; i < snakeLen; i++ )
			{
				//Position
				Vector3 oldOtherPos = snake[i].transform.position;
				float oldOtherRot = snake[i].transform.eulerAngles.y;

				// The tail's old start and yaw are saved before they are overwritten, for use by
				// _feedTheSnake.
				if( i == snakeLen - 1 )
				{
					snakeTailPos = snake[i].origiPos;
					snakeTailRotY = snake[i].rotPrevY;
				}

				snake[i].moveTarget = oldPos;
				oldPos = oldOtherPos;

				//Rot
				snake[i].origiPos = oldOtherPos;
				
				snake[i].rotNextY = oldRot;
				oldRot = oldOtherRot;

				snake[i].rotPrevY = oldOtherRot;
			}
		}
	}
	
	/// <summary>
	/// Each mark lives out lifeTime, then fades with fadeTime written into the material alpha, then
	/// is destroyed. Removal steps both the index and the count back, so no mark is skipped.
	/// </summary>
	private void updateSkidMarks()
	{
		for( int i = skidmarks.Count, actSkidMrk = 0; actSkidMrk < i; actSkidMrk++ )
		{
			if( skidmarks[actSkidMrk].startFadeOut == false )
			{
				skidmarks[actSkidMrk].lifeTime -= Time.deltaTime;

				if( skidmarks[actSkidMrk].isOver() == true )
				{
					skidmarks[actSkidMrk].startFadeOut = true;
				}
			}
			else if( skidmarks[actSkidMrk].isFadeOut() == false )
			{

				skidmarks[actSkidMrk].fadeTime -= Time.deltaTime;
				skidmarks[actSkidMrk].visual.material.color = new Color( skidmarks[actSkidMrk].visual.material.color.r, 
				                                                        skidmarks[actSkidMrk].visual.material.color.g, 
				                                                        skidmarks[actSkidMrk].visual.material.color.b, 
				                                                        skidmarks[actSkidMrk].fadeTime );
			}
			else 
			{
				Object.Destroy( skidmarks[actSkidMrk].gameObject );
				skidmarks.RemoveAt( actSkidMrk );
				actSkidMrk--;
				i--;
			}
		}
	}

	/// <summary>
	/// Subclasses can return false to stop feeding from adding elements and good-meter rewards;
	/// snakeVirtualLen still grows.
	/// </summary>
	virtual protected bool canFeedTheSnake()
	{
		return true;
	}
	
	/// <summary>
	/// Eats one item and plays the bite sound. A body element is added only when feeding is
	/// allowed, the body is under 50 and ghost blinking is off, but snakeVirtualLen always rises.
	/// When the good-meter has localized text for the new length, that text and its reward are
	/// shown and scored.
	/// </summary>
	public void feedTheSnake()
	{
		SoundManager.Instance.PlayRandom2D( SoundManager.eSoundClip2D.fx_Bite1, 3 );
		gamelogic.StartCoroutine( playFeedSFX() );

		if( canFeedTheSnake() == true && snake.Count < 50 && enabledGhostBlinking == false ) // 50 is enough
		{
			_feedTheSnake();
		}

		snakeVirtualLen++;

		if( canFeedTheSnake() == true )
		{
			string addText = Localization.Instance.getText( GameBalance.getSnakeGoodMeterText( snakeVirtualLen ) );
			if( addText != null )
			{
				int plusScore = GameBalance.getSnakeGoodMeterReward( snakeVirtualLen );

				addText += "  +" + plusScore;
				GUI2D.Hud.updateSnakeGoodMeter( addText );
				
				addScore( plusScore, false );
			}
		}
	}

	/// <summary>
	/// Appends an element at the saved tail position. For snakes with a tail, the new element and
	/// the current tail swap visuals and material lists, so the tail look stays at the end and the
	/// former tail shows a body segment. The new element then moves from the tail's old spot toward
	/// the current tail's start.
	/// </summary>
	private void _feedTheSnake()
	{
		int snakeID = User.Instance.LastSelectedSnake-1;
		
		GameObject tmpObj = ( GameObject )Object.Instantiate( Storage.Instance.snakeElems[snakeID][1] );
		tmpObj.transform.parent = gamelogic.gameWorld;
		
		tmpObj.transform.position = snakeTailPos;
		tmpObj.transform.eulerAngles = new Vector3( 0, snakeTailRotY, 0 );
		tmpObj.layer = (int)Constants.eLayers.SnakeElem;
		
		SnakeElem se = tmpObj.GetComponent<SnakeElem>();

		if( snake[0].noTail == false )
		{
			// setVisual receives the length before the new element is added.
			se.setVisual( snake.Count ); //never called when snake has only head!
		}

		if( snake[0].noTail == false )
		{
			if( isPowerupActive( ePowerup.Invulnerablity ) == true )
			{
				se.updateGhostMode( true );
			}

			GameObject lastElemVis = snake[snake.Count-1].actVisual;
			GameObject newElemVis = se.actVisual;

			lastElemVis.transform.parent = se.transform;
			newElemVis.transform.parent = snake[snake.Count-1].transform;
			
			lastElemVis.transform.localPosition = new Vector3();
			newElemVis.transform.localPosition = new Vector3();

			lastElemVis.transform.localEulerAngles = new Vector3();
			newElemVis.transform.localEulerAngles = new Vector3();

			se.actVisual = lastElemVis;
			snake[snake.Count-1].actVisual = newElemVis;
			
			List<Material> matStore = new List<Material>();
			
			foreach( Material m in se.sMaterials )
			{
				matStore.Add( m );
			}
			
			se.sMaterials.Clear();
			
			foreach( Material m in snake[snake.Count-1].sMaterials )
			{
				se.sMaterials.Add( m );
			}
			
			snake[snake.Count-1].sMaterials.Clear();
			
			foreach( Material m in matStore )
			{
				snake[snake.Count-1].sMaterials.Add( m );
			}
			
			se.origiPos = snakeTailPos;
			se.moveTarget = snake[snake.Count-1].origiPos;

			se.rotPrevY = snakeTailRotY;
			se.rotNextY = snake[snake.Count-1].rotPrevY;
		}
		else
		{
			se.origiPos = snakeTailPos;
			se.moveTarget = snake[snake.Count-1].origiPos;
			
			se.rotPrevY = snakeTailRotY;
			se.rotNextY = snake[snake.Count-1].rotPrevY;
		}

		snake.Add( se );
		se.snakeElemIdx = snake.Count;

		if( snake[0].noTail == true )
		{
			se.setVisual();
			
			if( isPowerupActive( ePowerup.Invulnerablity ) == true )
			{
				se.updateGhostMode( true );
			}
		}
	}

	/// <summary>
	/// A butterfly grants an extra life.
	/// </summary>
	public void butterFlyTaken()
	{	
		_butterflyTaken++;

		Gamelogic.GM().activatePowerup( ePowerup.ExtraLife );
	}

	/// <summary>
	/// sIdx is the one-based index of the element that was hit, and hits on the first five elements
	/// cut nothing. Every element with a higher index is removed and leaves a fruit at its start
	/// position. Example: sIdx 7 on a 10-element snake removes elements 8 to 10.
	/// </summary>
	public void truncateTheSnake( int sIdx )
	{
		if( sIdx < 5 )
		{
			return;
		}
		int endIdx = snake.Count;
		for( int i = 0; i < endIdx; i++ )
		{
			if( snake[i].snakeElemIdx > sIdx )
			{
				createFruits( Resources.Load( "Prefabs/Fruit" ), snake[i].origiPos );
				UnityEngine.Object.Destroy( snake[i].gameObject );
				snake.RemoveAt( i );
				i--;
				endIdx--;
			}
		}
	}
	
	private void createFruits( UnityEngine.Object fruitObj, Vector3 pos )
	{
		GameObject fruit = ( GameObject )Object.Instantiate( fruitObj );
		fruit.transform.parent = gamelogic.gameWorld;
		fruit.transform.position = pos;
	}

	private void createObstacle( UnityEngine.Object obsObj, Vector3 pos, bool enemy = false )
	{
		GameObject obs = ( GameObject )Object.Instantiate( obsObj );
		obs.transform.parent = gamelogic.gameWorld;
		obs.transform.position = pos;		
	}

	/// <summary>
	/// Applies to every element, the head included.
	/// </summary>
	public void setSnakeGhostMode( bool on )
	{
		int endIdx = snake.Count;
		for( int i = 0; i < endIdx; i++ )
		{
			snake[i].updateGhostMode( on );
		}
	}

	protected void updateGhostModeAnim()
	{
		ghostDt += Time.deltaTime;
		
		if( ghostDt >= 0.25f )
		{
			int endIdx = snake.Count;
			for( int i = 0; i < endIdx; i++ )
			{
				Gamelogic.GM().snake[i].updateGhostMode( ghostBlDir == 1 );
			}
			
			ghostDt = 0;
			ghostBlDir *= -1;
		}
	}
	#region POWERUPS
	/// <summary>
	/// Trades the extra life for invulnerability. With leaveGameArea true, as at the lane edge, it
	/// also starts the automatic escape; obstacle and self hits pass false.
	/// </summary>
	public void useExtraLife( bool leaveGameArea = true)
	{
		deactivatePowerup( (int)ePowerup.ExtraLife );
		activatePowerup( ePowerup.Invulnerablity );

		if( leaveGameArea == false )
		{
			return;
		}

		setDirectMovements();
	}

	/// <summary>
	/// Starts a three-step automatic escape whose two button presses turn the snake back into the
	/// lane. Example for heading {1, 0}: swipe presses Up then Left and buttons press Left twice,
	/// and both turn to +z and then to -x.
	/// </summary>
	private void setDirectMovements()
	{
		directMovements = 3;
		
		if( moveDir[0] == 1 && moveDir[1] == 0 )
		{
			if( User.Instance.ControlMethod == (int)Constants.eControllerType.Swipe )
			{
				controlBuffer[0] = 2;
				controlBuffer[1] = 0;
			}
			else
			{
				controlBuffer[0] = 0;
				controlBuffer[1] = 0;
			}
		}
		else if( moveDir[0] == 0 && moveDir[1] == -1 )
		{
			if( User.Instance.ControlMethod == (int)Constants.eControllerType.Swipe )
			{
				controlBuffer[0] = 3;
				controlBuffer[1] = 0;
			}
			else
			{
				controlBuffer[0] = 1;
				controlBuffer[1] = 0;
			}
		}
		else if( moveDir[0] == 0 && moveDir[1] == 1 )
		{
			if( User.Instance.ControlMethod == (int)Constants.eControllerType.Swipe )
			{
				controlBuffer[0] = 3;
				controlBuffer[1] = 1;
			}
			else
			{
				controlBuffer[0] = 0;
				controlBuffer[1] = 1;
			}
		}
		else if( moveDir[0] == -1 && moveDir[1] == 0 )
		{
			if( User.Instance.ControlMethod == (int)Constants.eControllerType.Swipe )
			{
				controlBuffer[0] = 2;
				controlBuffer[1] = 1;
			}
			else
			{
				controlBuffer[0] = 1;
				controlBuffer[1] = 1;
			}
		}
	}

	/// <summary>
	/// Starts or restarts a powerup with its full lifetime from GameBalance. Extra life never runs
	/// out; invulnerability stops any blinking and turns ghost mode on; slow motion halves
	/// Time.timeScale.
	/// </summary>
	public void activatePowerup( ePowerup pt )
	{
		int pId = (int)pt;
		powerups[pId].lifeTime = GameBalance.Powerups[pId].lifeTime;
		powerups[pId].IsActive = true;
		
		switch( pt )
		{
		case ePowerup.ExtraLife:
			{
				powerups[pId].permanent = true;
				SoundManager.Instance.Play2D( SoundManager.eSoundClip2D.fx_ExtraLife );
				GUI2D.Hud.setPowerupComp( pId, true, -1 );
				break;
			}
		case ePowerup.Invulnerablity:
			{
				SoundManager.Instance.Play2D( SoundManager.eSoundClip2D.fx_GhostOn );
				enabledGhostBlinking = false;
				setSnakeGhostMode( true );
				GUI2D.Hud.setPowerupComp( pId, true, 1 );
				break;
			} 
		case ePowerup.SlowMotion:
			{
				SoundManager.Instance.Play2D( SoundManager.eSoundClip2D.fx_SlowMoOn );
				Time.timeScale = 0.5f;
				GUI2D.Hud.setPowerupComp( pId, true, 1 );
				break;
			} 
		}
	}

	/// <summary>
	/// Creates the entries on first use and resets them on later rounds. GameBalance.Powerups must
	/// have at most three entries, the size of powerups.
	/// </summary>
	private void initPowerups()
	{
		for( int i = 0; i < GameBalance.Powerups.Length; i++ )
		{
			if( powerups[i] == null )
			{
				powerups[i] = new PowerupData( GameBalance.Powerups[i].type, GameBalance.Powerups[i].lifeTime );
			}
			else
			{
				powerups[i].reset( GameBalance.Powerups[i].lifeTime );
			}
		}
	}

	/// <summary>
	/// Counts down timed powerups, ends expired ones and sends the remaining fraction to the HUD;
	/// for example, 3 s left of 10 s shows 0.3. Invulnerability starts blinking in its last 2 s.
	/// </summary>
	private void updatePowerups()
	{		
		for( int i = 0; i < powerups.Length; i++ )
		{
			if( powerups[i].IsActive == false || powerups[i].permanent == true )
			{
				continue;
			}
			
			powerups[i].lifeTime -= Time.deltaTime;
			
			if( powerups[i].isOver() == true )
			{
				deactivatePowerup(i);
			}
			else
			{
				float per = powerups[i].lifeTime / GameBalance.Powerups[i].lifeTime;
				GUI2D.Hud.setPowerupComp( i, true, per );

				if( powerups[i].type == ePowerup.Invulnerablity && enabledGhostBlinking == false && powerups[i].lifeTime <= 2 )
				{
					enabledGhostBlinking = true;
					ghostDt = 0;
					ghostBlDir = 1;
				}
			}
		}
		
		if( enabledGhostBlinking == true )
		{
			updateGhostModeAnim();
		}
	}
	
	/// <summary>
	/// Ending invulnerability clears ghost mode and starts the post-ghost grace; ending slow motion
	/// restores time scale 1. The HUD slot is cleared even when the powerup was already inactive,
	/// so the loop in gameOver clears all three slots.
	/// </summary>
	private void deactivatePowerup( int idx )
	{
		if( powerups[idx].IsActive == true )
		{
			switch( powerups[idx].type )
			{
				case ePowerup.Invulnerablity:
				{
					setSnakeGhostMode( false );
					afterGhostMode = true;
					enabledGhostBlinking = false;
					break;
				}
				case ePowerup.SlowMotion:
				{
					Time.timeScale = 1;
					SoundManager.Instance.Play2D( SoundManager.eSoundClip2D.fx_SlowMoOut );
					break;
				}
			}
		}
		
		GUI2D.Hud.setPowerupComp( idx, false, 0 );
		powerups[idx].IsActive = false;
	}
	
	/// <summary>
	/// Finds the entry by type rather than by index, and returns false when none matches.
	/// </summary>
	public bool isPowerupActive( ePowerup p )
	{
		for( int i = 0; i < powerups.Length; i++ )
		{
			if( powerups[i] != null && powerups[i].type == p )
			{
				return powerups[i].IsActive;
			}
		}

		return false;
	}

	/// <summary>
	/// No new powerups once the snake has reached z 600.
	/// </summary>
	public bool canGeneratePowerup()
	{
		return lastZ < 600;
	}

	/// <summary>
	/// Returns Invalid while invulnerable or past z 600. Random.Range(0, 100) gives 0 to 99, so 11
	/// of 100 values give an extra life. Otherwise Infinite and Crazy pick invulnerability or slow
	/// motion, and other modes get invulnerability.
	/// </summary>
	public static ePowerup getNextPowerup( int gmID )
	{
		ePowerup[] powerupsNormalMode = new ePowerup[] { ePowerup.Invulnerablity };
		ePowerup[] powerupsInfMode	  = new ePowerup[] { ePowerup.Invulnerablity, ePowerup.SlowMotion };

		if( Gamelogic.GM() != null )
		{
			if( Gamelogic.GM().isPowerupActive( ePowerup.Invulnerablity ) == true ||
			    Gamelogic.GM().canGeneratePowerup() == false )
			{
				return ePowerup.Invalid;
			}
		}

		if( Random.Range( 0, 100 ) <= 10 )
		{
			return ePowerup.ExtraLife;
		}

		if( gmID == (int)eGameModes.Infinite || gmID == (int)eGameModes.Crazy )
		{
			return powerupsInfMode[ Random.Range( 0, powerupsInfMode.Length ) ];
		}

		return powerupsNormalMode[ Random.Range( 0, powerupsNormalMode.Length ) ];
	}

	#endregion

	public void fixedUpdate()
	{
		if( isIngame() == false )
		{
			return;
		}
	}

	//  DEBUG
	private void updateDebugKey()
	{
	}

	
	/// <summary>
	/// Handles a trigger hit by the layer of what was touched. Obstacles count only for the head:
	/// an EventTrigger takes priority, otherwise the RoadObject on the collider or a parent decides
	/// between smashing it, scoring a goal, spending an extra life or ending the game. The head
	/// hitting the body ends the game unless an extra life is spent; enemies are destroyed and cut
	/// the snake behind the head; switches are pressed and scored.
	/// </summary>
	public void OnTriggerEnter( SnakeElem go, Collider other )
	{
		if( isIngame() == false )
		{
			return;
		}

		switch( (Constants.eLayers)other.gameObject.layer )
		{
		case Constants.eLayers.Obstacle:
		{
			if( go.gameObject.layer == snakeHeadLayer )
			{
				EventTrigger eventTrigger = other.gameObject.GetComponent<EventTrigger>();

				if( eventTrigger != null )
				{
					eventTrigger.onEnter();
				}
				else
				{
					RoadObject obs = other.gameObject.GetComponent<RoadObject>();
					
					if( obs == null )
					{
						obs = other.gameObject.GetComponentInParent<RoadObject>();
					}

					if( obs != null )
					{
						// A breakable obstacle hit during the 0.2 s boost window does no harm and
						// is smashed below.
						if( obs.isBreakAble == true && boostTimer > 0 )
						{
							//ok
						}
						else if( obs.objectType == eRoadObjectType.SoccerGoal && other.isTrigger == true )
						{
							if( soccerBall != null )
							{
								Gamelogic.GM().goalScored( obs.transform.position );
								soccerBall.destroyBall( false );
							}
							break;
						}
						else if( isPowerupActive( ePowerup.Invulnerablity ) == false && isPowerupActive( ePowerup.ExtraLife ) == true )
						{
							useExtraLife( false );
						}
						else
						{
							// Obstacle hits are ignored during the post-ghost grace, and gameOver
							// itself also ignores obstacle crashes while invulnerable.
							if( afterGhostMode == false )
							{
								gameOver();
							}
							break;
						}
					}					

					// Reached after a boost or after spending an extra life, so a breakable
					// obstacle is smashed in both cases.
					if( obs != null && obs.isBreakAble == true )
					{
						playWallBreakSFX();
						addScore( GameBalance.getGameObjectScoreVal( obs.objectType ), false );
						Gamelogic.GM().playParticleEffect( Constants.eParticelType.WallCrush, obs.transform, obs.objectType );
						obs.destroyObject( false );

						GameServicesManager.Instance.increaseAchievement( "ACHIEVEMENT_ID_1", 1 );
						GameServicesManager.Instance.increaseAchievement( "ACHIEVEMENT_ID_2", 1 );
						GameServicesManager.Instance.increaseAchievement( "ACHIEVEMENT_ID_3", 1 );
					}
				}
			}
			
			break;
		}
		case Constants.eLayers.SnakeElem:
		{
			if( go.gameObject.layer == snakeHeadLayer )
			{
				if( isPowerupActive( ePowerup.ExtraLife ) == true )
				{
					useExtraLife( false );
				}
				else
				{
					gameOver( eGameOverCause.CrashWithSnake );

					GameServicesManager.Instance.increaseAchievement( "ACHIEVEMENT_ID_4", 1 );
					GameServicesManager.Instance.increaseAchievement( "ACHIEVEMENT_ID_5", 1 );
					GameServicesManager.Instance.increaseAchievement( "ACHIEVEMENT_ID_6", 1 );
				}
			}
			
			break;
		}
		case Constants.eLayers.Enemy:
		{
			UnityEngine.Object.Destroy( other.gameObject );
			
			if( go.gameObject.layer != snakeHeadLayer )
			{
				truncateTheSnake( go.snakeElemIdx );
			}
			
			break;
		}
		case Constants.eLayers.Switch:
		{
			Switcher sw = other.gameObject.GetComponent<Switcher>();
			sw.activateSwitcher();
			sw.pushed();
			addScore( GameBalance.getGameObjectScoreVal( sw.objectType ), true );
			break;
		}
		}
	}

	/// <summary>
	/// Adds the frame time to both this round's timer and the static total.
	/// </summary>
	protected virtual void updateIngameTimers()
	{
		ingameTimeElapsed += Time.deltaTime;
		ingameGlobalTimeElapsed += Time.deltaTime;
	}

	/// <summary>
	/// needGUIText shows a floating +N at the head; the HUD total is the truncated running score.
	/// </summary>
	public void addScore( float newScrVal, bool needGUIText = true )
	{		
		scoreTaken += newScrVal;
		
		if( needGUIText == true )
		{
			GUI2D.Hud.setIngameText( LastPlayerPos, "+" + (int)newScrVal );
		}
		GUI2D.Hud.updateScore((int)scoreTaken);
	}

	#region GUI_METHODS
	protected virtual void updateCollectedCoinsGUI()
	{
		if( coinTimer > 0 )
		{
			coinTimer-= Time.deltaTime;

			if( coinTimer <= 0 )
			{
				coinCollectToShow = 0;
			}
		}
	}

	public virtual void updateGUI()
	{
	}
	#endregion

	/* Soccer */
	public bool isBallTaken() { return soccerBall != null; }
	/// <summary>
	/// Attaches a free ball to the head; it is ignored if a ball is already held or this one was
	/// kicked. The ball is removed from its road pattern, its collider is disabled and it rides 0.5
	/// units ahead of the head. The first time, the soccer tutorial pauses the game and is marked
	/// done.
	/// </summary>
	public void ballTaken( SoccerBall sBall )
	{
		if( isBallTaken() == true || sBall.isKicked == true )
		{
			return;
		}
		
		SoundManager.Instance.Play2D( SoundManager.eSoundClip2D.fx_BallKick );
		
		Transform trans = sBall.transform.parent;
		if( trans != null )
		{
			RoadPattern rP = trans.GetComponent<RoadPattern>();
			if( rP != null )
			{
				rP.deleteRoadObject( sBall.ID );
			}
		}

		SphereCollider sColl = sBall.GetComponent<SphereCollider>();
		sColl.enabled = false;

		Vector3 movDir = snake[0].transform.forward; 
		
		sBall.transform.parent = snake[0].gameObject.transform;
		sBall.transform.position = snake[0].transform.position + movDir * 0.5f;
		sBall.moveDir = movDir;

		soccerBall = sBall;
		
		addScore( GameBalance.getGameObjectScoreVal( sBall.objectType ), true );

		if( User.Instance.isTutorialCompleted( (int)Constants.eTutorials.SOCCER ) == false )
		{
			Gamelogic.GM().pause();
			
			User.Instance.completeTutorial( (int)Constants.eTutorials.SOCCER );
			User.Instance.saveData();
			
			GUI2D.Instance.CreateTutorialPopup( (int)Constants.eTutorials.SOCCER, 1 );
		}
		
		GUI2D.Hud.setKickButton( true );
	}

	virtual public void goalScored( Vector3 goalPos )
	{
	}

	#region TIMER_RELATED
	
	public bool isPaused(){ return ( gmState == eGameModeState.Pause ); }
	public bool isEndgame(){ return ( gmState == eGameModeState.EndGame ); }
	public bool isIngame(){ return ( gmState == eGameModeState.Ingame ); }
	public bool isPrepareGame(){ return ( gmState == eGameModeState.Prepare ); }
	public void pause(){ gmState = eGameModeState.Pause; }
	
	/// <summary>
	/// Only starts the HUD countdown; the state becomes Ingame when onResume is called.
	/// </summary>
	public void resume()
	{
		GUI2D.Hud.start321();
	}
	
	public void onResume(){ gmState = eGameModeState.Ingame; }
	
	
	#endregion
	
	#region RESTART_RELATED
	/// <summary>
	/// Ignored while already restarting. Fades the screen, then after 0.75 s clears the world and
	/// rebuilds the round in onRestart. With needStart false, play returns to a menu chosen by
	/// extraParam.
	/// </summary>
	public void restart( bool needStart = true, int extraParam = -1 )
	{
		if( gmState == eGameModeState.Restarting )
		{
			return;
		}

		gmState = eGameModeState.Restarting;
		GUI2D.Instance.CreateFadeGUI( true, 0.5f );
		gamelogic.StartCoroutine( _restart( needStart, extraParam ) );
	}

	private IEnumerator _restart( bool needStart, int extraParam )
	{
		yield return new WaitForSeconds( 0.75f );
		
		reset();
		gamelogic.StartCoroutine( onRestart( needStart, extraParam ) );
	}
	
	public void reset()
	{
		gmState = eGameModeState.Restarting;
		resetWorld();
	}

	/// <summary>
	/// Destroys every child of gameWorld that has no Road component. DestroyImmediate removes the
	/// child at once, so the index steps back to reach the next one. Then it resets the road
	/// generator and forgets the skid marks, which were children of gameWorld.
	/// </summary>
	protected void resetWorld()
	{
		for( int i = 0; i < gamelogic.gameWorld.childCount; i++ )
		{
			if( gamelogic.gameWorld.GetChild( i ).GetComponent<Road>() == null )
			{
				Object.DestroyImmediate( gamelogic.gameWorld.GetChild( i ).gameObject );
				i--;
			}
		}
	
		RoadGenerator.Instance.reset();

		skidmarks.Clear();
	}

	public void reCreateWorld()
	{
		resetWorld();
		gamelogic.StartCoroutine( onReCreateWorld() );
	}

	/// <summary>
	/// Rebuilds roads after a short delay that follows resetWorld.
	/// </summary>
	private IEnumerator onReCreateWorld()
	{
		yield return new WaitForSeconds( 0.05f );
		
		initWorld();
	}
	
	/// <summary>
	/// Runs init, then after 0.1 s builds the snake, then after 0.5 s resets the camera. It then
	/// creates the HUD and calls start with a fade-in, or changes game state to snake gambling,
	/// snake selection or, by default, the main menu.
	/// </summary>
	private IEnumerator onRestart( bool needStart, int extraParam )
	{
		init();
		
		yield return new WaitForSeconds( 0.1f );
		
		if( needStart == true )
		{
			createSnake();
		}
		
		yield return new WaitForSeconds( 0.5f );
		
		gamelogic.resetGameCamera();
		
		if( needStart == true )
		{
			GUI2D.Instance.CreateHUD();
			start();

			GUI2D.Instance.fadeGUI.fadeOut( 0.75f );
		}
		else
		{
			switch( (eGameState)extraParam )
			{
			case eGameState.SnakeGambling:
				{
					Game.Instance.changeState( eGameState.Ingame, eGameState.SnakeGambling );
				} break;
			case eGameState.SnakeSelection:
				{
					Game.Instance.changeState( eGameState.Ingame, eGameState.SnakeSelection );
				} break;
			default:
			Game.Instance.changeState( eGameState.Ingame, eGameState.MainMenu );
			break;
			}
		}
	}
	
	#endregion
	
	#region FINSIH
	
	/// <summary>
	/// A butterfly taken this round shows the reward popup, with a double-reward button when a
	/// network connection exists and a rewarded video can be shown. Otherwise results are shown.
	/// </summary>
	virtual public void finish()
	{
		if( _butterflyTaken > 0 )
		{
			GUI2D.Instance.CreateButterflyRewardPopup();

			bool needVideoAd = Util.isActivateNetworkConnection() == true && GalnoDex.AdManager.Instance.canShowRewardedVideoAd() == true;
			GUI2D.Instance.ButterflyRewardPopup.setDoubleBtn( needVideoAd );
			GUI2D.Instance.ButterflyRewardPopup.setReward( GameBalance.BUTTERFLY_REWARDS[0] );
		}
		else 
		{
			showResults( true, 0.5f );
		}
	}

	/// <summary>
	/// Builds the results, then hands them to the results screen.
	/// </summary>
	public void showResults( bool needToShowAd, float wTime = 0.5f )
	{
		createResults();
		createResultsGUI( needToShowAd );
	}

	public void createResultsGUI( bool needToShowAd )
	{
		GUI2D.Instance.CreateResults( rData, needToShowAd );
	}
	
	/// <summary>
	/// Results are, in order, distance in steps, virtual length, pickups and score. A new high
	/// score is saved and checked against three achievement thresholds.
	/// </summary>
	virtual protected void createResults()
	{
		rData.scoreVals = new int[4];
		
		int allScore = Mathf.Min( (int)scoreTaken, int.MaxValue );
		
		rData.scoreVals[0] = distTaken;
		rData.scoreVals[1] = snakeVirtualLen;
		rData.scoreVals[2] = pickups;
		rData.scoreVals[3] = allScore;

		rData.wasHiScore = User.Instance.setHiScore( (int)ID, allScore );

		if( rData.wasHiScore == true )
		{
			User.Instance.saveData();

			if( Constants.isAchievementUnlocked( "ACHIEVEMENT_ID_7", allScore ) == true )
			{
				GameServicesManager.Instance.unlockAchievement( "ACHIEVEMENT_ID_7" );
			}

			if( Constants.isAchievementUnlocked( "ACHIEVEMENT_ID_8", allScore ) == true )
			{
				GameServicesManager.Instance.unlockAchievement( "ACHIEVEMENT_ID_8" );
			}

			if( Constants.isAchievementUnlocked( "ACHIEVEMENT_ID_9", allScore ) == true )
			{
				GameServicesManager.Instance.unlockAchievement( "ACHIEVEMENT_ID_9" );
			}
		}
	}
	
	protected void updateSessionDatas()
	{
	}
	#endregion
	
	#region GAMEOVER
	/// <summary>
	/// Restarts without a new round, then stops music and removes the HUD; extraParam chooses the
	/// menu.
	/// </summary>
	public void exitToMenu( int extraParam = -1 )
	{
		restart( false, extraParam );
		Gamelogic.GM().stopMusic();
		GUI2D.Instance.DestroyHUD();
	}
	
	/// <summary>
	/// Obstacle crashes do nothing while invulnerable, and other causes always end the round. It
	/// plays failure effects, stops music and ends all powerups, which restores the time scale if
	/// slow motion was on. Then it removes the HUD and calls finish after 0.75 s.
	/// </summary>
	virtual public void gameOver( eGameOverCause deathCause = eGameOverCause.CrashWithObstacle )
	{
		if( deathCause == eGameOverCause.CrashWithObstacle && isPowerupActive( ePowerup.Invulnerablity ) == true )
		{
			return;
		}

		SoundManager.Instance.PlayRandom2D( SoundManager.eSoundClip2D.fx_Failed1, 2 );
		Gamelogic.GM().playParticleEffect( Constants.eParticelType.HeadHit, snake[0].deathAnimPos.transform, eRoadObjectType.Unknown );
		stopMusic();

		gmState = eGameModeState.EndGame;
		
		for( int i = 0; i < powerups.Length; i++ )
		{
			deactivatePowerup( i );
		}
		
		GUI2D.Hud.setDebugButtonVis( true );
		GUI2D.Instance.DestroyHUD();

		gamelogic.StartCoroutine( endGame() );
	}

	protected IEnumerator endGame()
	{
		yield return new WaitForSeconds( 0.5f );

		SoundManager.Instance.Play2D( SoundManager.eSoundClip2D.fx_Failed3 );

		yield return new WaitForSeconds( 0.25f );
		
		finish();
	}
	#endregion

	#region COINS_METHODS
	/// <summary>
	/// Every coin is saved to the user at once. Pickups that overlap a playing sound are queued, up
	/// to 3, and replayed by playCoinPickUps as the shared source finishes.
	/// </summary>
	public void coinPickedUp()
	{
		collectedCoins++;
		User.Instance.addCoin( 1 );
		User.Instance.saveData();
		
		if( coinPickAudioSrc == null )
		{
			coinPickAudioSrc = SoundManager.Instance.Play2DWithAudio( SoundManager.eSoundClip2D.fx_CoinPickup );
		}
		else if( coinPickAudioSrc.isPlaying == false )
		{
			coinPickAudioSrc.Play();
		}
		else
		{			
			if( coinPickUpSoundStacked < 3 )
			{
				coinPickUpSoundStacked++;
			}
			
			if( coinPickUpSoundStacked == 1 )
			{
				gamelogic.StartCoroutine( playCoinPickUps() );
			}
		}
	}	
	
	/// <summary>
	/// Checks every two frames: each time the coin sound has finished, one queued pickup replays
	/// it. Leaving Ingame drops the queue.
	/// </summary>
	private IEnumerator playCoinPickUps()
	{
		while( coinPickUpSoundStacked > 0 )
		{
			yield return 1;
			yield return 1;
			
			if( isIngame() == false )
			{
				coinPickUpSoundStacked = 0;
				yield break;
			}
			
			if( coinPickAudioSrc != null && coinPickAudioSrc.isPlaying == false )
			{
				coinPickUpSoundStacked--;
				coinPickAudioSrc.Play();
			}
		}

		yield return 1;
	}
	#endregion

	#region PARTICLE_RELATED
	/// <summary>
	/// Spawns the effect at parentTrans, under its parent; FruitEat and WallCrush set their first
	/// particle system's collision plane to the grandparent. FruitEat also picks a material by what
	/// was eaten, with separate fruit materials during the Easter period.
	/// </summary>
	public void playParticleEffect( Constants.eParticelType pt, Transform parentTrans, eRoadObjectType rt )
	{
		switch( pt )
		{
			case Constants.eParticelType.FruitEat:
			{
				Object particleObj = Resources.Load( Util.getParticleResName( pt ) );
				
				GameObject particle = ( GameObject )Object.Instantiate( particleObj );
				particle.transform.parent = parentTrans.parent;
				particle.transform.position = parentTrans.position;
				
				Particle particleComponent = particle.GetComponent<Particle>();
				particleComponent.particles[0].collision.SetPlane( 0, parentTrans.parent.parent );
				
				ParticleSystemRenderer psr= particleComponent.particles[0].gameObject.GetComponent<ParticleSystemRenderer>();
				
				if( RoadObject.isFrog( rt ) == true )
				{
					switch( rt )
					{
						case eRoadObjectType.FrogAsia:
						psr.material = particleComponent.materials[2];
						break;
						
						case eRoadObjectType.FrogBallRoom:
						psr.material = particleComponent.materials[1];
						break;
						
						case eRoadObjectType.FrogBattleGround:
						psr.material = particleComponent.materials[2];
						break;
						
						case eRoadObjectType.FrogDesert:
						psr.material = particleComponent.materials[0];
						break;
						
						case eRoadObjectType.FrogGreen:
						psr.material = particleComponent.materials[1];
						break;
						
						case eRoadObjectType.FrogStadium:
						psr.material = particleComponent.materials[1];
						break;
						
						default:
						psr.material = particleComponent.materials[1];
						break;
					}
				}
				else if( rt == eRoadObjectType.ButterFly )
				{
					psr.material = particleComponent.materials[0];
				}
				else if( rt == eRoadObjectType.SoccerBall )
				{
					psr.material = particleComponent.materials[6];
				}
				else
				{
					if( Util.isEasterPeriod( false ) == true )
					{
						if( rt == eRoadObjectType.Fruit_Apple )
						{
							psr.material = particleComponent.materials[3];
						}
						else
						{
							psr.material = rt == eRoadObjectType.Fruit_Pear ? particleComponent.materials[4] : particleComponent.materials[5];
						}
					}
					else 
					{
						psr.material = rt == eRoadObjectType.Fruit_Pear ? particleComponent.materials[1] : particleComponent.materials[2];
					}
				}
				
				break;
			}
		
			case Constants.eParticelType.WallCrush:
			{
				Object particleObj = Resources.Load( Util.getParticleResName( pt ) );
				
				GameObject particle = ( GameObject )Object.Instantiate( particleObj );
				particle.transform.parent = parentTrans.parent;
				particle.transform.position = parentTrans.position;
				
				Particle particleComponent = particle.GetComponent<Particle>();
				particleComponent.particles[0].collision.SetPlane( 0, parentTrans.parent.parent );
				break;
			}
			
			case Constants.eParticelType.HeadHit:
			{
				Object particleObj = Resources.Load( Util.getParticleResName( pt ) );
				
				GameObject particle = ( GameObject )Object.Instantiate( particleObj );
				particle.transform.parent = parentTrans.parent;
				particle.transform.position = parentTrans.position;
				break;
			}
		}
	}
	#endregion
	
	#region MUSIC_HANDLING
	
	/// <summary>
	/// Chooses a track index from lastZ and switches with a fade only when the index changes or
	/// nothing is playing. Crazy modes add the index to a different base clip. With music off
	/// nothing happens, not even the index update.
	/// </summary>
	protected void playNextMusic()
	{
		if( User.Instance.MusicEnabled == false )
		{
			return;
		}
		
		int clipToPlayIdx = GameBalance.getNextMusicByDist( lastZ );
		
		if( lastPlayedClip == null || lastPlayedMusicIdx != clipToPlayIdx )
		{
			AudioSource prevClip = lastPlayedClip;
			
			if( needCrazyMode() ==  true )
			{
				lastPlayedClip = SoundManager.Instance.PlayMusic( SoundManager.eSoundClip2D.mus_Game_B + clipToPlayIdx );
			}
			else
			{
				lastPlayedClip = SoundManager.Instance.PlayMusic( SoundManager.eSoundClip2D.mus_Game_Karsa_B1 + clipToPlayIdx );
			}
			SoundManager.Instance.ChangeTrackByFade( prevClip, lastPlayedClip );
			
			lastPlayedMusicIdx = clipToPlayIdx;
		}
	}

	public void stopMusic()
	{
		if( lastPlayedClip != null )
		{
			lastPlayedClip.Stop();
		}

		SoundManager.Instance.StopParallelMusics();
	}

	protected void updateAmbientSFX()
	{
		nextAmbientSFXTime -= Time.deltaTime;
		
		if( nextAmbientSFXTime <= 0 )
		{
			// Random.Range(2, 8) returns 2 to 7, so later frog sounds come every 5 to 10 s.
			nextAmbientSFXTime = 3 + Random.Range( 2, 8 );
			
			SoundManager.Instance.PlayRandom2D( SoundManager.eSoundClip2D.fx_Frog1, 2 );
		}
	}

	protected void playBoostSFX()
	{
		SoundManager.Instance.Play2DWithAudio( SoundManager.eSoundClip2D.fx_Boost );
	}
	public void playWallBreakSFX()
	{
		SoundManager.Instance.Play2DWithAudio( SoundManager.eSoundClip2D.fx_WallBreaking );
	}

	/// <summary>
	/// After 0.1 s, plays the selected snake's own sound when the body has more than four elements
	/// and a multiple of three, such as 6, 9 or 12.
	/// </summary>
	private IEnumerator playFeedSFX()
	{
		yield return new WaitForSeconds( 0.1f );

		if( snake.Count > 4 && ( snake.Count % 3 ) == 0 )
		{
			SnakeInfo si = GameBalance.getSnakeInfo( User.Instance.LastSelectedSnake );

			SoundManager.Instance.Play2D( si.sound );
		}
	}

	public void playDelayedSFX( SoundManager.eSoundClip2D clip, float delay )
	{
		gamelogic.StartCoroutine( _playDelaySFX( clip, delay ) );
	}

	/// <summary>
	/// Checks the state before and after the wait, so the sound is dropped if play has stopped by
	/// then.
	/// </summary>
	private IEnumerator _playDelaySFX( SoundManager.eSoundClip2D clip, float delay )
	{
		if( isIngame() == false )
		{
			yield break;
		}

		yield return new WaitForSeconds( delay );

		if( isIngame() == false )
		{
			yield break;
		}

		SoundManager.Instance.Play2D( clip );
	}

	#endregion	MUSIC_HANDLING
}
