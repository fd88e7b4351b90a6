/*
 * Holds a TextMesh reference for other code to fill in.
 */
using UnityEngine;

public class DistanceTag : MonoBehaviour {

    public TextMesh text;

}
