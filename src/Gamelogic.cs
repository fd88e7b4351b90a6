/*
 * The run's host: holds the current GameMode, the game world and camera, and hands the frame
 * updates on to the mode.
 */
using UnityEngine;

public class Gamelogic : MonoBehaviour
{
	public static Gamelogic Instance;

	// the centre of the 10-wide road, a few cells past its start (z <= 1.5 leaves the game area)
	public static readonly Vector3 ePlayerStartPos = new Vector3( 5, 0.05f, 5 );
	const float eCamHeight = 8;

	public Transform gameWorld;
	public Camera gameCamera;  // the plain camera
	public Camera themeCamera; // the road theme's camera (ULTRA quality)
	public float camOffSetZ = 4;

	private GameMode gameMode;
	private Camera actCamera;

	public static GameMode GM()
	{
		return Instance.gameMode;
	}

	void Awake()
	{
		Instance = this;
		actCamera = gameCamera;
		themeCamera.gameObject.SetActive( false );
	}

	public void startGame()
	{
		eGameModes gm = (eGameModes)User.Instance.getGameMode();
		gameMode = gm == eGameModes.Soccer ? new SoccerGameMode() : new GameMode();
		gameMode.ID = gm;
		setActGameCamera( User.Instance.GraphicsQuality == (int)Constants.eGraphicsQuality.ULTRA ? User.Instance.getRoadTheme() : -2 );
		gameMode.restart( true, -1 );
	}

	public Vector3 CameraPos
	{
		get { return actCamera.transform.position; }
		set { actCamera.transform.position = value; }
	}

	public void resetGameCamera()
	{
		CameraPos = new Vector3( ePlayerStartPos.x, eCamHeight, ePlayerStartPos.z - camOffSetZ );
	}

	// -2: the plain camera, else the camera of that road theme
	public void setActGameCamera( int theme )
	{
		Vector3 pos = CameraPos;
		actCamera = theme == -2 ? gameCamera : themeCamera;
		gameCamera.gameObject.SetActive( actCamera == gameCamera );
		themeCamera.gameObject.SetActive( actCamera == themeCamera );
		CameraPos = pos;
	}

	void Update()
	{
		if( gameMode != null )
		{
			gameMode.update();
		}
	}

	void LateUpdate()
	{
		if( gameMode != null )
		{
			gameMode.LateUpdate();
		}
	}

	void FixedUpdate()
	{
		if( gameMode != null )
		{
			gameMode.fixedUpdate();
		}
	}
}
