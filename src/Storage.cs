/*
 * The snake parts of every snake: snakeElems[snake-1][0 head, 1 body, 2 tail], the prefabs
 * Resources/Snakes/<eSnakes>_head, _body and _tail.
 */
using UnityEngine;

public class Storage : MonoBehaviour
{
	public static Storage Instance;

	public GameObject[][] snakeElems;

	void Awake()
	{
		Instance = this;

		SnakeInfo[] snakes = GameBalance.getSnakes();
		snakeElems = new GameObject[snakes.Length][];
		foreach( SnakeInfo si in snakes )
		{
			string path = "Snakes/" + si.sType;
			snakeElems[(int)si.sType - 1] = new GameObject[]
			{
				(GameObject)Resources.Load( path + "_head" ),
				(GameObject)Resources.Load( path + "_body" ),
				(GameObject)Resources.Load( path + "_tail" ),
			};
		}
	}
}
