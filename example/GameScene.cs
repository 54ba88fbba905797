/*
 * Builds the game scene: a bullet and a floating-text prefab, five level prefabs that differ only
 * in their layout step, and a manager whose 13-entry list points at those five. Level makes the
 * part all five prefabs share and hands a Parts object to the layout delegate. It then copies what
 * the layout collected into the player's DestinationController and the LevelManager, so stops and
 * targets have to be added through Parts during layout. Parts numbers stops, look points and
 * enemies by how many it already holds, keeping stop i and look point i paired. Private fields are
 * filled through Build.Set.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using UnityStandardAssets.ImageEffects;
using static Build;

/// <summary>
/// Scene 1, the game: LevelInstantiateManager with the 13 levels, which share five prefabs. Each
/// prefab holds GameManager, the player rig, LevelManager with its stops and targets, BulletEmitter
/// with its pool and the canvas with GameUIManager.
/// </summary>
static class GameScene
{
    /// <summary>
    /// Looked up once, the first time GameScene is used; every bone, bomb, civilian and boss hit
    /// box is put on this layer.
    /// </summary>
    static readonly int targetLayer = LayerMask.NameToLayer("Target");

    public static void Build()
    {
        GameObject bullet = Make("Bullet");
        bullet.AddComponent<Rigidbody>();
        bullet.AddComponent<BulletHit>();
        Host.Prefab(bullet);

        GameObject popup = Make("PopupTextParent");
        popup.tag = "FloatingText";
        GameObject popupText = Make("Popup Text", popup);
        popupText.AddComponent<TextMeshProUGUI>();
        popup.AddComponent<FloatingText>().animator = popupText.AddComponent<Animator>();
        Host.Prefab(popup);
        // Besides serving as the pool prefab of each level's canvas, the popup is registered under
        // this resource path.
        Host.AddResource("Prefabs/PopupTextParent", popup);

        // All five levels get the same bullet and popup objects, so they share one bullet prefab
        // and one popup prefab.
        GameObject waves = Level("Bank Level", bullet, popup, Waves);
        GameObject bombs = Level("Bank Vault Bombs", bullet, popup, Bombs);
        GameObject patrol = Level("Bank Patrol", bullet, popup, Patrol);
        GameObject civilian = Level("Bank Hostage", bullet, popup, Civilian);
        GameObject boss = Level("Bank Boss", bullet, popup, Boss);

        LevelInstantiateManager manager = Make("Level Instantiate Manager").AddComponent<LevelInstantiateManager>();
        // The same prefab object fills several slots: index 3 (the fourth level) is the bomb
        // level, 5 the patrol, 7 the civilian, 12 the boss, and the other nine are the wave level.
        manager.levels = new[] { waves, waves, waves, bombs, waves, patrol, waves, civilian, waves, waves, waves, waves, boss };
    }

    // The parts that a level's own layout fills in.
    class Parts
    {
        public GameObject root;
        public LevelManager levelManager;
        public List<Transform> goals = new List<Transform>();
        public List<Transform> looks = new List<Transform>();
        public List<GameObject> targets = new List<GameObject>();
        public GameUIManager ui;

        /// <summary>
        /// Adds a trigger stop at z on the player's path and a look point 10 units further on at
        /// camera height, so goals and looks grow together; as the second call, Stop(20, 2) makes
        /// Stop 2 at z 20 and Look 2 at (1, 1.6, 30).
        /// </summary>
        public TriggerScript Stop(float z, int targetsReleased, bool inactive = false)
        {
            int n = goals.Count + 1;
            GameObject stop = Make("Stop " + n, root, At(0, 0, z));
            BoxCollider box = stop.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.center = At(0, 1, 0);
            box.size = At(2, 2, 2);
            TriggerScript trigger = stop.AddComponent<TriggerScript>();
            // The trigger starts disabled, and isActive takes the inactive argument as given; only
            // Boss passes true.
            trigger.enabled = false;
            trigger.noOfTargets = targetsReleased;
            trigger.isActive = inactive;
            goals.Add(stop.transform);
            looks.Add(Make("Look " + n, root, At(1, 1.6f, z + 10)).transform);
            return trigger;
        }

        // An enemy with its body and head bones; it runs through its points.
        public EnemyController Enemy(Vector3 spawn, bool active, params Vector3[] points)
        {
            // Numbering comes from targets, so anything added to targets first shifts the enemy
            // numbers.
            int n = targets.Count + 1;
            GameObject enemy = Make("Enemy " + n, root, spawn, active);
            enemy.tag = "Enemy";
            enemy.AddComponent<NavMeshAgent>();
            enemy.AddComponent<Animator>();
            enemy.AddComponent<AudioSource>();
            SphereCollider sight = enemy.AddComponent<SphereCollider>();
            sight.isTrigger = true;
            sight.center = At(0, 1, 0);
            EnemyController controller = enemy.AddComponent<EnemyController>();
            controller.fireRate = 1.5f;
            controller.maxAmmo = 5;
            controller.reloadTime = 1.5f;
            // Each point becomes its own transform under the level root, in the given order; an
            // enemy made with no points gets an empty goal array.
            controller.goal = points.Select((p, i) => Make("Enemy " + n + " Point " + (i + 1), root, p).transform).ToArray();
            controller.bulletEmitter = Make("Emitter " + n, enemy, At(0, 1.5f, 0.5f)).transform;
            controller.muzzelFlash = Make("Flash " + n, enemy, At(0, 1.5f, 0.6f));
            controller.muzzelFlash.AddComponent<ParticleSystem>();
            controller.deathSound = Clip("enemy death");
            controller.playerHurt = Clip("enemy hurt");
            enemy.AddComponent<TargetScript>();
            // Two hit boxes per enemy, told apart by tag: Target for the body and Head for the
            // head.
            Bone("Body " + n, enemy, "Target", At(0, 0.9f, 0)).AddComponent<BoxCollider>().size = At(0.6f, 1.4f, 0.4f);
            Bone("Head " + n, enemy, "Head", At(0, 1.9f, 0)).AddComponent<SphereCollider>().radius = 0.25f;
            targets.Add(enemy);
            return controller;
        }

        GameObject Bone(string name, GameObject enemy, string tag, Vector3 at)
        {
            GameObject bone = Make(name, enemy, at);
            bone.tag = tag;
            bone.layer = targetLayer;
            bone.AddComponent<Rigidbody>();
            bone.AddComponent<EnemyBone>();
            return bone;
        }
    }

    /// <summary>
    /// Builds the common skeleton, runs layout, then copies the collected lists; if the copies came
    /// before layout(parts), the goal, look and target arrays would be empty.
    /// </summary>
    static GameObject Level(string name, GameObject bullet, GameObject popup, System.Action<Parts> layout)
    {
        var parts = new Parts { root = Make(name) };
        GameObject root = parts.root;
        Host.Prefab(root);

        GameManager gameManager = Make("Game Manager", root).AddComponent<GameManager>();
        GameObject level = Make("Level Manager", root);
        level.AddComponent<AudioSource>();
        LevelManager levelManager = parts.levelManager = level.AddComponent<LevelManager>();
        levelManager.victory = Clip("victory", 2);
        levelManager.failure = Clip("failure", 2);

        GameObject emitter = Make("Bullet Emitter", root);
        ObjectPooler bullets = emitter.AddComponent<ObjectPooler>();
        bullets.objectToPool = bullet;
        bullets.amountToPool = 20;
        emitter.AddComponent<BulletEmitter>().bullet_forward_force = 1000;

        // The player rig: the parent's animator plays the death, the camera holds the guns.
        GameObject playerParent = Make("Player Parent", root);
        playerParent.AddComponent<Animator>().enabled = false;
        gameManager.playerParent = playerParent;
        GameObject player = Make("Player", playerParent);
        player.tag = "Player";
        BoxCollider body = player.AddComponent<BoxCollider>();
        body.center = At(0, 1, 0);
        body.size = At(1, 2, 1);
        player.AddComponent<AudioSource>();
        player.AddComponent<PlayerHealth>();
        player.AddComponent<NavMeshAgent>().speed = 6;
        FirstPersonController fps = player.AddComponent<FirstPersonController>();
        fps.footstepSound = Clip("footstep", 0.3f);
        DestinationController destination = player.AddComponent<DestinationController>();
        destination.fpsController = fps;
        // The camera sits 1.6 units up, the same height as the look points that Stop makes.
        GameObject camera = Make("Main Camera", player, At(0, 1.6f, 0));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraMotionBlur>();
        camera.AddComponent<Animator>();
        camera.AddComponent<WeaponSwitcher>();
        // One row per gun: damage, fire rate, clip size and reload time, so gun 2 gets 20, 8, 20
        // and 1.5. The menu's character stats text repeats these numbers, so the two have to
        // change together.
        float[,] stats = { { 10, 10, 30, 1.5f }, { 20, 8, 20, 1.5f }, { 30, 5, 10, 2 } };
        gameManager.guns = Range(3, i => {
            // All three guns start inactive.
            GameObject gun = Make("Gun " + (i + 1), camera, default(Vector3), false);
            gun.AddComponent<AudioSource>();
            gun.AddComponent<Animator>();
            GunScript script = gun.AddComponent<GunScript>();
            script.damage = stats[i, 0];
            script.fireRate = stats[i, 1];
            script.maxAmmo = (int)stats[i, 2];
            script.reloadTime = stats[i, 3];
            script.shootSound = Clip("shot", 0.1f);
            script.reloadSound = Clip("reload");
            script.muzzelFlash = Make("Muzzle Flash " + (i + 1), gun);
            script.muzzelFlash.AddComponent<ParticleSystem>();
            return gun;
        });

        parts.ui = Canvas(root, popup);
        // The layout runs after the canvas exists, because Bombs writes to the canvas's bomb count
        // text.
        layout(parts);
        destination.goal = parts.goals.ToArray();
        destination.lookAt = parts.looks.ToArray();
        levelManager.targets = parts.targets.ToArray();
        return root;
    }

    // Two waves of two enemies, over two stops.
    static void Waves(Parts level)
    {
        // Each stop releases two targets. The enemies spawn inactive at z 19 or 29, beyond their
        // stop, and walk in toward it, with x narrowing from ±5 to ±2.
        level.Stop(10, 2);
        level.Enemy(At(-5, 0, 19), false, At(-4, 0, 17), At(-2, 0, 16));
        level.Enemy(At(5, 0, 19), false, At(4, 0, 17), At(2, 0, 16));
        level.Stop(20, 2);
        level.Enemy(At(-5, 0, 29), false, At(-4, 0, 27), At(-2, 0, 26));
        level.Enemy(At(5, 0, 29), false, At(4, 0, 27), At(2, 0, 26));
    }

    // Two enemies patrol until the player reaches the first stop; a wave of two waits at the second.
    static void Patrol(Parts level)
    {
        // The first stop releases none. The guards are active from the start and have no goal
        // points, only patrol points. The second stop releases the two wave enemies, numbered 3
        // and 4.
        level.levelManager.patrolingMode = true;
        level.Stop(10, 0);
        foreach (int side in new[] { -1, 1 })
        {
            EnemyController guard = level.Enemy(At(3 * side, 0, 16), true);
            guard.isPatroling = true;
            // Each guard's patrol runs between its spawn point and a point nearer the middle: side
            // -1 gives (-3, 0, 16) and (-1, 0, 18).
            guard.patrolPoint = new[] { At(3 * side, 0, 16), At(side, 0, 18) }
                .Select((p, i) => Make(guard.name + " Patrol " + (i + 1), level.root, p).transform).ToArray();
        }
        level.Stop(20, 2);
        level.Enemy(At(-5, 0, 29), false, At(-4, 0, 27), At(-2, 0, 26));
        level.Enemy(At(5, 0, 29), false, At(4, 0, 27), At(2, 0, 26));
    }

    // Three bombs to shoot before the timer runs out.
    static void Bombs(Parts level)
    {
        level.levelManager.survivalMode = true;
        GameObject explosion = Make("Explosion Effect", level.root, At(0, 1, 16), false);
        // explosionEffect is private, so it is set by reflection.
        Set(level.levelManager, "explosionEffect", explosion);
        // The count text starts at 3 to match the three bombs; the bombs don't go into targets, so
        // this level's target array stays empty.
        level.ui.bomb_count_text.text = "3";
        level.Stop(10, 0);
        for (int i = 0; i < 3; i++)
        {
            // x = 3i - 3 puts the bombs at -3, 0 and 3, at z 16, past the only stop.
            GameObject bomb = Make("Bomb " + (i + 1), level.root, At(3 * i - 3, 1, 16));
            bomb.tag = "Bomb";
            bomb.layer = targetLayer;
            bomb.AddComponent<BoxCollider>().size = At(0.5f, 0.5f, 0.5f);
            bomb.AddComponent<AudioSource>();
            Set(bomb.AddComponent<BombController>(), "bombTicking", Clip("tick", 0.2f));
            // The inactive explosion is the bomb's first child and the model its second.
            Make("Bomb Explosion " + (i + 1), bomb, default(Vector3), false);
            Make("Bomb Model " + (i + 1), bomb);
        }
    }

    // The waves, and a civilian who appears on the way to the second stop.
    static void Civilian(Parts level)
    {
        // The civilian level has the same stops and enemies as the wave level.
        Waves(level);
        // The civilian starts inactive at z 22, between the two stops, and is not one of the
        // targets.
        GameObject civilian = Make("Civilian", level.root, At(-6, 0, 22), false);
        civilian.tag = "Civilian";
        civilian.layer = targetLayer;
        BoxCollider box = civilian.AddComponent<BoxCollider>();
        box.size = At(0.6f, 1.8f, 0.4f);
        civilian.AddComponent<NavMeshAgent>().speed = 1.5f;
        civilian.AddComponent<Animator>();
        civilian.AddComponent<AudioSource>();
        CivilianController controller = civilian.AddComponent<CivilianController>();
        Set(controller, "waypoint", new[] { At(-6, 0, 24), At(-4, 0, 24), At(-4, 0, 22) }
            .Select((p, i) => Make("Civilian Point " + (i + 1), level.root, p).transform).ToArray());
        Set(controller, "inCameraViewWaypoint", 1);
        Set(controller, "civilianHelpAudio", Clip("help me", 1.5f));
        Set(controller, "civilianDeadAudio", Clip("civilian death"));
        Set(level.levelManager, "civilian", civilian);
        Set(level.levelManager, "civilianActivationWaypoint", 1);
    }

    // Four terrorists loot the bank until the player reaches them; then the boss, who sends the
    // player on to the last two stops as he is hurt.
    static void Boss(Parts level)
    {
        level.levelManager.bossMode = true;
        level.Stop(10, 0);
        for (int i = 0; i < 4; i++)
            level.Enemy(At(3 * i - 4.5f, 0, 17 + i % 2), true).isLooting = true;
        // The second stop releases one target; the last two stops, at 26 and 32, get isActive
        // true.
        level.Stop(20, 1);
        level.Stop(26, 0, true);
        level.Stop(32, 0, true);

        // The boss starts inactive at z 34, beyond the last stop, and goes into targets last,
        // after the four looters.
        GameObject boss = Make("Boss", level.root, At(0, 0, 34), false);
        boss.AddComponent<NavMeshAgent>().speed = 2.5f;
        boss.AddComponent<Animator>();
        boss.AddComponent<AudioSource>();
        boss.AddComponent<SphereCollider>().isTrigger = true;
        BossController controller = boss.AddComponent<BossController>();
        controller.bulletEmitter = Make("Boss Emitter", boss, At(0, 1.5f, 0.5f)).transform;
        controller.muzzelFlash = Make("Boss Flash", boss, At(0, 1.5f, 0.6f));
        controller.muzzelFlash.AddComponent<ParticleSystem>();
        controller.deathSound = Clip("boss death");
        controller.bossHurt = Clip("boss hurt");
        controller.bossTaunt = Clip("boss taunt", 2);
        // A second camera, also tagged MainCamera, starts inactive.
        GameObject flyThrough = Make("Camera Fly Through", level.root, At(0, 3, 40), false);
        flyThrough.tag = "MainCamera";
        flyThrough.AddComponent<Camera>();
        controller.cameraFlyThrough = flyThrough;
        controller.canvas = Make("Taunt Canvas", level.root, default(Vector3), false);
        Text("Taunt Text", controller.canvas, "NOBODY LEAVES THIS VAULT ALIVE");
        GameObject bossBody = Make("Boss Body", boss, At(0, 1, 0));
        // The boss's body and head are told apart by the Boss and Boss_Head tags, not the Target
        // and Head tags of enemy bones.
        bossBody.tag = "Boss";
        bossBody.layer = targetLayer;
        bossBody.AddComponent<BoxCollider>().size = At(0.8f, 1.6f, 0.5f);
        GameObject bossHead = Make("Boss Head", boss, At(0, 2.1f, 0));
        bossHead.tag = "Boss_Head";
        bossHead.layer = targetLayer;
        bossHead.AddComponent<SphereCollider>().radius = 0.3f;
        level.targets.Add(boss);
    }

    // The canvas with GameUIManager, its floating-text pool and every panel it shows.
    static GameUIManager Canvas(GameObject root, GameObject popup)
    {
        GameObject canvas = Make("Canvas", root);
        canvas.AddComponent<AudioSource>();
        // The canvas pools ten copies of the popup prefab.
        ObjectPooler texts = canvas.AddComponent<ObjectPooler>();
        texts.objectToPool = popup;
        texts.amountToPool = 10;
        GameUIManager ui = canvas.AddComponent<GameUIManager>();
        ui.canvas = canvas;
        ui.coinCollect = Clip("coin", 0.05f);
        ui.clickSound = Clip("click");
        ui.headShotSound = Clip("headshot");

        // Index 0 is the body crosshair, 1 the head and 2 the shooting one; only the body starts
        // enabled.
        ui.crosshair = new[] { Image("Crosshair Body", canvas), Image("Crosshair Head", canvas), Image("Crosshair Shooting", canvas) };
        ui.crosshair[1].enabled = false;
        ui.crosshair[2].enabled = false;
        ui.health_bar = Image("Health Fill", canvas);
        ui.txt_health_percentage = Text("Health Text", canvas, "100%");
        ui.txt_clip_size = Text("Clip Text", canvas);
        ui.timer_text = Text("Timer Text", canvas);
        ui.bomb_count_text = Text("Bomb Count Text", canvas);
        ui.headshot_medal = Text("Headshot Medal", canvas, "HEADSHOT").gameObject;
        ui.headshot_medal.SetActive(false);
        ui.player_hurt_panel = Panel("Hurt Panel", canvas);
        ui.blood_effect_image = Make("Blood Panel", canvas, default(Vector3), false);

        GameObject hud = Make("Controls", canvas);
        // Shoot has no click listener and fires through its press and release events, so the hold
        // command drives it and a click does nothing.
        PressButton shoot = Button("Shoot", hud, null).gameObject.AddComponent<PressButton>();
        shoot.onDown.AddListener(ui.OnShootDown);
        shoot.onUp.AddListener(ui.OnShootUp);
        Button("Reload", hud, ui.Reload);
        Button("Pause", hud, ui.Pause);

        // The tutorial's animator shows the aim step, then the shoot step.
        GameObject tutorial = Make("Tutorial Panel", canvas, default(Vector3), false);
        tutorial.AddComponent<Animator>();
        GameObject aimStep = Make("Aim Step", tutorial);
        GameObject shootStep = Make("Shoot Step", tutorial, default(Vector3), false);
        Text("Aim Text", aimStep, "DRAG TO AIM AT THE ENEMY");
        // Next calls ShowShootTutorial and also swaps the visible step itself.
        Button("Next", aimStep, () => { ui.ShowShootTutorial(); aimStep.SetActive(false); shootStep.SetActive(true); });
        Text("Shoot Text", shootStep, "HOLD SHOOT TO FIRE");
        Button("Got It", shootStep, ui.DeactivateTutorial);
        ui.tutorial_panel = tutorial;

        GameObject pause = Panel("Pause Panel", canvas);
        Button("Resume", pause, ui.Resume);
        Button("Restart", pause, ui.Restart);
        Button("Home", pause, ui.SelectionScene);
        ui.pause_panel = pause;

        GameObject complete = Panel("Level Complete Panel", canvas);
        Text("Complete Title", complete, "MISSION COMPLETE");
        ui.stars_fill = Image("Stars Fill", complete, 0f);
        ui.coins_text = Text("Coins Text", complete);
        ui.level_complete_button = Make("Complete Bar", complete, default(Vector3), false);
        Button("Home", ui.level_complete_button, ui.SelectionScene);
        Button("Restart", ui.level_complete_button, ui.Restart);
        ui.level_complete_panel = complete;

        // Child 2 of the failed panel is the picture that says why.
        GameObject failed = Panel("Level Failed Panel", canvas);
        Text("Failed Title", failed, "MISSION FAILED");
        ui.level_failed_button = Make("Failed Bar", failed, default(Vector3), false);
        Button("Home", ui.level_failed_button, ui.SelectionScene);
        Button("Restart", ui.level_failed_button, ui.Restart);
        // Being added after the title and the bar is what makes the picture child 2.
        Image("Fail Picture", failed);
        // Index 0 is the civilian-shot sprite and index 1 the player-dead one.
        Set(ui, "level_fail_sprite", new[] { Sprite("civilian shot"), Sprite("player dead") });
        ui.level_failed_panel = failed;

        // The out arguments write the text, throbber and picture fields of ui directly.
        ui.loading_panel = LoadingPanel(canvas, out ui.loading_random_text, out ui.loading_throbber, out ui.loadingImages);
        return ui;
    }
}
