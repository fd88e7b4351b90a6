/*
 * A powerup's state in a run: active, its remaining life time, or permanent until used.
 */
public class PowerupData
{
	public ePowerup type;
	public float lifeTime;
	public bool IsActive;
	public bool permanent;

	public PowerupData( ePowerup t, float lt )
	{
		type = t;
		lifeTime = lt;
	}

	public void reset( float lt )
	{
		lifeTime = lt;
		IsActive = false;
		permanent = false;
	}

	public bool isOver()
	{
		return lifeTime <= 0;
	}
}
