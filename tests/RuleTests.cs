/*
 * Checks the rules that play depends on: how stars follow the share of coins taken and which
 * result is saved, that pause is refused once a game has ended, that health costs 50 saved coins,
 * and how monsters turn, come back from water and stop at the end. Each case is played through the
 * same commands as the gameplay tests.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules that play rests on.</summary>
public class RuleTests : GameTest
{
    private static string[] Coins(int count)
    {
        // Takes count coins, touches the mushroom, then waits 6 seconds so that the star tally
        // finishes.
        return Enumerable.Repeat("coin", count).Concat(new[] { "mushroom", "wait 6" }).ToArray();
    }

    [Fact]
    public void StarsFollowTheCoinRateOnlyABetterCountIsSavedAndTheLastMapHasNoNextLevel()
    {
        // Level 2 has 20 coins: 19 is a rate of 0.95, 12 of 0.6 and 11 of 0.55.
        Assert.EndsWith("stars 3\n", Play(new[] { "level 2" }.Concat(Coins(19)).ToArray()));
        // Later runs with fewer coins still show their own stars, but the saved star for level 2
        // stays at 3.
        Assert.EndsWith("stars 2\n", More(new[] { "replay" }.Concat(Coins(12)).ToArray()));
        Assert.EndsWith("stars 1\n", More(new[] { "replay" }.Concat(Coins(11)).ToArray()));
        Assert.Equal(3, GamePrefs.GetLevelStar(2));
        More("next");
        // Next from level 2 leaves levelChoose on levelAssets[1], so the last map has no further
        // level.
        Assert.Same(MainController.instance.levelAssets[1], MainController.instance.levelChoose);
    }

    [Fact]
    public void NoPauseOnceTheGameIsOver()
    {
        Assert.DoesNotContain("[paused]", Play("level 1", "mushroom", "pause", "esc"));
        // The second Play starts again, so this line covers a game ended by losing the last life.
        Assert.DoesNotContain("[paused]", Play("level 1", "bump", "wait 2", "bump", "wait 2", "bump", "pause"));
    }

    [Fact]
    public void TooFewCoinsBuyNoHealth()
    {
        GamePrefs.AddCoin(49);
        Assert.Contains("You do not have enough coins to restore your health.  coins 49  price 50", Play("level 1", "bump", "health"));
        // With 49 coins against a price of 50, buy changes neither life nor the saved wallet.
        Assert.Contains("life 60", More("buy"));
        Assert.Equal(49, GamePrefs.GetCoin());
    }

    [Fact]
    public void MonstersTurnAtHideWallsAndEachOtherComeBackFromWaterAndStopOnceTheGameIsOver()
    {
        Play("level 2", "wait 1.5");
        MonsterController monster = Live("LandMonster")[0].GetComponent<MonsterController>();
        MonsterController zombie = Live("Zombie")[0].GetComponent<MonsterController>();
        Assert.Equal(BaseCharacterController.Direction.RIGHT, monster.currentDirection);
        More("wait 1.5");
        Assert.Equal(BaseCharacterController.Direction.LEFT, monster.currentDirection);
        Assert.Equal(BaseCharacterController.Direction.RIGHT, zombie.currentDirection);

        // Sends the monster a collision with the water directly, so it scores 10 and becomes a
        // trigger for about 2 seconds.
        monster.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(Live("Water")[0], new Vector2(0, -1)));
        Assert.Contains("score 10", Host.Screen());
        Assert.True(monster.GetComponent<Collider2D>().isTrigger);
        More("wait 2");
        Assert.False(monster.GetComponent<Collider2D>().isTrigger);

        More("mushroom");
        float x = X("Zombie");
        More("wait 1");
        // Once the mushroom has ended the game, the zombie no longer moves.
        Assert.Equal(x, X("Zombie"));
    }
}
