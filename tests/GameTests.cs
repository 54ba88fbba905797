/*
 * Plays the first level end to end through Session's typed lines: the tutorial on a first play,
 * the walk to each stop, enemy waves, and how shooting, reloading, switching guns, taking hits,
 * finishing and pausing show on screen and in saved data. Each test opens a fresh Session, mostly
 * enters level 1 through Session.Play, moves game time on with "wait" lines and reads state from
 * Show's text, GameObject.Find and the managers' static instances. Waits are set on both sides of
 * a delay, so a test fixes when something happens, not only that it happens.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Enters the level by hand rather than through Session.Play, since Play would pass the
    /// tutorial by itself; the fresh prefs file makes this the first play.
    /// </summary>
    [Fact]
    public void FirstPlayShowsTheTutorialThenLaterPlaysStartAtOnce()
    {
        using var s = new Session();
        s.Do("click Level 1", "wait 1", "click Play", "click Start", "wait 0.2");
        string shown = s.Show();
        Assert.Contains("panels: Tutorial Panel", shown);
        Assert.Contains("text Clip Text: 30", shown);
        Assert.NotNull(GameObject.Find("Gun 1"));
        Assert.Null(GameObject.Find("Gun 2"));
        s.Do("wait 1");
        // One second in, the player still has no path because the tutorial holds the walk; after
        // Got It the path is back.
        Assert.False(Session.Get<NavMeshAgent>("Player").hasPath);
        Assert.True(GameUIManager.instance.AimTutorialActive);
        s.Do("click Next");
        Assert.Contains("text Shoot Text: HOLD SHOOT TO FIRE", s.Show());
        Assert.False(GameUIManager.instance.AimTutorialActive);
        Assert.True(GameUIManager.instance.ShootTutorialActive);
        s.Do("click Got It");
        Assert.False(GameUIManager.instance.TutorialActive);
        // This saved flag is what Session.Play and the reload below rely on to skip the tutorial
        // panels.
        Assert.Equal(1, PlayerPrefs.GetInt("tutorial"));
        Assert.True(Session.Get<NavMeshAgent>("Player").hasPath);

        // Reloading the level scene directly, without the menu, shows that the saved flag alone
        // starts the walk at once.
        SceneManager.LoadScene(1);
        s.Do("wait 0.1");
        Assert.Null(GameObject.Find("Tutorial Panel"));
        Assert.True(Session.Get<NavMeshAgent>("Player").hasPath);
    }

    [Fact]
    public void PlayerWalksToTheStopWithHeadBobAndFootstepsAndItReleasesTheWave()
    {
        using var s = new Session();
        s.Play(1);
        s.Do("wait 0.1");
        GameObject player = GameObject.Find("Player");
        // A tenth of a second after entering, the footstep source is playing, the gun's run
        // animation is on and the camera's local y is no longer 1.6, the effect of DoHeadBob's
        // sine offset while walking.
        Assert.True(player.GetComponent<AudioSource>().isPlaying);
        Assert.True(Session.Get<Animator>("Gun 1").GetBool("isRunning"));
        Assert.NotEqual(1.6f, Session.Get<Transform>("Main Camera").localPosition.y);
        // While the player walks, aiming at the look point is refused with a printed message; once
        // stopped, the same line prints nothing.
        Assert.Contains("the view can't be turned now", s.Do("aim Look 1"));
        Assert.False(Session.Target(0).activeSelf);

        // The arrival is printed as a collision within 1.9 more seconds, at z = 10, with the
        // player turned towards positive x and only the first two targets released.
        Assert.Contains("player collided", s.Do("wait 1.9"));
        Assert.Equal(10f, player.transform.position.z, 2);
        Assert.True(player.transform.forward.x > 0.05f);
        Assert.False(Session.Get<Animator>("Gun 1").GetBool("isRunning"));
        Assert.True(Session.Target(0).activeSelf && Session.Target(1).activeSelf);
        Assert.False(Session.Target(2).activeSelf);
        Assert.Equal("", s.Do("aim Look 1"));
    }

    [Fact]
    public void PlayerMovesOnTwoSecondsAfterTheWaveIsCleared()
    {
        using var s = new Session();
        s.Play(1);
        // After four seconds the first wave is out; one head shot and three more seconds leave the
        // second enemy alive and the player still at the stop.
        s.Do("wait 4");
        s.Shoot("Head 1");
        s.Do("wait 3");
        Transform player = Session.Get<Transform>("Player");
        Assert.Equal(10f, player.position.z, 2);
        Assert.Contains("wave clear", s.Shoot("Head 2"));
        // The move-on delay lies between 1.8 and 2.2 seconds: at 1.8 the player is still at z =
        // 10, by 2.2 it has moved, and the status stays WaveClear until the next stop.
        s.Do("wait 1.8");
        Assert.Equal(10f, player.position.z, 2);
        s.Do("wait 0.4");
        Assert.True(player.position.z > 10f);
        Assert.Equal(LevelStatus.WaveClear, LevelManager.instance.CurrentLevelStatus);
        Assert.Contains("player collided", s.Do("wait 2"));
        Assert.True(Session.Target(2).activeSelf);
        // Reaching the next stop releases the third target and sets the status back to Spawned.
        Assert.Equal(LevelStatus.Spawned, LevelManager.instance.CurrentLevelStatus);
    }

    [Fact]
    public void ShootingHurtsBodiesAndAHeadshotKillsWithTheMedal()
    {
        using var s = new Session();
        s.Play(1);
        // The 0.04 s wait lets the crosshair follow the aimed part before it is checked.
        s.Do("wait 4", "aim Body 1", "wait 0.04");
        Assert.Equal(1f, Session.Get<Transform>("Crosshair Body").localScale.x);
        // A 0.1 s hold fires one round: the clip goes from 30 to 29, the popup reports 10 damage
        // and the first target's health reads 40.
        s.Do("hold Shoot 0.1");
        string shown = s.Show();
        Assert.Contains("text Clip Text: 29", shown);
        Assert.Contains("text Popup Text: +10 Damage", shown);
        Assert.Equal(40f, Session.Target(0).GetComponent<TargetScript>().health);

        // Aiming at a head swaps in the head crosshair; one round there kills, shows the medal,
        // counts one headshot and frees the head's rigidbody with some velocity.
        s.Do("aim Head 2", "wait 0.04");
        Assert.Contains("crosshair: Crosshair Head", s.Show());
        s.Do("hold Shoot 0.1");
        Assert.True(Session.Target(1).GetComponent<TargetScript>().IsDead);
        Assert.Contains("text Headshot Medal: HEADSHOT", s.Show());
        Assert.Equal(1, GunScript.instance.TotalHeadshot);
        Rigidbody head = Session.Get<Rigidbody>("Head 2");
        Assert.False(head.isKinematic);
        Assert.True(head.velocity.sqrMagnitude > 0f);
    }

    [Fact]
    public void AnEmptyClipAndTheReloadButtonReload()
    {
        using var s = new Session();
        s.Play(1);
        // A 3.1 s hold empties all 30 rounds and starts the reload animation; 1.6 s later the clip
        // is full again.
        s.Do("wait 2", "hold Shoot 3.1");
        Assert.Contains("text Clip Text: 0", s.Show());
        Assert.True(Session.Get<Animator>("Gun 1").GetBool("isReloading"));
        s.Do("wait 1.6");
        Assert.Contains("text Clip Text: 30", s.Show());
        // A partly spent clip is refilled to 30 by the Reload button within the same 1.6 s.
        s.Do("hold Shoot 0.5", "click Reload", "wait 1.6");
        Assert.Contains("text Clip Text: 30", s.Show());
    }

    [Fact]
    public void TheMouseWheelSwitchesWeaponsAndTheButtonsWorkTheOneShown()
    {
        using var s = new Session();
        s.Play(1);
        // Scrolling by one leaves only Gun 2 in the scene and makes it the GunScript instance, so
        // shots and reloads act on its clip of 20: one shot leaves 19.
        s.Do("wait 2", "scroll 1");
        Assert.NotNull(GameObject.Find("Gun 2"));
        Assert.Null(GameObject.Find("Gun 1"));
        Assert.Same(Session.Get<GunScript>("Gun 2"), GunScript.instance);
        s.Do("hold Shoot 0.1");
        Assert.Contains("text Clip Text: 19", s.Show());
        s.Do("click Reload", "wait 1.6");
        Assert.Contains("text Clip Text: 20", s.Show());
        // Scrolling by -2 from Gun 2 still lands on Gun 3.
        s.Do("scroll -2");
        Assert.NotNull(GameObject.Find("Gun 3"));
    }

    [Fact]
    public void EnemiesRunToTheirPointsFaceThePlayerShootReloadAndSinkWhenDead()
    {
        using var s = new Session();
        s.Play(1);
        s.Do("wait 4");
        Transform enemy = Session.Target(0).transform;
        // Four seconds in, the first enemy stands at x = -2 and faces towards positive x and
        // negative z.
        Assert.Equal(-2f, enemy.position.x, 2);
        Assert.True(enemy.forward.x > 0.3f && enemy.forward.z < 0f);
        bool bullets = false, reloading = false;
        // 300 steps of 0.02 s sample six seconds of fighting, recording whether any bullet hit or
        // reload happened at any moment, since either may last less than a step.
        for (int i = 0; i < 300; i++)
        {
            s.Do("wait 0.02");
            bullets |= Object.FindObjectsOfType<BulletHit>().Length > 0;
            reloading |= enemy.GetComponent<Animator>().GetBool("isReloading");
        }
        Assert.True(bullets && reloading);
        Assert.True(PlayerHealth.instance.CurrentPlayerHealth < 100f);

        s.Shoot("Head 1");
        s.Do("wait 2.5");
        // 2.5 s after the head shot the body has sunk below y = 0, and 0.6 s later it is
        // destroyed, which == detects because UnityEngine.Object reports a destroyed object as
        // equal to null.
        Assert.True(enemy.position.y < 0f);
        s.Do("wait 0.6");
        Assert.True(enemy == null);
    }

    [Fact]
    public void AHitEnemyStopsForAMoment()
    {
        using var s = new Session();
        s.Play(1);
        s.Do("wait 2.5");
        NavMeshAgent agent = Session.Target(0).GetComponent<NavMeshAgent>();
        Assert.True(agent.hasPath);
        // A body hit clears the enemy's path at once; it stands still for at least 0.3 s, is
        // moving again by 0.8 s and heads for Enemy 1 Point 2.
        s.Shoot("Body 1");
        Vector3 at = agent.transform.position;
        Assert.False(agent.hasPath);
        s.Do("wait 0.3");
        Assert.Equal(at, agent.transform.position);
        s.Do("wait 0.5");
        Assert.NotEqual(at, agent.transform.position);
        Assert.Equal(Session.Get<Transform>("Enemy 1 Point 2").position, agent.destination);
    }

    [Fact]
    public void PatrolingEnemiesPatrolUntilThePlayerReachesThem()
    {
        using var s = new Session();
        // Unlock(5) opens the sixth level, whose first target is already walking at the start.
        s.Unlock(5);
        s.Play(6);
        Transform guard = Session.Target(0).transform;
        Vector3 start = guard.position;
        s.Do("wait 1");
        Assert.NotEqual(start, guard.position);
        Assert.True(guard.GetComponent<NavMeshAgent>().hasPath);
        // Within two seconds the guard's path ends, and it stays put for the following second.
        s.Do("wait 1");
        Assert.False(guard.GetComponent<NavMeshAgent>().hasPath);
        Vector3 stopped = guard.position;
        s.Do("wait 1");
        Assert.Equal(stopped, guard.position);
    }

    [Fact]
    public void EnemiesHitHarderAboveLevelFive()
    {
        using var s = new Session();
        // CurrentLevel counts from zero, so 4 and 5 are the fifth and sixth levels; loading scene
        // 1 and activating targets directly skips the walk, and the enemy's damage goes from 1 to
        // 2.
        foreach ((int level, float damage) in new[] { (4, 1f), (5, 2f) })
        {
            DataManager.instance.CurrentLevel = level;
            SceneManager.LoadScene(1);
            s.Do("wait 0.1");
            LevelManager.instance.ActivateTargets(2);
            s.Do("wait 0.1");
            Assert.Equal(damage, Session.Target(0).GetComponent<EnemyController>().damage);
        }
    }

    [Fact]
    public void HitsLowerTheHealthBarAndAtZeroThePlayerDiesAndTheLevelFails()
    {
        using var s = new Session();
        // Unlock(0) completes no level; it only records consent, sets the coins and reopens the
        // menu before playing.
        s.Unlock(0);
        s.Play(1);
        s.Do("wait 8");
        float health = PlayerHealth.instance.CurrentPlayerHealth;
        Assert.True(health < 100f);
        string shown = s.Show();
        // Text and bar follow the current health; a health of 97, for example, would read "97%"
        // with a fill of 0.97.
        Assert.Contains("text Health Text: " + health + "%", shown);
        Assert.Contains("fill Health Fill: " + (health / 100).ToString("0.##"), shown);
        // Steps until the next hit lands, so the hurt panel is checked right after a change of
        // health.
        while (PlayerHealth.instance.CurrentPlayerHealth == health)
            s.Do("wait 0.02");
        Assert.NotNull(GameObject.Find("Hurt Panel"));

        // 150 s without firing back is long enough for the enemies to kill the player.
        string printed = s.Do("wait 150");
        Assert.True(PlayerHealth.instance.IsDead);
        Assert.Equal("failure", Session.Get<AudioSource>("Level Manager").clip.name);
        Assert.True(Session.Get<Animator>("Player Parent").enabled);
        // Analytics gives the level index from 1, so Level 1 logs index 1 while CurrentLevel is 0.
        Assert.Contains("Analytics: level_fail level_index=1", printed);
        Assert.Contains("ConsoliAds: banner for scene 3", printed);
        shown = s.Show();
        Assert.Contains("Blood Panel, Level Failed Panel", shown);
        Assert.Contains("image Fail Picture: player dead", shown);
        Assert.Contains("Home, Restart", shown);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void LevelCompleteCountsTheCoinsUpShowsTheStarsAndSaves()
    {
        using var s = new Session();
        s.Unlock(0);
        s.Play(1);
        s.Do("wait 4");
        s.Shoot("Head 1", "Head 2");
        s.Do("wait 7");
        s.Shoot("Head 3", "Head 4");
        // Four head shots clear both waves; the 2.1 s hold then leaves the clip at 26, 30 minus
        // those four, so no round fires after the last kill, and the completion lines are printed
        // during it.
        string printed = s.Do("hold Shoot 2.1");
        Assert.Contains("text Clip Text: 26", s.Show());
        Assert.Equal(LevelStatus.Complete, LevelManager.instance.CurrentLevelStatus);
        Assert.Equal("victory", Session.Get<AudioSource>("Level Manager").clip.name);
        Assert.Contains("Analytics: level_complete level_index=1", printed);
        Assert.Contains("ConsoliAds: banner for scene 2", printed);
        s.Do("wait 0.5");
        // Half a second in, the coins are still counting up in tens, somewhere from 10 to 150; a
        // second later they reach 160.
        Assert.Matches("text Coins Text: ([1-9]|1[0-5])0\n", s.Show());
        s.Do("wait 1");
        string shown = s.Show();
        Assert.Contains("text Coins Text: 160", shown);
        // The trailing newline makes the fill exactly 0, not the start of a longer value such as
        // 0.45.
        Assert.Contains("fill Stars Fill: 0\n", shown);
        DataManager data = DataManager.instance;
        Assert.Equal(160, data.TotalCoins);
        // The saved record holds three stars and four headshots for level 0, and the next level is
        // opened.
        Assert.Equal(3, data.GetLevelDetail(0).star);
        Assert.Equal(4, data.GetLevelDetail(0).headshot);
        Assert.Equal(1, data.UnlockedLevels);
        Assert.Equal(0.04f, data.ObjectivesCompletion()[0]);
    }

    [Fact]
    public void BodyKillsWithoutAHeadshotGiveTwoStarsAndFewerCoins()
    {
        using var s = new Session();
        s.Play(1);
        s.Do("wait 4");
        // Five body shots per enemy, 20 rounds in all, kill all four without a headshot, which
        // earns 140 coins and two stars instead of 160 and three.
        for (int i = 0; i < 5; i++)
            s.Shoot("Body 1", "Body 2");
        s.Do("wait 7");
        for (int i = 0; i < 5; i++)
            s.Shoot("Body 3", "Body 4");
        s.Do("wait 6");
        string shown = s.Show();
        Assert.Contains("text Coins Text: 140", shown);
        Assert.Contains("fill Stars Fill: 0.45", shown);
        Assert.Equal(2, DataManager.instance.GetLevelDetail(0).star);
    }

    [Fact]
    public void PauseResumeRestartAndBackToTheMenu()
    {
        using var s = new Session();
        // Starts with 70 coins, so the menu at the end can show that quitting a level leaves them
        // unchanged.
        s.Unlock(0, 70);
        s.Play(1);
        // Pausing sets the time scale and the listener volume to 0; Resume sets the time scale
        // back to 1 and removes the panel.
        s.Do("wait 1", "click Pause", "wait 0.5");
        Assert.Contains("panels: Pause Panel", s.Show());
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0f, AudioListener.volume);
        s.Do("click Resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(GameObject.Find("Pause Panel"));

        // Restart reloads through the loading panel and puts the player back near the start, z
        // below 2, in the bank level.
        s.Do("click Pause", "wait 0.5", "click Restart");
        Assert.Contains("Loading Panel", s.Show());
        s.Do("wait 0.2");
        Assert.True(Session.Get<Transform>("Player").position.z < 2f);
        Assert.NotNull(GameObject.Find("Bank Level"));

        string printed = s.Do("click Pause", "wait 0.5", "click Home", "wait 0.2");
        Assert.Contains("Analytics: level_quit level_index=1", printed);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Contains("text Coins Text: 70", s.Show());
    }
}
