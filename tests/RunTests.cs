// A run: play, steer, boost, pause, results, the road the generator lays, and the
// collisions: met through the frames, and each rule played through SnakeElem.OnTriggerEnter.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Whole runs are driven through the HUD and real frames; for single collision rules Hit calls a
/// part's OnTriggerEnter directly with an object built by Put, so no physics contact is needed.
/// </summary>
public class RunTests
{
    static GameMode GM => Gamelogic.GM();
    static Vector3 Head => GM.snake[0].transform.position;
    /// <summary>
    /// The HUD label groups thousands with dots, so the dots are dropped before parsing: 1.234
    /// reads as 1234.
    /// </summary>
    static int Score => int.Parse(GUI2D.Hud.scoreLbl.text.Replace(".", ""));
    static int Fruits => Host.Objects.Count(g => g.GetComponent<Fruit>() != null);
    // What the generator has laid, by prefab (the segments it dropped go at the frame's end).
    static int Laid(string prefab) => Host.Objects.Count(g => g.name == prefab + "(Clone)");

    static void Play() { Player.Tap<MainMenuGUI>(m => m.onPlay(), 2.5f); }
    /// <summary>
    /// Button index: as swipes 0 is left, 1 right, 2 up and 3 down; with the d-pad 0 and 1 turn
    /// left and right.
    /// </summary>
    static void Steer(int b, float wait = 1) { Player.Tap<Hud>(h => h.onSteer(b), wait); }
    static void Crash() { Steer(0, 6); } // off the road's left side

    // Something on the road, under the game world as the road generator places it.
    static T Put<T>(int layer = 0) where T : Component
    {
        // The layer picks the rule OnTriggerEnter applies, such as Enemy, Obstacle or Switch; the
        // sphere collider is what Hit hands over.
        GameObject go = new GameObject("obj") { layer = layer };
        go.transform.parent = Gamelogic.Instance.gameWorld;
        go.AddComponent<SphereCollider>();
        return go.AddComponent<T>();
    }

    static Fruit Item(eRoadObjectType t, ePowerup p = ePowerup.Invalid)
    {
        Fruit f = Put<Fruit>();
        f.objectType = t;
        f.powerup = p;
        return f;
    }

    /// <summary>
    /// part picks which snake element meets the object; 0 is the head.
    /// </summary>
    static void Hit(Component c, int part = 0) { GM.snake[part].OnTriggerEnter(c.GetComponent<Collider>()); }

    // Steers, lets the turn happen, then the move over two steps (x, z in cells).
    static string Move(int b)
    {
        Steer(b);
        Vector3 p = Head;
        // Measured over the second after the turn's own wait: two steps of one cell each, so a
        // left turn reads -2,0.
        Host.Run(1);
        return Mathf.RoundToInt(Head.x - p.x) + "," + Mathf.RoundToInt(Head.z - p.z);
    }

