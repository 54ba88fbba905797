/*
 * Tracks one level's progress as a LevelStatus and decides when it ends. ActivateTargets switches
 * enemy waves on and TargetDown counts them down: the level's last kill completes it, while
 * emptying a wave sets Clear after a two-second delay. In survival mode Update also runs a
 * countdown that fails the level if it expires with bombs left, and BombDiffused completes the
 * level once three bombs are defused. Player death, a shot civilian and the timer all end in
 * GameUIManager's failed panel, and success ends in its complete panel.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public enum LevelStatus {
    Start,Spawned,Clear,Complete,Failed,WaveClear
}

public class LevelManager : MonoBehaviour {

    //LevelManager Instance
    public static LevelManager instance;

    //Mode state
    public bool survivalMode;
    public bool bossMode;
    public bool patrolingMode;

    //Time left
    public float timeLeft = 180;

    //number of bombs to get deactive
    int numberOfBombs = 3;

    //Sound clips
    [Header("Sound tracks")]
    public AudioClip victory;
    public AudioClip failure;

    //Round Variables
    [SerializeField] private GameObject civilian;
    [SerializeField] private int civilianActivationWaypoint;
    public GameObject[] targets;
    private CivilianController civilianController;
    [HideInInspector]
    public bool killedCivilian;

    //Get Components
    PlayerHealth playerHealth;
    GameManager gameManager;
    GameUIManager gameUIManager;
    LevelStatus currentLevelStatus;
    AudioSource audioSrc;

    [SerializeField] private GameObject explosionEffect; 
    //Private Variables
    int currentTarget;
    int activeTargets;
    int totalTargets;
    /// <summary>
    /// A wave clear waits 1/clearRate seconds, 2s at 0.5, before the status becomes Clear.
    /// </summary>
    float clearRate = .5f;

    //Local Variables
    float health;
    int coin;
    int star;
    int headshot;
    int targetDownCount;

    //Properties
    public LevelStatus CurrentLevelStatus {
        get {
            return currentLevelStatus;
        }
        set {
            currentLevelStatus = value;
        }
    }

    //Time Variables
    float minutes;
    float seconds;
    float delayInClear;

    //Condiotn
    bool clearTheLevel;
    bool stop;
    public float Seconds
    {
        get
        {
            return seconds;
        }
    }

    //DataManager
    DataManager dataManager;

    private void Awake() {
        instance = this;
    }

    // Use this for initialization
    void Start () {
        playerHealth = PlayerHealth.instance;
        dataManager = DataManager.instance;
        gameUIManager = GameUIManager.instance;
        gameManager = GameManager.instance;
        audioSrc = GetComponent<AudioSource>();
        currentLevelStatus = LevelStatus.Start;
        totalTargets = targets.Length;
    }
	
	// Update is called once per frame
	void Update () {
        if(survivalMode) { //Survival Cod
            if(stop)
                return;
            timeLeft -= Time.deltaTime;
            // Example: a timeLeft of 125.4 shows 2:5, since seconds are not zero-padded. Once
            // timeLeft goes negative, Floor makes minutes -1.
            minutes = Mathf.Floor(timeLeft / 60);
            seconds = Mathf.Floor(timeLeft % 60);
            if(seconds > 59)
                seconds = 59;
            // Fails only while bombs remain. stop freezes the timer, and the failed panel follows
            // one second after the explosion.
            if(minutes < 0 && numberOfBombs > 0) {
                stop = true;
                minutes = 0;
                seconds = 0;
                explosionEffect.SetActive(true);
                Invoke("LevelFailRoutine", 1.0f);
            }

            gameUIManager.timer_text.text = minutes + ":" + seconds;
        }

        // delayInClear was set by TargetDown when the wave emptied, so this fires once, 2s after
        // that kill.
        if(clearTheLevel && Time.time >= delayInClear) {
            delayInClear = Time.time + 1f / clearRate;
            clearTheLevel = false;
            currentLevelStatus = LevelStatus.Clear;
        }
    }

    public void CheckAndActivateCivilian(int waypoint) {
        // The civilian appears one second after the player reaches the configured waypoint.
        if(waypoint == civilianActivationWaypoint) {
            Invoke("ActivateCivilian", 1.0f);
        }
    }

    //Killing the civilian
    public void KillCivilian() {
        killedCivilian = true;
        gameUIManager.ShowBloodEffect();
        Invoke("LevelFailRoutine", 1.0f);
    }

    //Activating targets
    public void ActivateTargets(int targetCount) {
        // Boss and patrol modes treat a count of 0 as their opening wave: targets 0-3 or 0-1 are
        // sent at the player 0.5s apart, and the count becomes 4 or 2 for the loop below. In boss
        // mode a later count of 1 turns on targets[4].
        if(bossMode && targetCount == 0) {
            StartCoroutine(ActivateLootingTerrorists());
            targetCount = 4;
        }
        else if(patrolingMode && targetCount == 0) {
            StartCoroutine(ActivatePatrolingTerrorists());
            targetCount = 2;
        }
        else if(bossMode && targetCount == 1) {
            targets[4].SetActive(true);
        }
        for(int i = 0; i < targetCount; i++) {
            targets[currentTarget + i].SetActive(true);
        }
        // currentTarget moves past this wave so the next wave starts with the following target.
        // activeTargets is replaced by this wave's count rather than added to.
        currentTarget += targetCount;
        activeTargets = targetCount;
        currentLevelStatus = LevelStatus.Spawned;
    }

    //Player Dead
    public void PlayerDead() {
        // Setting stop freezes the survival timer. The death sequence shows the failed panel 2s
        // later.
        audioSrc.clip = failure;
        audioSrc.Play();
        gameManager.PlayerDead();
        currentLevelStatus = LevelStatus.Failed;
        stop = true;
        gameManager.PlayerDead();
        StartCoroutine(PlayerDeadRoutine());
    }

    //Terrorist Down
    public void TargetDown() {
        // totalTargets counts the whole level and activeTargets only the current wave. Example:
        // with waves of 2 and 3, totalTargets starts at 5; the second kill empties the first wave
        // and schedules Clear, and the fifth completes the level.
        targetDownCount++;
        totalTargets--;
        if(totalTargets == 0) {
            audioSrc.clip = victory;
            audioSrc.Play();
            currentLevelStatus = LevelStatus.Complete;
            StartCoroutine(LevelComplete());
        }

        activeTargets--;
        print("active targets = " + activeTargets);
        // No wave clear follows the level's last kill, so the status stays Complete.
        if(activeTargets == 0 && currentLevelStatus != LevelStatus.Complete) {
            print("wave clear");
            delayInClear = Time.time + 1f / clearRate;
            clearTheLevel = true;
        }
    }

    public void BombDiffused() {
        // stop also halts the survival timer, so it cannot fail the level after all bombs are
        // defused.
        numberOfBombs--;
        if(numberOfBombs == 0) {
            stop = true;
            audioSrc.clip = victory;
            audioSrc.Play();
            currentLevelStatus = LevelStatus.Complete;
            StartCoroutine(LevelComplete());
        }
    }

    //Activate civilian
    private void ActivateCivilian() {
        if(civilian != null) {
            civilian.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the blood overlay shown by KillCivilian before the failed panel appears.
    /// </summary>
    private void LevelFailRoutine() {
        gameUIManager.blood_effect_image.SetActive(false);
        gameUIManager.ShowLevelFailedPanel();

        coin = 0;
    }
    IEnumerator ActivatePatrolingTerrorists() {
        targets[0].GetComponent<EnemyController>().PlayerReached();
        yield return new WaitForSeconds(.5f);
        targets[1].GetComponent<EnemyController>().PlayerReached();
    }

    IEnumerator ActivateLootingTerrorists() {
        targets[0].GetComponent<EnemyController>().PlayerReached();
        yield return new WaitForSeconds(.5f);
        targets[1].GetComponent<EnemyController>().PlayerReached();
        yield return new WaitForSeconds(.5f);
        targets[2].GetComponent<EnemyController>().PlayerReached();
        yield return new WaitForSeconds(.5f);
        targets[3].GetComponent<EnemyController>().PlayerReached();
    }

    /// <summary>
    /// Waits 2s, then passes the player's remaining health and the kill count to the complete
    /// panel, which works out coins and stars itself.
    /// </summary>
    IEnumerator LevelComplete() {
        yield return new WaitForSeconds(2);
        health = playerHealth.CurrentPlayerHealth;
        headshot = GunScript.instance.TotalHeadshot;
        coin = 100 + (headshot * 10);
        gameUIManager.ShowLevelCompletePanel(health, targetDownCount);
    }

    IEnumerator PlayerDeadRoutine() {
        gameUIManager.ShowBloodEffect();
        yield return new WaitForSeconds(2);
        gameUIManager.ShowLevelFailedPanel();
        health = playerHealth.CurrentPlayerHealth;
        headshot = GunScript.instance.TotalHeadshot;
        coin = 0;
    }

}
