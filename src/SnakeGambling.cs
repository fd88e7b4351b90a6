/*
 * The snake gambling machine's draw. The try numbered NextFixedRewardRound always gives a snake the
 * player does not own (the first try is one), and each new snake sets it FIXED_REWARD_ROUNDS tries
 * later, so a new snake comes at the latest every FIXED_REWARD_ROUNDS tries. Other tries draw any
 * snake, weighted by its category. With every snake owned, any snake comes and none is new.
 * updateOldSnakes, called when the player leaves the machine or the snake selection, keeps the
 * snakes that came since its last call; isNewSnake tells them (the snake selection marks them NEW).
 */
using System.Collections.Generic;
using UnityEngine;

public static class SnakeGambling
{
    private const int FIXED_REWARD_ROUNDS = 3;
    // Draw weight of one snake of each eSnakeCategory.
    private static readonly int[] CATEGORY_WEIGHTS = { 60, 25, 10, 5 };

    // Snakes owned at the last updateOldSnakes (or before the first try); null until then.
    private static List<int> oldSnakes = null;
    private static List<int> newSnakes = new List<int>();

    public static SnakeGamblingReward gamblingSnake()
    {
        User u = User.Instance;
        if (oldSnakes == null)
        {
            oldSnakes = new List<int>(u.Snakes);
        }

        List<SnakeInfo> all = new List<SnakeInfo>(GameBalance.getSnakes());
        List<SnakeInfo> notOwned = all.FindAll(s => !u.hasSnake((int)s.sType));

        bool fixedReward = u.GamblingRound >= u.NextFixedRewardRound && notOwned.Count > 0;
        SnakeInfo si = drawSnake(fixedReward ? notOwned : all);

        SnakeGamblingReward reward = new SnakeGamblingReward();
        reward.sType = si.sType;
        reward.wasNewSnake = !u.hasSnake((int)si.sType);

        if (reward.wasNewSnake)
        {
            u.LastUniqueSnakeRewarded = u.GamblingRound;
            u.NextFixedRewardRound = u.GamblingRound + FIXED_REWARD_ROUNDS;
            u.FailedRounds = 0;
        }
        else
        {
            u.FailedRounds++;
        }
        u.GamblingRound++;

        return reward;
    }

    private static SnakeInfo drawSnake(List<SnakeInfo> pool)
    {
        int total = 0;
        foreach (SnakeInfo s in pool)
        {
            total += CATEGORY_WEIGHTS[(int)s.sCategory];
        }

        int r = Random.Range(0, total);
        foreach (SnakeInfo s in pool)
        {
            r -= CATEGORY_WEIGHTS[(int)s.sCategory];
            if (r < 0)
            {
                return s;
            }
        }
        return pool[pool.Count - 1];
    }

    public static void updateOldSnakes()
    {
        List<int> owned = User.Instance.Snakes;
        newSnakes = oldSnakes == null ? new List<int>() : owned.FindAll(s => !oldSnakes.Contains(s));
        oldSnakes = new List<int>(owned);
    }

    public static bool isNewSnake(int snake)
    {
        return newSnakes.Contains(snake);
    }
}
