/*
 * Plays the game through text commands and checks four outputs: the screen text returned by Play
 * or More, the live objects found by name, the saved prefs, and the sound and ad lines written to
 * the log. Play starts again from the Main scene, while More carries on the same session, so each
 * assertion sees the state left by every command before it. The assertions treat a wait command as
 * that many seconds of play, so expected positions are speeds multiplied by seconds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test for each thing the game does, played through the example's commands.</summary>
public class GameplayTests : GameTest
{
    [Fact]
    public void MainMenuShowsEachLevelWithItsSavedStarsAndABanner()
    {
        // The star is saved before Play, so the menu reads it back from the save, and level 2,
        // which has nothing saved, shows 0.
        GamePrefs.SetLevelStar(1, 2);
        Assert.Equal("== Main\nlevel 1  stars 2\nlevel 2  stars 0\n", Play());
        Assert.Contains("Ad: banner shown", log.ToString());
    }

    [Fact]
    public void PickingALevelPlaysTheButtonAndLoadsItsMap()
    {
        Play("level 2");
        Assert.Equal("Game", Host.scene);
        // The command "level 2" picks index 1 of levelAssets, so levels are counted from 1 in
        // commands but from 0 in the array.
        Assert.Same(MainController.instance.levelAssets[1], MainController.instance.levelChoose);
        Assert.Equal(20, Live("Coin").Length);
        Assert.Single(Live("CoinBox"));
        Assert.Contains("Sound: ButtonHit", log.ToString());
    }

    [Fact]
    public void LoadingALevelPlacesTheMapAndResetsTheRun()
    {
        // Choosing player 3 before loading is what makes the Animator use playerAnimator3, as
        // checked further down.
        GamePrefs.SetSelectPlayer(3);
        string screen = Play("level 1");
        GameController game = GameController.instance;
        Assert.StartsWith("== Game\ncoins 0  score 0  life 110  [controls]\nplayer x 1.28  camera x 7.70\n", screen);
        Assert.Equal(0.64f, Live("Player")[0].transform.position.y, 3);
        Assert.Equal(5, Live("Coin").Length);
        // The leftmost coin sits five tiles of 0.64 in, at x 3.2.
        Assert.Equal(0.64f * 5, Live("Coin").Min(c => c.transform.position.x), 3);
        Assert.Equal(30, Live("Ground").Length);
        PlayerController player = Live("Player")[0].GetComponent<PlayerController>();
        Assert.Equal(0.32f, player.minX, 3);
        // The right limit 20.48 is 32 tiles of 0.64.
        Assert.Equal(20.48f, player.maxX, 3);
        Assert.Same(game.playerAnimator3, player.GetComponent<Animator>().runtimeAnimatorController);
        Assert.Same(game.backgroundAssets[0], game.background.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal("Hide", game.panelLoading.GetComponent<Animator>().trigger);
    }

    [Fact]
    public void ThePlayerWalksAndJumpsAndTheCameraFollowsWithinTheMap()
    {
        Play("level 1", "right", "wait 3");
        // Walking right for 3 seconds at 3.1 a second from x 1.28 ends near x 10.58, and the
        // camera and background keep the player's x.
        Assert.Equal(1.28f + 3 * 3.1f, X("Player"), 2);
        Assert.Equal(X("Player"), X("Main Camera"), 3);
        Assert.Equal(X("Player"), X("Background"), 3);
        More("wait 10");
        Assert.Equal(20.48f, X("Player"), 3);
        // Ten more seconds would pass the edge, so the player is held at maxX while the camera
        // stops earlier, at 19.84 - 7.7 - 0.05 = 12.09.
        Assert.Equal(0.64f * 31 - 7.7f - 0.05f, X("Main Camera"), 3);
        More("left", "stop", "jump");
        // With no wait between left and stop, the player still moves 0.3 left of the edge, and
        // jump sets an upward speed of 7.
        Assert.Equal(20.48f - 0.3f, X("Player"), 3);
        Assert.Equal(7f, Live("Player")[0].GetComponent<Rigidbody2D>().velocity.y);
    }

    [Fact]
    public void ACoinTouchedCountsAndGoes()
    {
        Assert.StartsWith("== Game\ncoins 1  score 0", Play("level 1", "coin"));
        // The touched coin is removed from the map, leaving 4 of 5.
        Assert.Equal(4, Live("Coin").Length);
    }

    [Fact]
    public void MonstersWalkTurnAtABoxAndAreStompedForScore()
    {
        Play("level 1", "wait 1");
        MonsterController monster = Live("LandMonster")[0].GetComponent<MonsterController>();
        // The monster starts out walking left, so after one second it is short of column 14.
        Assert.True(X("LandMonster") < 0.64f * 14);
        More("wait 2");
        Assert.Equal(BaseCharacterController.Direction.RIGHT, monster.currentDirection);
        float x = X("LandMonster");
        Assert.StartsWith("== Game\ncoins 0  score 10", More("wait 1", "stomp"));
        // The comparison holds only because x was read before the one-second wait; the check below
        // shows that a stomped monster stops moving.
        Assert.True(X("LandMonster") > x);
        Assert.False(monster.GetComponent<Collider2D>().enabled);
        x = X("LandMonster");
        More("wait 3");
        Assert.Equal(x, X("LandMonster"));
        Assert.Contains("Sound: EnemyHit", log.ToString());
    }

    [Fact]
    public void AHitFromTheSideCostsALifeButNotWhileFlashing()
    {
        // A side bump takes life from 110 to 60 and offers the restore-health box; a bump right
        // after it changes nothing, and one made after 2 seconds brings life to 30.
        Assert.StartsWith("== Game\ncoins 0  score 0  life 60  [restore health]", Play("level 1", "bump"));
        Assert.Contains("life 60", More("bump"));
        Assert.Contains("life 30", More("wait 2", "bump"));
    }

    [Fact]
    public void TheLastLifeEndsTheGameAndBanksTheRunsCoins()
    {
        GamePrefs.AddCoin(7);
        Play("level 2", "coin", "coin", "stomp", "bump", "wait 2", "bump", "wait 2", "bump");
        Assert.Equal("Die", Live("Player")[0].GetComponent<Animator>().trigger);
        // The third bump sets the Die trigger at once, but the game-over box only appears after a
        // further 2 seconds.
        Assert.EndsWith("[game over] coins 2  score 10\n", More("wait 2"));
        // The 7 coins banked beforehand plus the 2 collected in this run.
        Assert.Equal(9, GamePrefs.GetCoin());
        Assert.Contains("Sound: GameOver", log.ToString());
        Assert.Contains("Ad: interstitial shown", log.ToString());
    }

    [Fact]
    public void TheMushroomWinsWithBonusCoinsStarsAndTheNextLevel()
    {
        Play("level 1", "coin", "coin", "stomp", "stomp", "wait 2", "stomp", "wait 2", "stomp", "wait 2", "stomp", "mushroom");
        // Right after the mushroom the box is shown with empty counts and 0 stars; they are filled
        // in during the next 6 seconds.
        Assert.EndsWith("[level complete] coins   score   stars 0  [next level]\n", Host.Screen());
        // 2 coins and 1 bonus coin for 50 score, of 5 on the map: 0.6 gives 2 stars.
        Assert.EndsWith("[level complete] coins 2  score 1 (bonus coins)  stars 2  [next level]\n", More("wait 6"));
        Assert.Equal(2, GamePrefs.GetLevelStar(1));
        // The wallet holds the 2 collected coins plus 1 bonus coin, since the save started empty.
        Assert.Equal(3, GamePrefs.GetCoin());
    }

    [Fact]
    public void PauseByButtonOrEscapeHidesTheControlsAndStopsTheMonsters()
    {
        Assert.Contains("[paused]", Play("level 1", "pause"));
        float x = X("LandMonster");
        Assert.DoesNotContain("[controls]", More("wait 1"));
        // While paused, a second of waiting neither moves the monster nor brings the controls
        // back.
        Assert.Equal(x, X("LandMonster"));
        Assert.Contains("[controls]", More("resume"));
        Assert.DoesNotContain("[paused]", Host.Screen());
        Assert.Contains("[paused]", More("esc"));
    }

    [Fact]
    public void RestoringHealthTakesThePrice()
    {
        GamePrefs.AddCoin(60);
        Assert.Contains("[restore health] Do you want to restore your health?  coins 60  price 50", Play("level 1", "bump", "health"));
        // The screen shows coins 0 because it counts this run's coins; the saved wallet falls from
        // 60 to 10.
        Assert.StartsWith("== Game\ncoins 0  score 0  life 110  [controls]\n", More("buy"));
        Assert.Equal(10, GamePrefs.GetCoin());
        Assert.Contains("Sound: CoinPurchase", log.ToString());
    }

    [Fact]
    public void ReplayNextLevelAndBackToMain()
    {
        Play("level 1", "coin", "mushroom", "wait 6", "replay");
        Assert.Equal(5, Live("Coin").Length);
        // Replay loads the same map again, so all 5 coins are back and the counters start from
        // zero.
        Assert.StartsWith("== Game\ncoins 0  score 0  life 110", Host.Screen());
        // The box shows this run's counts, not the last run's.
        Assert.EndsWith("[level complete] coins 0  score 0  stars 1  [next level]\n", More("mushroom", "wait 6"));
        More("next");
        // Next after level 1 chooses levelAssets[1], which is level 2.
        Assert.Same(MainController.instance.levelAssets[1], MainController.instance.levelChoose);
        Assert.Equal(20, Live("Coin").Length);
        // Level 1 shows 1 star, the best of its two runs.
        Assert.Equal("== Main\nlevel 1  stars 1\nlevel 2  stars 0\n", More("main"));
        // Replay while the box still counts ends that tally: no star or ad comes in the new run.
        More("level 1", "coin", "coin", "mushroom", "wait 1.2", "replay");
        // The log is cleared here so that only what the following 6 seconds produce is checked.
        log.GetStringBuilder().Clear();
        More("wait 6");
        Assert.DoesNotContain("Sound: StarHit", log.ToString());
        Assert.DoesNotContain("Ad: interstitial shown", log.ToString());
    }
}
