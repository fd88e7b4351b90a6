/*
 * A run's results for the Results screen: distance, length, pickups (goals in soccer), score.
 */
public struct ResultsData
{
	public int[] scoreVals;
	public bool wasHiScore;
}
