/*
 * Drives the in-level interface: one static instance receives calls from gameplay scripts to
 * update the crosshair, ammo, health and headshot feedback, and it shows the tutorial, pause,
 * level-complete, level-failed and loading panels. Panels appear through FadeIn coroutines that
 * raise a CanvasGroup alpha in 0.1 steps. Pausing, the failed panel's bottom bar and the coin
 * counter finish by setting Time.timeScale to 0, so Resume, Restart and SelectionScene put it back
 * to 1 before doing anything that waits on time. Start reads GunScript.instance and
 * DataManager.instance, so both must exist by then. On completion, headshots, kills and health
 * become coins and stars, which go to DataManager and are then counted up on screen.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameUIManager : MonoBehaviour {
    //Singleton
    public static GameUIManager instance;

    [Header("Sound Clip")]
    //Sound Clip
    public AudioClip coinCollect;
    public AudioClip clickSound;
    public AudioClip headShotSound;

    public GameObject canvas;

    [Header("Gameplay")]
    //Gamplay
    public GameObject player_hurt_panel;
    /// <summary>
    /// Index 0 is the default crosshair, index 1 the one shown over a head-type part, and index 2
    /// the firing indicator toggled by Shooting, so the array needs at least three entries.
    /// </summary>
    public Image[] crosshair;

    //PlayerHealth UI
    public Image health_bar;
    public TextMeshProUGUI txt_health_percentage;

    //Gun UI
    public TextMeshProUGUI txt_clip_size;

    //Countdown Timer
    public TextMeshProUGUI timer_text;

    //Bomb count
    public TextMeshProUGUI bomb_count_text;

    //Headshot medal
    public GameObject headshot_medal;

    [Header("Level Pause")]
    //Tutotial
    public GameObject tutorial_panel;


    [Header("Level Pause")]
    //Level Pause
    public GameObject pause_panel;

    [Header("Level Complete")]
    //Level Complete
    public GameObject level_complete_panel;
    public GameObject level_complete_button;
    public Image stars_fill;
    public TextMeshProUGUI coins_text;

    [Header("Level Failed")]
    //Level Failed
    public GameObject level_failed_panel;
    public GameObject level_failed_button;
    public GameObject blood_effect_image;
    /// <summary>
    /// Index 0 is shown when a civilian was killed, and index 1 for any other failure.
    /// </summary>
    [SerializeField] private Sprite[] level_fail_sprite;

    [Header("Loading Screen")]
    //Loading Screen
    public GameObject loading_panel;
    public TextMeshProUGUI loading_random_text;
    public Image loading_throbber;
    /// <summary>
    /// Indexed by the same 0-3 roll that picks from DataManager.loadingText, so it needs at least
    /// four entries.
    /// </summary>
    public GameObject[] loadingImages;
 
    private GunScript gunScript;
    private DataManager dataManager;
    private AudioSource audioSrc;
    private ObjectPooler objectPooler;
    /// <summary>
    /// Handle of the running ShowHeadshotMedal coroutine, kept so that a new headshot can stop it
    /// and restart the medal's half-second display.
    /// </summary>
    private Coroutine last_routine = null;
    private bool tutorialActive;
    private bool aimTutorialActive;
    private bool shootTutorialActive;
    private bool is_routine_running;
    private bool isPaused = false;
    private int maxCoins;
    /// <summary>
    /// Coin value currently shown by CoinsCounter; it starts at 0 and climbs in steps of 10 toward
    /// maxCoins.
    /// </summary>
    private int counter = 0;
    private int coinSoundCounter = 0;
    private int headshotCount = 0;
    private Animator tutorialAnimator;

    private AsyncOperation async;

    private int rnd;

    /// <summary>
    /// The row is DataManager.CurrentLevel, counted from zero, so that value must stay within 0-12.
    /// Column 0 is the headshot threshold and column 1 the health threshold, and each one met earns
    /// an extra star.
    /// </summary>
    int[,] objectives = {
        { 1, 40 },   // Level 1 -> 1 headshot at least and health over or equal 40
        { 1, 45 },  //Level 2 -> 1 headshot at least and health over or equal 45
        { 2, 50 },  //Level 3 -> 2 headshots at least and health over or equal 50
        { 2, 60 },  //Level 4 -> 2 headshots at least and health over or equal 60
        { 3, 70 },  //Level 5 -> 3 headshots at least and health over or equal 70
        { 3, 70 },  //Level 6 -> 3 headshots at least and health over or equal 70
        { 3, 70 },  //Level 7 -> 3 headshots at least and health over or equal 70
        { 4, 70 },  //Level 8 -> 4 headshots at least and health over or equal 70
        { 4, 70 },  //Level 9 -> 4 headshots at least and health over or equal 70
        { 5, 80 },  //Level 10 -> 5 headshots at least and health over or equal 80
        { 5, 80 },  //Level 11 -> 5 headshots at least and health over or equal 80
        { 5, 80 },   //Level 12 -> 5 headshots at least and health over or equal 80 
        {0,0}    //Level 13(boss)
    };

    private string floatingTextTag = "FloatingText";

    private float delayInCounter = 0.01f;

    System.Random randomObj = new System.Random();

    public bool TutorialActive {
        get {
            return tutorialActive;
        }
    }

    public bool AimTutorialActive {
        get {
            return aimTutorialActive;
        }
        // Only false is accepted and true is ignored, so outside code can end the aim step but
        // only ShowTutorial starts it.
        set {
            if(!value) aimTutorialActive = value;
        }
    }

    public bool ShootTutorialActive {
        get {
            return shootTutorialActive;
        }
        // Same rule as the aim flag: only ShowShootTutorial can turn this on.
        set {
            if(!value) shootTutorialActive = value;
        }
    }

    void Awake () {
        //Setting the instance
        instance = this;

        //Making sure the audiolistener volume is not zero
        if(AudioListener.volume == 0) AudioListener.volume = 1;
    }

    // Use this for initialization
    void Start () {
        //Getting the Animator
        tutorialAnimator = tutorial_panel.GetComponent<Animator>();

        //Assigning variables to global
        dataManager = DataManager.instance;
        audioSrc = GetComponent<AudioSource>();
        gunScript = GunScript.instance;
        objectPooler = GetComponent<ObjectPooler>();

        //Setting the Gun Ui
        UpdateClipSize(gunScript.maxAmmo);

        //Checking if we need to show the tutorial
        if(PlayerPrefs.GetInt("tutorial") == 0) {
            // GetInt returns 0 both for a stored 0 and for a missing key, so the tutorial runs
            // until DeactivateTutorial writes 1.
            ShowTutorial();
        }

        //Updating the destination indicator
        else {
            DestinationController.instance.UpdateDestination();
        }

        // Starts the default crosshair at the enlarged 1.5 scale that EnemyInSight uses when
        // nothing is in view.
        crosshair[0].transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
    }

    /// <summary>
    /// Takes a pooled object tagged FloatingText, parents it to the canvas and places it at the
    /// world point's screen position. It is activated only after its text is set.
    /// </summary>
    public void CreateFloatingText(string text, Vector3 location) {
        //Getting the Object from the pool
        GameObject floatTextObj = objectPooler.GetPooledObject(floatingTextTag);

        //Converting the 2D World position to Screen Space position
        Vector2 screenPos = Camera.main.WorldToScreenPoint(location);

        //Setting the parent etc
        floatTextObj.transform.SetParent(canvas.transform, false);
        floatTextObj.transform.position = screenPos;

        //Setting text
        floatTextObj.GetComponent<FloatingText>().SetText(text);

        floatTextObj.SetActive(true);
    }

    void ShowTutorial() {
        tutorialActive = true;
        aimTutorialActive = true;
        tutorial_panel.SetActive(true);
    }

    /// <summary>
    /// Second tutorial step: the aim step ends and the tutorial panel's Animator is triggered into
    /// its shoot animation.
    /// </summary>
    public void ShowShootTutorial() {
        aimTutorialActive = false;
        shootTutorialActive = true;

        tutorialAnimator.SetTrigger("shoot_tutorial");
    }

    /// <summary>
    /// Recording 1 in PlayerPrefs makes Start skip the tutorial next time. The destination
    /// indicator is updated here because Start skipped that update while the tutorial was showing.
    /// </summary>
    public void DeactivateTutorial() {
        shootTutorialActive = false;
        tutorialActive = false;
        tutorial_panel.SetActive(false);
        PlayerPrefs.SetInt("tutorial", 1);
        DestinationController.instance.UpdateDestination();
    }

    public void ShowBloodEffect() {
        blood_effect_image.SetActive(true);
    }

    /// <summary>
    /// state says whether the sight ray hit anything and head whether it hit a head-type part. A
    /// body hit shows crosshair 0 at normal size, a head hit swaps to crosshair 1, and no hit
    /// restores crosshair 0 at 1.5 scale.
    /// </summary>
    public void EnemyInSight(bool state,bool head) {
        if(state) { //If the player see any enemy the crosshair will be different
            if (head) {
                crosshair[0].enabled = false;
                crosshair[1].enabled = true;
            }
            else {
                crosshair[0].enabled = true;
                crosshair[0].transform.localScale = Vector3.one;
                crosshair[1].enabled = false;
            }
        }
        else {            
            crosshair[0].enabled = true;
            crosshair[0].transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

            crosshair[1].enabled = false;
        }
    }

    public void Shooting(bool state) {
        crosshair[2].enabled = state;
    }

    /// <summary>
    /// The click sound is started before the listener volume drops to 0. FadeIn with pause set
    /// freezes time only after the panel reaches full alpha, so play continues for up to ten 0.02s
    /// steps.
    /// </summary>
    public void Pause() {
        isPaused = true;
        dataManager.ShowAd(4, 1);
        ClickSound();
        StartCoroutine(FadeIn(pause_panel, true));
        AudioListener.volume = 0;
    }

    /// <summary>
    /// Hides the panel at once without fading, and its CanvasGroup alpha stays at 1.
    /// </summary>
    public void Resume() {
        isPaused = false;
        AudioListener.volume = 1;
        Time.timeScale = 1;
        ClickSound();
        pause_panel.SetActive(false);
    }

    /// <summary>
    /// Time scale must be 1 before LoadLevel runs, because its FadeIn waits on scaled time.
    /// </summary>
    public void Restart() {
        AudioListener.volume = 1;
        Time.timeScale = 1;
        ClickSound();
        StartCoroutine(LoadLevel(SceneManager.GetActiveScene().buildIndex));
    }

    /// <summary>
    /// A level quit is reported only when leaving from the pause menu. CurrentLevel counts from
    /// zero, hence the +1, and build index 0 is loaded.
    /// </summary>
    public void SelectionScene() {
        if(isPaused)
            MyAnalytics.LevelQuit(dataManager.CurrentLevel + 1);
        ClickSound();
        Time.timeScale = 1;
        StartCoroutine(LoadLevel(0));
    }


    public void ShowLevelCompletePanel(float health,int enemiesKill) {
        dataManager.ShowAd(2, 1);

        //Analysts
        MyAnalytics.LevelComplete(dataManager.CurrentLevel + 1);

        //Calculating coins
        int value = 0;
        // Example: CurrentLevel 2 with 5 kills and 3 headshots gives 200 + 50 + 15 = 265. The
        // level at index 0 gets a base of 100 instead of 0.
        if (dataManager.CurrentLevel != 0)
            value = (dataManager.CurrentLevel * 100) + (enemiesKill * 10);
        else
            value = 100 + (enemiesKill * 10);
        value += headshotCount * 5;
        maxCoins = value;

        //Stars logic
        int stars = 1;
        // headshotCount is this class's own tally from HeadshotMedal. For example, level index 2
        // needs 2 headshots and health of at least 50 for the two extra stars.
        if (headshotCount >= objectives[dataManager.CurrentLevel, 0]) stars += 1;
        if (health >= objectives[dataManager.CurrentLevel, 1]) stars += 1;
        // Level indices 3, 7 and 12 always award three stars, whatever the objectives say.
        if (dataManager.CurrentLevel == 3 || dataManager.CurrentLevel == 7 || dataManager.CurrentLevel == 12) stars = 3;

        //Stars Setup
        if(stars == 3) stars_fill.fillAmount = 0f;
        else if(stars == 2) stars_fill.fillAmount = .45f;
        else if(stars == 1) stars_fill.fillAmount = .6f;

        // The fill amounts set above fall as stars rise: 0.6 for one star, 0.45 for two and 0 for
        // three.
        StartCoroutine(FadeIn(level_complete_panel));

        // maxCoins is assigned before this call and before CoinsCounter, which counts up to it.
        // Health is rounded to an int for storage.
        dataManager.UpdatePlayerData(Mathf.RoundToInt(health), stars, maxCoins,headshotCount,enemiesKill,true);

        StartCoroutine(CoinsCounter());
    }

    public void ShowLevelCompleteButton() {
        level_complete_button.SetActive(true);
    }

    /// <summary>
    /// Child 2 of the failed panel must carry the Image whose sprite shows the failure reason.
    /// </summary>
    public void ShowLevelFailedPanel() {
        if(LevelManager.instance.killedCivilian) {
            level_failed_panel.transform.GetChild(2).GetComponent<Image>().sprite = level_fail_sprite[0];
        }
        else {
            level_failed_panel.transform.GetChild(2).GetComponent<Image>().sprite = level_fail_sprite[1];
        }

        AudioListener.volume = 0;
        dataManager.ShowAd(3, 1);

        //Analysts
        MyAnalytics.LevelFail(dataManager.CurrentLevel + 1);

        // The fade and the bottom bar run side by side, and the bar coroutine freezes time 1.5s
        // later.
        StartCoroutine(FadeIn(level_failed_panel));
        StartCoroutine(ShowFailedBottomBar());
    }

    public void ShowLevelFailedButton() {
        level_failed_button.SetActive(true);
    }

    /// <summary>
    /// Re-reads GunScript.instance because GunScript.OnEnable can replace it.
    /// </summary>
    public void Reload() {
        gunScript = GunScript.instance;
        if(!gunScript.IsReloading)
            gunScript.ReloadGun();
    }

    public void UpdateClipSize(int amount) {
        txt_clip_size.text = amount.ToString();
    }

    public void ShowLevelObjective(string[] objectives) {
        
    }

    /// <summary>
    /// If a previous medal coroutine is still running it is stopped first, so a quick second
    /// headshot keeps the medal visible for a fresh 0.5s.
    /// </summary>
    public void HeadshotMedal() {
        headshotCount++;
        audioSrc.PlayOneShot(headShotSound);
        if(is_routine_running) {
            StopCoroutine(last_routine);
            last_routine = StartCoroutine("ShowHeadshotMedal");
        }
        else {
            last_routine = StartCoroutine("ShowHeadshotMedal");
        }
    }

    /// <summary>
    /// Only raises GunScript.IsShooting; the fire-rate timing and the shots themselves happen in
    /// GunScript.FixedUpdate.
    /// </summary>
    public void OnShootDown() {
        if(gunScript != GunScript.instance) {
            gunScript = GunScript.instance;
        }

        print("shooting");

        if(!gunScript.IsShooting) {
            gunScript.IsShooting = true;
        }
    }
    
    public void OnShootUp() {
        if(gunScript != GunScript.instance) {
            gunScript = GunScript.instance;
        }

        if(gunScript.IsShooting) {
            gunScript.IsShooting = false;
        }
    }


    /// <summary>
    /// Next(0, 4) yields 0-3, so each call flashes the hurt panel toward an alpha of 0.25, 0.5,
    /// 0.75 or 0.1 before it fades out. Values above 100 still flash the panel but leave the bar
    /// and text unchanged. Example: 67.3 gives a fill of 0.673, rounded to 0.67.
    /// </summary>
    public void HealthBarUpdate(float current_health) {

        float value = 0;
        rnd = randomObj.Next(0, 4);

        switch(rnd) {
            case 0:
                value = .25f;
                break;
            case 1:
                value = .50f;
                break;
            case 2:
                value = .75f;
                break;
            case 3:
                value = .10f;
                break;
        }

        StartCoroutine(FadeIn(player_hurt_panel, value));
        if(current_health> 100f) {
            return;
        }
        txt_health_percentage.text = current_health + "%";
        float fill = current_health/100;
        health_bar.fillAmount = (float)Math.Round(fill, 2);
    }

    private void DeactivatePlayerHurt() {
        player_hurt_panel.SetActive(false);
    }

    private void ClickSound() {
        audioSrc.PlayOneShot(clickSound);
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the bar appears 1.5s after the failure as long as time
    /// is still running, and then the game freezes.
    /// </summary>
    private IEnumerator ShowFailedBottomBar() {
        yield return new WaitForSeconds(1.5f);
        level_failed_button.SetActive(true);
        Time.timeScale = 0;
    }

    private IEnumerator ShowHeadshotMedal() {
        is_routine_running = true;

        headshot_medal.SetActive(true);
        yield return new WaitForSeconds(.5f);
        headshot_medal.SetActive(false);

        is_routine_running = false;
    }

    /// <summary>
    /// Adds 10 per step with a coin sound each time, then writes the exact maxCoins, because 265
    /// would otherwise end on 270. The loop relies on time still running, since its waits use
    /// scaled time.
    /// </summary>
    IEnumerator CoinsCounter() {
        yield return new WaitForSeconds(.5f);

        while(counter < maxCoins) {
            counter += 10;
            coinSoundCounter++;
            audioSrc.PlayOneShot(coinCollect);
            coinSoundCounter = 0;
            coins_text.text = counter.ToString();
            yield return new WaitForSeconds(delayInCounter);
        }

        coins_text.text = maxCoins.ToString();
        level_complete_button.SetActive(true);
        Time.timeScale = 0;
        yield return null;
    }

    IEnumerator LoadLevel(int i) {

        //Show Ad
        dataManager.ShowAd(6);

        // One roll picks both the loading text and the loading image.
        rnd = randomObj.Next(0, 4);
        loading_random_text.text = dataManager.loadingText[rnd];
        loadingImages[rnd].SetActive(true);

        StartCoroutine(FadeIn(loading_panel));

        async = SceneManager.LoadSceneAsync(i);
        // Holding activation lets the throbber keep filling while the scene is loaded in the
        // background.
        async.allowSceneActivation = false;

        while(!async.isDone) {
            loading_throbber.fillAmount = async.progress;


            // Unity reports progress 0.9 once loading is finished and only activation is pending,
            // so at that point the throbber is filled and the scene is allowed to switch.
            if(async.progress == .9f) {
                loading_throbber.fillAmount = 1;
                async.allowSceneActivation = true;
            }
            yield return null;
        }

        yield return null;
    }

    /// <summary>
    /// Raises alpha by 0.1 every 0.02s until it reaches 1, so the object needs a CanvasGroup. If
    /// alpha is already 1, the loop never runs.
    /// </summary>
    IEnumerator FadeIn(GameObject obj) {
        obj.SetActive(true);
        CanvasGroup fadeInGroup = obj.GetComponent<CanvasGroup>();
        while(fadeInGroup.alpha < 1) {
            fadeInGroup.alpha += .1f;
            yield return new WaitForSeconds(.02f);
        }
    }

    /// <summary>
    /// Stops at the first step at or above fadeAmount; for 0.25 the steps are 0.1, 0.2 and 0.3. It
    /// then fades player_hurt_panel out, whatever obj was.
    /// </summary>
    IEnumerator FadeIn(GameObject obj, float fadeAmount) {
        obj.SetActive(true);
        CanvasGroup fadeInGroup = obj.GetComponent<CanvasGroup>();
        while(fadeInGroup.alpha < fadeAmount) {
            fadeInGroup.alpha += .1f;
            yield return new WaitForSeconds(.02f);
        }

        StartCoroutine(FadeOut(player_hurt_panel));
    }

    /// <summary>
    /// With pause false this behaves like the plain FadeIn; with pause true it freezes time once
    /// the panel is fully visible.
    /// </summary>
    IEnumerator FadeIn(GameObject obj,bool pause) {
        obj.SetActive(true);
        CanvasGroup fadeInGroup = obj.GetComponent<CanvasGroup>();
        while(fadeInGroup.alpha < 1) {
            fadeInGroup.alpha += .1f;
            yield return new WaitForSeconds(.02f);
        }
        if(pause)
            Time.timeScale = 0;
    }

    /// <summary>
    /// Lowers alpha 0.1 every 0.02s until it reaches 0 or below, then deactivates the object.
    /// </summary>
    IEnumerator FadeOut(GameObject obj) {
        CanvasGroup fadeOutGroup = obj.GetComponent<CanvasGroup>();
        while(fadeOutGroup.alpha > 0) {
            fadeOutGroup.alpha -= .1f;
            yield return new WaitForSeconds(.02f);
        }
        obj.SetActive(false);
    }
}
