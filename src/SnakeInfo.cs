/*
 * What the game knows of one snake: its id, shown name, rarity category and the sound it makes.
 */

public enum eSnakeCategory { COMMON, RARE, EPIC, LEGENDARY }

public class SnakeInfo
{
    public Constants.eSnakes sType;
    public string name;
    public eSnakeCategory sCategory;
    public SoundManager.eSoundClip2D sound;

    public SnakeInfo(Constants.eSnakes type, string n, eSnakeCategory cat, SoundManager.eSoundClip2D snd)
    {
        sType = type; name = n; sCategory = cat; sound = snd;
    }
}
