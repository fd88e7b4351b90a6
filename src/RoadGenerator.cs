/*
 * Lays road segments (Prefabs/Road) in the game world ahead of the snake and drops those far
 * behind it. The first segments stay blank (the start area); each later one gets a pattern of
 * Resources/RoadPatterns.txt drawn at random (the soccer mode's own patterns in soccer), each of
 * its objects instantiated from its prefab under the segment's RoadPattern at its cell.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadGenerator : MonoBehaviour
{
	public static RoadGenerator Instance;

	public const float eRoadLen = 10;
	const int eRoadsAhead = 4;
	const float eBehindZ = 20;
	const int eBlankRoads = 3;

	private List<Road> roads = new List<Road>();
	private int nextRoadIdx = 0;
	private Road actualRoad = null;

	private Dictionary<char, string> legend = new Dictionary<char, string>(); // a cell's character: its prefab
	private Dictionary<char, char> toggles = new Dictionary<char, char>();    // a switch's character: what it toggles
	private List<List<string>> patterns = new List<List<string>>();
	private List<List<string>> soccerPatterns = new List<List<string>>();

	public Road ActualRoad
	{
		get { return actualRoad; }
	}

	void Awake()
	{
		Instance = this;

		List<string> rows = null;
		foreach( string line in Resources.Load<TextAsset>( "RoadPatterns" ).text.Replace( "\r", "" ).Split( '\n' ) )
		{
			if( line.Length == 0 || line[0] == '#' )
			{
				continue;
			}
			if( line == "pattern" || line == "soccer" )
			{
				rows = new List<string>();
				( line == "soccer" ? soccerPatterns : patterns ).Add( rows );
			}
			else if( line.Length > 1 && line[1] == '=' )
			{
				string[] prefab = line.Substring( 2 ).Split( '>' );
				legend[line[0]] = prefab[0];
				if( prefab.Length > 1 )
				{
					toggles[line[0]] = prefab[1][0];
				}
			}
			else
			{
				rows.Insert( 0, line ); // the farthest row comes first
			}
		}
	}

	public void updateRoads( float z )
	{
		while( roads.Count > 0 && roads[0].transform.position.z + eRoadLen < z - eBehindZ )
		{
			Destroy( roads[0].gameObject );
			roads.RemoveAt( 0 );
		}

		for( int lastIdx = Mathf.FloorToInt( z / eRoadLen ) + eRoadsAhead; nextRoadIdx <= lastIdx; nextRoadIdx++ )
		{
			GameObject road = (GameObject)Instantiate( Resources.Load( "Prefabs/Road" ) );
			road.transform.parent = Gamelogic.Instance.gameWorld;
			road.transform.position = new Vector3( 0, 0, nextRoadIdx * eRoadLen );
			roads.Add( road.GetComponent<Road>() );

			if( nextRoadIdx >= eBlankRoads )
			{
				fillRoad( roads[roads.Count - 1].RoadPattern );
			}
		}

		actualRoad = null;
		foreach( Road r in roads )
		{
			if( r.transform.position.z <= z && z < r.transform.position.z + eRoadLen )
			{
				actualRoad = r;
			}
		}
	}

	private void fillRoad( RoadPattern rp )
	{
		List<List<string>> from = Gamelogic.GM().isSoccerMode() ? soccerPatterns : patterns;
		List<string> rows = from[Random.Range( 0, from.Count )];
		Dictionary<char, List<GameObject>> placed = new Dictionary<char, List<GameObject>>();

		for( int row = 0; row < rows.Count; row++ )
		{
			for( int x = 0; x < rows[row].Length; x++ )
			{
				GameObject go = placeObject( rows[row][x], rp, new Vector3( x, 0, row ) );
				if( go != null )
				{
					if( placed.ContainsKey( rows[row][x] ) == false )
					{
						placed[rows[row][x]] = new List<GameObject>();
					}
					placed[rows[row][x]].Add( go );
				}
			}
		}

		foreach( KeyValuePair<char, char> t in toggles )
		{
			if( placed.ContainsKey( t.Key ) && placed.ContainsKey( t.Value ) )
			{
				foreach( GameObject sw in placed[t.Key] )
				{
					sw.GetComponent<Switcher>().targets = placed[t.Value].ToArray();
				}
			}
		}
	}

	// a butterfly only while the run may have one; a powerup slot gets the mode's next powerup
	private GameObject placeObject( char c, RoadPattern rp, Vector3 cell )
	{
		string path;
		if( legend.TryGetValue( c, out path ) == false )
		{
			return null;
		}

		GameMode gm = Gamelogic.GM();
		GameObject prefab = (GameObject)Resources.Load( path );
		RoadObject ro = prefab.GetComponent<RoadObject>();
		bool powerupSlot = ro is Fruit && ( (Fruit)ro ).powerup != ePowerup.Invalid;
		ePowerup powerup = powerupSlot ? GameMode.getNextPowerup( (int)gm.ID ) : ePowerup.Invalid;

		if( ( ro.objectType == eRoadObjectType.ButterFly && gm.CanGenerateButterFly == false ) || ( powerupSlot && powerup == ePowerup.Invalid ) )
		{
			return null;
		}

		GameObject go = (GameObject)Instantiate( prefab, rp.transform );
		go.transform.localPosition = cell;
		ro = go.GetComponent<RoadObject>();

		if( powerupSlot )
		{
			( (Fruit)ro ).powerup = powerup;
		}
		else if( RoadObject.isFrog( ro.objectType ) )
		{
			ro.objectType = eRoadObjectType.FrogGreen + User.Instance.getRoadTheme();
		}
		else if( ro.objectType == eRoadObjectType.ButterFly )
		{
			gm.butterFlyGenerated();
			gm.ButterFly = ro;
		}
		return go;
	}

	public void reset()
	{
		foreach( Road r in roads )
		{
			Destroy( r.gameObject );
		}
		roads.Clear();
		nextRoadIdx = 0;
		actualRoad = null;
	}
}
