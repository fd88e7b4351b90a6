/*
 * What one try of the snake gambling machine gave: the snake, and whether the player did not own it.
 */
public class SnakeGamblingReward
{
    public Constants.eSnakes sType;
    public bool wasNewSnake;
}
