/*
 * Plays the three special levels, bombs, civilian and boss, through Session, checking the timers,
 * sounds, counters and win and fail screens each one adds. Heard samples an audio source every
 * 0.02 s of game time, since a short sound may start and stop between two checks.
 */
using UnityEngine;
using Xunit;

public class SpecialLevelTests
{
    /// <summary>
    /// True if the source was playing at any step; 1.1 s gives about 55 steps.
    /// </summary>
    static bool Heard(Session s, AudioSource source, float seconds)
    {
        bool heard = false;
        for (float t = 0; t < seconds; t += 0.02f)
        {
            s.Do("wait 0.02");
            heard |= source.isPlaying;
        }
        return heard;
    }

    [Fact]
    public void BombsTickAndThreeDefusedBombsCompleteTheLevel()
    {
        using var s = new Session();
        s.Unlock(3);
        s.Play(4);
        s.Do("wait 2");
        // Two seconds after entering, the countdown reads 2:57 and the first bomb ticks within 1.1
        // s.
        Assert.Contains("text Timer Text: 2:57", s.Show());
        Assert.True(Heard(s, Session.Get<AudioSource>("Bomb 1"), 1.1f));
        Assert.Contains("text Bomb Count Text: 3", s.Show());
        // Holding fire on a bomb for 1 s defuses it, drops the count from 3 to 2 and leaves an
        // explosion object; the bomb itself is gone 1.1 s later.
        s.Do("aim Bomb 1", "hold Shoot 1");
        Assert.Contains("text Bomb Count Text: 2", s.Show());
        Assert.NotNull(GameObject.Find("Bomb Explosion 1"));
        s.Do("wait 1.1");
        Assert.Null(GameObject.Find("Bomb 1"));
        // A reload between the second and third bomb keeps the clip from running dry; three
        // defused bombs give 300 coins.
        s.Do("aim Bomb 2", "hold Shoot 1", "click Reload", "wait 1.6", "aim Bomb 3", "hold Shoot 1", "wait 3");
        string shown = s.Show();
        Assert.Contains("text Bomb Count Text: 0", shown);
        Assert.Contains("text Coins Text: 300", shown);
        Assert.Contains("fill Stars Fill: 0\n", shown);
    }

    [Fact]
    public void ABombShotBelowZeroIsDefusedOnce()
    {
        using var s = new Session();
        s.Unlock(3);
        s.Play(4);
        // With the other gun, a 0.9 s hold goes on firing after the bomb is defused, yet the count
        // drops by one only.
        s.Do("wait 2", "scroll -1", "aim Bomb 1", "hold Shoot 0.9");
        Assert.Contains("text Bomb Count Text: 2", s.Show());
        s.Do("aim Bomb 2", "hold Shoot 0.9");
        // Two defused bombs are not enough to end the level.
        Assert.NotEqual(LevelStatus.Complete, LevelManager.instance.CurrentLevelStatus);
        s.Do("click Reload", "wait 2.1", "aim Bomb 3", "hold Shoot 0.9", "wait 3");
        Assert.Null(GameObject.Find("Bomb 3"));
        Assert.Contains("Level Complete Panel", s.Show());
    }

    [Fact]
    public void TheTimerRunningOutExplodesAndFailsTheLevel()
    {
        using var s = new Session();
        s.Unlock(3);
        s.Play(4);
        // The explosion is absent after 179 s and present 3 s later, with the timer at 0:0 and the
        // player-dead fail picture.
        s.Do("wait 179");
        Assert.Null(GameObject.Find("Explosion Effect"));
        s.Do("wait 3");
        Assert.NotNull(GameObject.Find("Explosion Effect"));
        string shown = s.Show();
        Assert.Contains("text Timer Text: 0:0", shown);
        Assert.Contains("Level Failed Panel", shown);
        Assert.Contains("image Fail Picture: player dead", shown);
    }

    [Fact]
    public void TheCivilianAppearsWalksCallsForHelpAndShootingHimFailsTheLevel()
    {
        using var s = new Session();
        s.Unlock(7);
        s.Play(8);
        s.Do("wait 4");
        // Clearing the first wave brings the civilian between 2.1 and 3.1 s later; he calls out
        // within 2 s and walks.
        s.Shoot("Head 1", "Head 2");
        s.Do("wait 2.1");
        Assert.Null(GameObject.Find("Civilian"));
        s.Do("wait 1");
        Transform civilian = Session.Get<Transform>("Civilian");
        Vector3 start = civilian.position;
        Assert.True(Heard(s, civilian.GetComponent<AudioSource>(), 2f));
        Assert.NotEqual(start, civilian.position);

        // A single 0.02 s hold on him marks the kill, shows the blood panel and, 1.1 s later,
        // fails level 8.
        s.Do("wait 1", "aim Civilian", "hold Shoot 0.02");
        Assert.True(LevelManager.instance.killedCivilian);
        Assert.Contains("Blood Panel", s.Show());
        string printed = s.Do("wait 1.1");
        Assert.Contains("Analytics: level_fail level_index=8", printed);
        Assert.Contains("image Fail Picture: civilian shot", s.Show());
    }

    [Fact]
    public void TheBossTauntsChasesSendsThePlayerOnAndHisDeathCompletesTheLevel()
    {
        using var s = new Session();
        s.Unlock(12);
        s.Play(13);
        s.Do("wait 4");
        // After the wave, the fly-through camera takes the player's place, the taunt follows, and
        // then the boss closes in on the player.
        s.Shoot("Head 1", "Head 2", "Head 3", "Head 4");
        s.Do("wait 4");
        Assert.False(GameManager.instance.Player.activeSelf);
        Assert.Equal("Camera Fly Through", Camera.main.name);
        s.Do("wait 2");
        Assert.Contains("text Taunt Text", s.Show());
        s.Do("wait 1.5");
        Assert.True(GameManager.instance.Player.activeSelf);
        Transform boss = Session.Get<Transform>("Boss");
        float distance = Vector3.Distance(boss.position, GameManager.instance.Player.transform.position);
        s.Do("wait 1");
        Assert.True(Vector3.Distance(boss.position, GameManager.instance.Player.transform.position) < distance);

        // A head hit costs 20: 390 to 370, five more leave 270, and the next, down to 250, is what
        // sets the player walking again.
        Assert.Contains("boss health = 390", s.Shoot("Boss Body"));
        Assert.Contains("boss health = 370", s.Shoot("Boss Head"));
        for (int i = 0; i < 5; i++)
            s.Shoot("Boss Head");
        Assert.False(Session.Get<UnityEngine.AI.NavMeshAgent>("Player").hasPath);
        Assert.Contains("boss health = 250", s.Shoot("Boss Head"));
        Assert.True(Session.Get<UnityEngine.AI.NavMeshAgent>("Player").hasPath);
        s.Do("wait 1.5");
        Assert.Contains("boss health = 230", s.Shoot("Boss Head"));
        s.Do("wait 1.5");
        string printed = "";
        // Twelve more head hits from 230 reach 10 on the eleventh; the boss fires along the way,
        // and the level completes 2.1 s after his death.
        for (int i = 0; i < 12; i++)
            printed += s.Shoot("Boss Head");
        Assert.Contains("boss health = 10\n", printed);
        Assert.Contains("boss shoting.", printed);
        Assert.True(BossController.instance.IsDead);
        Assert.Contains("Analytics: level_complete level_index=13", s.Do("wait 2.1"));
    }
}
