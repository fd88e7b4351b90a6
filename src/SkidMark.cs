/*
 * A skid mark left on the road where the head turns; it fades out after its life time.
 */
using UnityEngine;

public class SkidMark : MonoBehaviour
{
	public Renderer visual;
	public float lifeTime = 5;
	public float fadeTime = 1;
	public bool startFadeOut = false;

	public bool isOver()
	{
		return lifeTime <= 0;
	}

	public bool isFadeOut()
	{
		return fadeTime <= 0;
	}
}
