/*
 * Checks the game rules by driving an Arena through Run and reading its objects afterwards. xUnit
 * makes a new instance for each test, so the Arena constructor rebuilds and clears the scene every
 * time. Most tests first press R for 0.1 s to start a round, then shoot or counter, let time pass,
 * and check lives, projectiles, animator triggers and texts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class JobTests : Arena
{
    Transform Shots => Game.ProjectileContainer.transform;

    static string Last(PlayerManager player) => player.ThisAnimator.triggers.Last();

    /// <summary>
    /// Fire is held with the stick for one frame, then released with the stick still set, so the
    /// button-up that fires is seen on the release frame.
    /// </summary>
    void Shoot(string player, string stick)
    {
        Run($"0.02 {player}Fire1 {stick}");
        Run($"0.02 {stick}");
    }

    [Fact]
    public void RoundStartsOnlyWhileNoneIsOn()
    {
        // Life and the win panel are set to other values first, so the assertions show that R
        // resets both.
        P1.LifeBar.value = 300;
        Game.WinObject.SetActive(true);
        Run("1.1 R");
        Assert.Equal(0, P1.LifeBar.value);
        Assert.Equal("Sleeping", P2.ThisAnimator.state);
        Assert.Equal("Awake", Last(P2));
        Assert.False(Game.WinObject.activeSelf);
        Run("0.1 R");
        Assert.Equal("1 : 59", Game.TimeText.text);
    }

    [Fact]
    public void ClockCountsDownAndEndsTheRoundAfterGameTime()
    {
        Run("1 R");
        // The clock text is sampled once a second for 119 seconds after the start.
        var shown = Enumerable.Range(1, 119).Select(second => { Run("1"); return Game.TimeText.text; }).ToList();
        Assert.Contains("1 : 00", shown);
        Assert.True(Game.GameOn);
        Run("3");
        Assert.Equal("0 : 00", Game.TimeText.text);
        Assert.Equal("Player 2 Win", Game.WinText.text);
    }

    [Fact]
    public void StickPlacesAndTurnsTheAimMarker()
    {
        Run("0.1 P1LeftJoystickX=0.6 P1LeftJoystickY=-0.8");
        var aim = P1.transform.GetChild(0);
        // 1.5 × 0.6 = 0.9 and 1.5 × 0.8 = 1.2, with the sign of the stick's y turned around.
        // 143.13 is 53.13, the angle of (0.6, 0.8), plus 90.
        Assert.Equal(1.2f, aim.localPosition.y, 3);
        Assert.Equal(0.9f, aim.localPosition.x, 3);
        Assert.Equal(143.13f, aim.rotation.eulerAngles.z, 2);
    }

    [Fact]
    public void ChargedShotLeavesWithPowerAndWaitsForReload()
    {
        Run("0.1 R");
        // The fire button is held for 0.5 s, that is 30 frames, and released on the next line.
        Run("0.5 P1Fire1 P1LeftJoystickY=-1");
        Run("0.02 P1LeftJoystickY=-1");
        var shot = Shots.GetChild(0);
        Assert.Equal(1, shot.GetComponent<ProjectileManager>().CampNumber);
        Assert.Equal(56.25f, shot.GetComponent<ProjectileManager>().LossValue, 1);
        Assert.Equal(15, shot.GetComponent<Rigidbody2D>().velocity.y, 1);
        Assert.Same(P1.ProjectileSkin, shot.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(0, P1.PowerSlider.value);
        Assert.Equal("Shoot", Last(P1));
        // A shot fired right after the first one is refused, and after 0.7 s more a new shot goes
        // out.
        Shoot("P1", "P1LeftJoystickY=-1");
        Assert.Equal(1, Shots.childCount);
        Run("0.7");
        Shoot("P1", "P1LeftJoystickY=-1");
        Assert.Equal(2, Shots.childCount);
    }

    [Fact]
    public void CounterTurnsEnemyShotsBackOncePerReload()
    {
        Run("0.1 R");
        Shoot("P1", "P1LeftJoystickX=1");
        Run("0.75");
        Run("0.02 P2Counter");
        var shot = Shots.GetChild(0).GetComponent<ProjectileManager>();
        Assert.Equal(2, shot.CampNumber);
        Assert.Equal(62.76f, shot.LossValue, 2);
        Assert.True(shot.GetComponent<Rigidbody2D>().velocity.x < 0);
        Assert.Equal("Counter", Last(P2));
        // Holding counter for 0.3 s more plays no second sound; a second counter only comes after
        // a longer wait.
        Run("0.3 P2Counter");
        Assert.Equal(1, P2.Counter.played);
        Assert.Equal(0.42f, P2.transform.GetChild(1).GetChild(0).localScale.x, 2);
        Run("1 P2Counter");
        Assert.Equal(2, P2.Counter.played);
    }

    [Fact]
    public void EnemyShotHitsAndOwnShotPasses()
    {
        Run("0.1 R");
        Shoot("P1", "P1LeftJoystickX=1");
        Run("1.2");
        // P1's own shot passes through P1, and P2 takes the damage.
        Assert.Equal(0, P1.LifeBar.value);
        Assert.Equal(50.21f, P2.LifeBar.value, 2);
        Assert.Equal(0, Shots.childCount);
        Assert.Equal("Hit", Last(P2));
        Assert.Equal(1, P2.HitSound.played);
    }

    [Fact]
    public void ShotsOfTwoCampsDestroyEachOtherAndOfOneCampDoNot()
    {
        Run("0.1 R");
        Shoot("P1", "P1LeftJoystickY=-1");
        Run("0.8");
        Shoot("P1", "P1LeftJoystickY=-1");
        // Putting the second shot on the first puts two shots of one camp in contact; both shots
        // survive.
        Shots.GetChild(1).position = Shots.GetChild(0).position;
        Run("0.8");
        // Opposite shots meet between the players and both life bars stay at 0, so neither player
        // is hit.
        Run("0.02 P1Fire1 P2Fire1 P1LeftJoystickX=1 P2LeftJoystickX=-1");
        Run("1 P1LeftJoystickX=1 P2LeftJoystickX=-1");
        Assert.Equal(2, Shots.childCount);
        Assert.Equal(0, P2.LifeBar.value + P1.LifeBar.value);
    }

    [Fact]
    public void GameOverShowsTheResultASecondLater()
    {
        Run("0.1 R");
        Shoot("P2", "P2LeftJoystickY=-1");
        // P2's life is put near the limit, so one hit ends the round.
        P2.LifeBar.value = 990;
        Shoot("P1", "P1LeftJoystickX=1");
        Run("0.95");
        Assert.Equal("Game Over", Game.WinText.text);
        Assert.True(Game.WinObject.activeSelf);
        Assert.Equal(1, Shots.childCount);
        Run("1");
        Assert.Equal("Player 1 Win", Game.WinText.text);
        Assert.Equal(0, Shots.childCount);
        Assert.Equal("Victory", Last(P1));
        Assert.Equal("Dead", Last(P2));
        Run("0.1 Start");
        // Both lives at 1000 end the round with no winner, and the result is "DRAW".
        P1.LifeBar.value = P2.LifeBar.value = 1000;
        Run("1.1");
        Assert.Equal("DRAW", Game.WinText.text);
        Assert.Equal("Dead", Last(P1));
    }
}