    [Fact]
    public void PlayMovesScoresAndEndsInResultsWithHiScoreAndCongratulationOnce()
    {
        Player.Start();
        Play();
        Assert.Null(Player.Find<FadeGUI>());
        Assert.True(GM.isIngame());
        Assert.Equal(5, GM.snake.Count(s => s.actVisual.activeSelf));
        Vector3 p = Head;
        int score = Score;
        Host.Run(1);
        // Two half-second steps of one unit each, at 5 points a step.
        Assert.Equal(p.z + 2, Head.z, 2);
        Assert.Equal(score + 10, Score);

        Crash();
        Assert.True(GM.isEndgame());
        Assert.Null(GUI2D.Hud);
        Results r = Player.Find<Results>();
        string[] stats = r.statsLbls.Select(t => t.text).ToArray();
        int dist = int.Parse(stats[0]);
        // stats[0] is the distance, stats[1] the length of 5, and stats[3] the score, 5 points per
        // unit of distance.
        Assert.Equal(new[] { "5", "0", (5 * dist).ToString() }, stats.Skip(1).Take(3));
        Assert.True(r.hiScoreBadge.gameObject.activeSelf);
        // The first run pays a 100 coin gift and shows the congratulation tutorial, which OK
        // completes.
        Assert.Equal(100, User.Instance.Coin);
        Player.Tap<TutorialPopup>(t => t.onOk());
        Assert.True(User.Instance.isTutorialCompleted((int)Constants.eTutorialTypes.CONGRATULATION));
        Assert.Empty(Host.Errors);

        Player.Start(false);
        Assert.Equal(5 * dist, User.Instance.getHiScore((int)eGameModes.Normal));
        Play();
        Crash();
        // The same crash gives the same score, which does not beat the stored one, so no badge;
        // the gift and the congratulation come only once.
        Assert.False(Player.Find<Results>().hiScoreBadge.gameObject.activeSelf);
        Assert.Null(Player.Find<TutorialPopup>());
        Assert.Equal(100, User.Instance.Coin);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void UnsteeredRunEatsOnTheRoadAndEndsOnAnObstacle()
    {
        Player.Start();
        Play();
        // Up to 150 s of play in half-second slices, stopping as soon as the run ends.
        for (int i = 0; i < 300 && GM.isIngame(); i++) Host.Run(0.5f);
        Assert.True(GM.isEndgame());
        Assert.Equal(5, Mathf.RoundToInt(Head.x)); // still on its lane: not off the road
        Assert.True(Head.z > 30);                  // past the blank start area
        Host.Run(1);
        // A length over 5 shows that fruit on the road was eaten.
        Assert.True(int.Parse(Player.Find<Results>().statsLbls[1].text) > 5);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void UTurnBesideItsBodyGoesOnTurningIntoItEnds()
    {
        Player.Start();
        Play();
        Steer(0, 0.5f);
        Steer(3, 0.5f); // down, a cell beside its body
        Assert.True(GM.isIngame());
        // Heading down with its own first column to its right, a right swipe puts the head into
        // its body and the run ends.
        Steer(1, 0.5f); // into it
        Assert.True(GM.isEndgame());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void GeneratorLaysOneButterflyAfterTutorialOnePowerupsUnlessGhostSoccerOnlyInSoccer()
    {
        Player.Start();
        Play();
        int powerups = Laid("Powerup"); // on the two segments laid at the start
        // An active ghost keeps the generator from laying powerups, so the count stays at what the
        // two start segments got.
        GM.activatePowerup(ePowerup.Invulnerablity);
        RoadGenerator.Instance.updateRoads(300);
        // Before tutorial 1 there is no butterfly and the normal mode has no soccer pieces, while
        // rocks are laid.
        Assert.Equal((0, powerups, 0, 0), (Laid("ButterFly"), Laid("Powerup"), Laid("SoccerBall"), Laid("SoccerGoal")));
        Assert.True(Laid("Rock") > 0);

        User.Instance.completeTutorial(1);
        Player.Key(KeyCode.Escape, 0.1f);
        Player.Tap<Hud>(h => h.onExit(), 3);
        Play();
        RoadGenerator.Instance.updateRoads(300);
        // A new run after tutorial 1 gets exactly one butterfly over 300 units, and powerups
        // again.
        Assert.Equal(1, Laid("ButterFly"));
        Assert.True(Laid("Powerup") > 0);

        Player.Key(KeyCode.Escape, 0.1f);
        Player.Tap<Hud>(h => h.onExit(), 3);
        // Each press moves to the next game mode; (int)Soccer presses from the starting mode reach
        // soccer, whose road has balls and goals and no walls or gates.
        for (int i = 0; i < (int)eGameModes.Soccer; i++) Player.Tap<MainMenuGUI>(m => m.onGameMode(), 0);
        Play();
        RoadGenerator.Instance.updateRoads(300);
        Assert.True(Laid("SoccerBall") > 0 && Laid("SoccerGoal") > 0);
        Assert.Equal((0, 0), (Laid("Wall"), Laid("Gate")));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SwipeSteersAbsoluteDpadRelativeAndSameWayBoosts()
    {
        Player.Start();
        Play();
        Assert.Equal("-2,0", Move(0)); // swipe left
        Assert.Equal("0,2", Move(2));  // swipe up
        Assert.Equal("0,2", Move(3));  // down would reverse: ignored
        int score = Score;
        while (Score == score) Host.Step(1f / 30);
        Steer(2, 0.15f); // up again: a boosted step, normally 0.5 s
        // 10 more points arrive within the 0.15 s.
        Assert.Equal(score + 10, Score);

        Player.Key(KeyCode.Escape, 0.1f);
        Player.Tap<Hud>(h => h.onExit(), 3);
        Player.Tap<MainMenuGUI>(m => m.onSettings());
        // Switches the control to the d-pad; onBack stores it for the next run.
        Player.Tap<SettingsGUI>(s => s.onControlNext(), 0);
        Player.Tap<SettingsGUI>(s => s.onBack());
        Play();
        Assert.Equal("-2,0", Move(0)); // d-pad left: a left turn
        Assert.Equal("0,2", Move(1));  // right: a right turn
        Assert.Equal("2,0", Move(1));  // and another one
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EscapePausesResumeCountsDownExitGoesToMainMenu()
    {
        Player.Start();
        Play();
        Player.Key(KeyCode.Escape);
        Assert.True(GM.isPaused());
        Assert.True(GUI2D.Hud.pausePanel.activeSelf);
        float z = Head.z;
        // Two seconds paused: the head must not move, checked again after resume.
        Host.Run(2);
        Player.Tap<Hud>(h => h.onResume(), 1.5f);
        Assert.False(GUI2D.Hud.pausePanel.activeSelf);
        // 1.5 s after resume the countdown still shows 2 and the snake waits; 2 s more and it is
        // in play and moving.
        Assert.Equal("2", GUI2D.Hud.countdownLbl.text);
        Assert.Equal(z, Head.z);
        Host.Run(2);
        Assert.True(GM.isIngame());
        Assert.True(Head.z > z);

        Player.Key(KeyCode.Escape, 0.1f);
        Player.Tap<Hud>(h => h.onExit(), 3);
        Assert.NotNull(Player.Find<MainMenuGUI>());
        Assert.Null(GUI2D.Hud);
        Assert.Null(Player.Find<FadeGUI>());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ResultsRestartExitSnakeSelectionAndGambling()
    {
        Player.Start();
        Play();
        Crash();
        // Closes the first run's congratulation popup so Results can be tapped.
        Player.Tap<TutorialPopup>(t => t.onOk(), 0);
        Player.Tap<Results>(r => r.onRestart(), 2.5f);
        Assert.Null(Player.Find<Results>());
        Assert.True(GM.isIngame());
        Assert.Equal(5, GM.snake.Count);
        Crash();
        Player.Tap<Results>(r => r.onExit(), 3);
        Assert.NotNull(Player.Find<MainMenuGUI>());
        Play();
        Crash();
        Player.Tap<Results>(r => r.onExitToSnakeSelection(), 3);
        Assert.NotNull(Player.Find<SnakeSelectionGUI>());
        Assert.Null(Player.Find<MainMenuGUI>());
        Player.Tap<SnakeSelectionGUI>(s => s.onBack());
        Play();
        Crash();
        // Each results exit leads to its own screen: the main menu, snake selection without the
        // menu, or gambling.
        Player.Tap<Results>(r => r.onGambling(), 3);
        Assert.NotNull(Player.Find<SnakeGamblingGUI>());
        Assert.Null(Player.Find<Results>());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FruitCoinSwitchEnemySlowMotionAndOwnBody()
    {
        Player.Start();
        Play();
        int score = Score;
        for (int i = 0; i < 5; i++) Hit(Item(eRoadObjectType.Fruit_Apple));
        Assert.Equal(10, GM.snake.Count);
        // Each apple adds a part and 10 points: 5 parts become 10, plus 100 from the good meter at
        // length 10.
        Assert.Equal(score + 5 * 10 + 100, Score); // the good-meter bonus at length 10
        Assert.EndsWith("+100", GUI2D.Hud.goodMeterLbl.text);

        Hit(Item(eRoadObjectType.Coin));
        Host.Run(0.6f);
        Assert.Equal(1, User.Instance.Coin);

        Switcher sw = Put<Switcher>((int)Constants.eLayers.Switch);
        score = Score;
        Hit(sw);
        // A switch counts once, 25 points, however often it is met.
        Hit(sw); // pushed down: once
        Assert.Equal(score + 25, Score);

        Host.Run(1);
        int fruits = Fruits;
        Hit(Put<RoadObject>((int)Constants.eLayers.Enemy));    // the head is not cut
        // An enemy at the head cuts nothing; at part 6 it cuts all after it, so 10 parts become 7
        // and the 3 cut ones turn into fruit by the frame's end.
        Hit(Put<RoadObject>((int)Constants.eLayers.Enemy), 6); // behind the 7th part
        Host.Step(1f / 30);
        Assert.Equal(7, GM.snake.Count);
        Assert.Equal(fruits + 3, Fruits);

        Hit(Item(eRoadObjectType.Unknown, ePowerup.SlowMotion));
        // Slow motion halves the time scale; it is still active after 9.5 s and back to 1 a second
        // later.
        Assert.Equal(0.5f, Time.timeScale);
        Host.Run(9.5f); // 5 s of game time
        Assert.True(GM.isPowerupActive(ePowerup.SlowMotion));
        Host.Run(1);
        Assert.Equal(1, Time.timeScale);
        Assert.True(GM.isIngame());

        Hit(GM.snake[3]);
        Assert.True(GM.isEndgame());
        Host.Run(1);
        // stats[1] keeps 10, the length reached before the cut, not the 7 left.
        Assert.Equal(new[] { "10", "2" }, Player.Find<Results>().statsLbls.Skip(1).Take(2).Select(t => t.text));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ButterflyExtraLifeGhostWallsObstacleAndButterflyReward()
    {
        Player.Start();
        Play();
        Hit(Item(eRoadObjectType.ButterFly));
        Assert.True(GM.isPowerupActive(ePowerup.ExtraLife));
        Hit(Put<RoadObject>((int)Constants.eLayers.Obstacle)); // the extra life saves and starts a ghost
        Assert.False(GM.isPowerupActive(ePowerup.ExtraLife));
        Assert.True(GM.isPowerupActive(ePowerup.Invulnerablity));
        Hit(Put<RoadObject>((int)Constants.eLayers.Obstacle)); // the ghost goes through
        Assert.True(GM.isIngame());
        Host.Run(8.5f);
        Assert.False(GM.isPowerupActive(ePowerup.Invulnerablity));

        RoadObject wall = Put<RoadObject>((int)Constants.eLayers.Obstacle);
        // A breakable wall met while boosting breaks instead of ending the run: destroyed by the
        // frame's end and worth 25 points.
        wall.isBreakAble = true;
        // Steering the way it already goes boosts.
        Steer(2, 1f / 30); // boost
        int score = Score;
        Hit(wall);
        Host.Step(1f / 30);
        Assert.True(wall == null);
        Assert.Equal(score + 25, Score);
        Assert.True(GM.isIngame());
        Host.Run(0.3f); // the boost is over

        Crash();
        Assert.Null(Player.Find<Results>());
        // With a butterfly taken in this run, the crash first shows the butterfly reward popup;
        // collecting it opens Results.
        Player.Tap<ButterflyRewardPopup>(b => b.onGet());
        Assert.Null(Player.Find<ButterflyRewardPopup>());
        Assert.NotNull(Player.Find<Results>());
        Assert.Equal(GameBalance.BUTTERFLY_REWARDS[0] + 100, User.Instance.Coin); // and the first run's gift
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ExtraLifeAtTheRoadsSideTurnsBackOntoTheRoad()
    {
        Player.Start();
        Play();
        Hit(Item(eRoadObjectType.ButterFly));
        Steer(0, 4); // left, off the side after 2.5 s: up, then right
        Assert.False(GM.isPowerupActive(ePowerup.ExtraLife));
        Assert.True(GM.isIngame());
        // The extra life turns the head back onto the road: from lane 5 it is now at x 1 to 3.
        Assert.InRange(Head.x, 1, 3);
        Steer(2, 8); // up, past the ghost's end
        Assert.True(GM.isIngame());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SoccerBallCarriedIntoGoalScoresAGoal()
    {
        Player.Start();
        for (int i = 0; i < (int)eGameModes.Soccer; i++) Player.Tap<MainMenuGUI>(m => m.onGameMode(), 0);
        Play();
        RoadObject goal = Put<RoadObject>((int)Constants.eLayers.Obstacle);
        goal.objectType = eRoadObjectType.SoccerGoal;
        goal.GetComponent<Collider>().isTrigger = true;
        int score = Score;
        Hit(goal); // no ball: nothing
        Assert.Equal(score, Score);
        Assert.True(GM.isIngame());

        SoccerBall ball = Put<SoccerBall>();
        ball.objectType = eRoadObjectType.SoccerBall;
        Hit(ball);
        Assert.True(GM.isBallTaken());
        Assert.True(GUI2D.Hud.kickBtn.gameObject.activeSelf);
        Assert.True(GM.isPaused()); // for the soccer tutorial
        // The tutorial popup is tapped after 1.1 s, and 3.5 s after OK the run is back in play.
        Host.Run(1.1f);
        Player.Tap<TutorialPopup>(t => t.onOk(), 3.5f);
        Assert.True(GM.isIngame());

        score = Score;
        Hit(goal);
        Host.Step(1f / 30);
        // Carrying the ball into the goal scores 200 and gives up the ball, which hides the kick
        // button.
        Assert.Equal(score + 200, Score);
        Assert.False(GM.isBallTaken());
        Assert.False(GUI2D.Hud.kickBtn.gameObject.activeSelf);
        Crash();
        Text[] stats = Player.Find<Results>().statsLbls;
        // In soccer stats[2] counts the goal and stats[4] carries the goals label.
        Assert.Equal("1", stats[2].text);
        Assert.Equal(Localization.Instance.getText(Constants.eLocStrings.RESULTS_GOALS), stats[4].text);
        Assert.Empty(Host.Errors);
    }
}
