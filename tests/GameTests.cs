/*
 * xUnit tests that play the example's scene through Scene.Build and Scene.Shoot. They check the
 * level counts, arrows, sounds, texts and level changes that GameManager keeps. Each test begins
 * with Start, which sets the locale, builds a fresh scene and runs one frame. Level 0 is then set
 * up and its first arrow already taken, so counts begin at 50 coins, 0 balloons, 1 apple and 3
 * arrows. Each shot's follow-up arrow takes one more. Console output goes to a log per test so
 * that logged sounds can be checked.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in keeps static state: the tests run one at a time, each from a fresh scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The game's jobs and the rules they rest on, played in the example's scene.</summary>
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own log and its own Console
    /// redirect from the constructor.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    public GameTests() => Console.SetOut(log);

    static GameManager Start(string locale = "en_US.UTF-8")
    {
        // LANG is set before the scene is built, since the stub's Application.systemLanguage reads
        // the language from it.
        Environment.SetEnvironmentVariable("LANG", locale);
        GameManager manager = Scene.Build();
        PlayerLoop.Run(1);
        return manager;
    }

    /// <summary>
    /// Order: coins, balloons, apples, arrows left.
    /// </summary>
    static (int, int, int, int) Counts(GameManager m) =>
        (m.reqActualMonedas, m.reqActualGlobos, m.reqActualManzanas, m.actualArrowQuantity);

    [Fact]
    public void Flight_NoseFollowsVelocityAndWindPushesUntilAContact()
    {
        Start();
        Scene.Shoot("wall");
        Arrow arrow = Object.FindObjectsOfType<Arrow>().Single();
        Rigidbody rigidbody = arrow.GetComponent<Rigidbody>();
        rigidbody.velocity = new Vector3(1, 1, 0);
        PlayerLoop.Run(1);
        // One frame takes x from 1 to 0.99; the expected nose, 45.29 degrees, is the angle of a
        // velocity (0.99, 1).
        Assert.Equal(0.99f, rigidbody.velocity.x, 4);
        Assert.Equal(45.29f, arrow.transform.eulerAngles.z, 2);

        Scene.Contact("target:3")(arrow.gameObject);
        PlayerLoop.Run(10);
        // Ten frames after the contact x is still 0.99, so the test expects no more wind push once
        // the arrow has hit.
        Assert.Equal(0.99f, rigidbody.velocity.x, 4);
    }

    [Fact]
    public void Target_BullseyeScores50AndGivesADiamond()
    {
        GameManager manager = Start();
        // PlayerPrefs outlive the scene, so diamonds are compared with the count this test starts
        // from.
        int diamonds = manager.totalDiamonds;
        Scene.Shoot("target:0");
        // The bullseye pays all 50 coins of level 0; arrows are 3 less the next one, 2.
        Assert.Equal((0, 0, 1, 2), Counts(manager));
        Assert.Equal(diamonds + 1, manager.totalDiamonds);
        Assert.Equal(manager.totalDiamonds.ToString(), manager.diamondsTextMesh.text);
        Assert.Equal(manager.totalDiamonds, PlayerPrefs.GetInt("TotalDiamondQ"));
        Assert.Contains(Object.FindObjectsOfType<TextMesh>(), t => t.text == "+50");
    }

    [Fact]
    public void Apple_PaysOneApple()
    {
        GameManager manager = Start();
        Scene.Shoot("apple");
        Assert.Equal((50, 0, 0, 2), Counts(manager));
    }

    [Fact]
    public void Body_ScoresNothingAndCriesForThePartHit()
    {
        GameManager manager = Start();
        Scene.Shoot("upper");
        Scene.Shoot("lower");
        Assert.Equal((50, 0, 1, 1), Counts(manager));
        Assert.Contains("Sound: upperBodyCry", log.ToString());
        Assert.Contains("Sound: lowerBodyCry", log.ToString());
    }

    [Fact]
    public void Balloon_PopsAndIsPaidAtTheWall()
    {
        GameManager manager = Start();
        // Level 0 asks for no balloons, so the balloon starts hidden. Level 1 asks for one and
        // gives 8 arrows, and the next arrow leaves 7.
        Assert.False(manager.balloon.activeSelf);
        manager.SetupLevel(1, true);
        Scene.Shoot("balloon");
        Assert.Equal((100, 0, 1, 7), Counts(manager));
        Assert.False(manager.balloon.activeSelf);
    }

    [Fact]
    public void Miss_ReloadsTheLevelKeepingItsCounts()
    {
        GameManager manager = Start();
        Scene.Shoot("target:0");
        Scene.Shoot("wall");
        // The miss keeps the 0 coins the bullseye left, while arrows still fall from 3 to 1.
        Assert.Equal((0, 0, 1, 1), Counts(manager));
        Assert.Equal(GameManager.GameStates.play, manager.gameState);
    }

    [Fact]
    public void GameOver_ShowsTheGuiAndNoArrowComes()
    {
        GameManager manager = Start();
        Scene.Shoot("upper");
        Scene.Shoot("upper");
        // With 50 coins and 1 apple still asked and 1 arrow left, the third shot ends the game and
        // no arrow follows; a direct CreateArrow then makes none and takes nothing.
        Scene.Shoot("upper");
        Assert.Equal(GameManager.GameStates.over, manager.gameState);
        Assert.True(manager.gui_GameOver.activeSelf);
        Assert.Equal("Game Over", manager.gui_GameOverTitle.text);
        Assert.Equal("Buy more arrows!", manager.gui_GameOverMessage.text);

        manager.CreateArrow();
        Assert.Empty(Object.FindObjectsOfType<Arrow>());
        Assert.Equal(1, manager.actualArrowQuantity);
    }

    [Theory]
    [InlineData("es_ES.UTF-8", "Perdiste", "Compra mas flechas!")]
    [InlineData("fr_FR.UTF-8", "Game Over", "Buy more arrows!")]
    public void Language_SpanishOrElseEnglish(string locale, string title, string message)
    {
        GameManager manager = Start(locale);
        manager.UpdateGuiGameOver_status();
        Assert.Equal(title, manager.gui_GameOverTitle.text);
        Assert.Equal(message, manager.gui_GameOverMessage.text);
    }

    [Theory]
    [InlineData(1.5f, 0)]
    [InlineData(1.4f, 10)]
    [InlineData(-1.42f, 10)]
    [InlineData(1.1f, 20)]
    [InlineData(0.8f, 30)]
    [InlineData(0.4f, 40)]
    [InlineData(0.28f, 50)]
    [InlineData(-0.53f, 40)]
    public void TargetBands_PickTheScoreAndAMissStillGivesTheNextArrow(float y, int score)
    {
        GameManager manager = Start();
        // Scores go by distance from the target's centre: 1.4 and -1.42 both score 10, and 0.28
        // scores 50. At 1.5 the shot scores nothing, yet the next arrow still comes, leaving 2.
        Scene.Shoot(FormattableString.Invariant($"target:{y}"));
        Assert.Equal((50 - score, 0, 1, 2), Counts(manager));
    }

    [Theory]
    [InlineData(50, 0, "upper", false)]
    [InlineData(51, 0, "upper", true)]
    [InlineData(100, 0, "target:0", false)]
    [InlineData(50, 1, "apple", false)]
    [InlineData(50, 0, "wall", false)]
    public void GameOverRule_CountsCoinsInGroupsOf50_TheHitToBePaidAndTheNextArrow(int coins, int apples, string shot, bool over)
    {
        // With one arrow left, 50 coins are one group and play goes on, while 51 are two and end
        // it. A bullseye paying 50 of 100, or an apple paying the 1 asked, is counted before the
        // check.
        GameManager manager = Start();
        manager.reqActualMonedas = coins;
        manager.reqActualManzanas = apples;
        manager.actualArrowQuantity = 1;
        Scene.Shoot(shot);
        Assert.Equal(over, manager.gameState == GameManager.GameStates.over);
    }

    [Fact]
    public void ArrowInTheBody_IsNotAlsoAnApple()
    {
        GameManager manager = Start();
        // The arrow stops in the upper body first, so the apple contact that follows pays nothing.
        Scene.Shoot("upper+apple");
        Assert.Equal(1, manager.reqActualManzanas);
    }

    [Fact]
    public void SetPoints_NeverBelowZero_AndAWonLevelSetsUpTheNext()
    {
        GameManager manager = Start();
        // 100 coins against 50 asked stops at 0, not -50.
        manager.SetPoints(100, 0, 0);
        Assert.Equal((0, 0, 1, 3), Counts(manager));
        Scene.Shoot("apple");
        // The apple wins level 0. Level 1's table entry gives 100 coins, 1 balloon, 1 apple, 8
        // arrows (7 after the next arrow) and wind (-1,0,0).
        Assert.Equal(1, manager.actualLevel);
        Assert.Equal((100, 1, 1, 7), Counts(manager));
        Assert.Equal(new Vector3(-1, 0, 0), manager.actualWindForce);

        manager.SetupLevel(2, true);
        // Winning the last level sets it up again from the table; no arrow is taken, since no shot
        // was made.
        manager.SetPoints(150, 1, 2);
        Assert.Equal(2, manager.actualLevel);
        Assert.Equal((150, 1, 2, 10), Counts(manager));
    }

    [Fact]
    public void LevelIcon_MovesOntoTheNextLevelWhenOneIsWon()
    {
        GameManager manager = Start();
        Assert.Same(manager.levelsGameObjs[0].transform, manager.levelIcon.transform.parent);
        Scene.Shoot("target:0");
        Scene.Shoot("apple");
        // 75 frames give the icon's move on the map time to run before its new parent and position
        // are checked.
        PlayerLoop.Run(75);
        Transform icon = manager.levelIcon.transform;
        Assert.Same(manager.levelsGameObjs[1].transform, icon.parent);
        Assert.Equal(0, icon.localPosition.x, 3);
        Assert.InRange(icon.localPosition.y, 0.8f, 1.7f);
    }
}
