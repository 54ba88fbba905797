/*
 * Drives the menu scene. On start it checks stored consent, reads coins, completed levels,
 * objective progress and the chosen hero from the DataManager singleton, unlocks level buttons,
 * and opens the bank chapter list. Button handlers move between the chapter, level, hero and
 * objective panels using CanvasGroup fade coroutines. Label changes are delayed 0.75 s through
 * Invoke so the objective label's slide_out animation can finish first, and the fields txt and
 * levelSelected carry state between a click and that delayed call. Starting a level shows a
 * loading panel and loads build scene 1 asynchronously, holding activation until progress reaches
 * 0.9.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SelectionUIManager : MonoBehaviour
{
    [Header("Level Selection")]
    public GameObject playbtn;
    public GameObject levelBackground, gdprPanel;
    public Image bankChapterImage;
    public Image[] otherChapterImage;
    [SerializeField]
    GameObject levels_holder;
    public GameObject level_selection_panel, character_update_panel;
    [Range(0f, 10f)]
    public float transitionSpeed;

    [Header("chapter sprites")]
    [SerializeField]
    Sprite[] bank_chapter;

    [Header("Character Selection")]
    public GameObject[] character_stats;
    public GameObject character_selection_panel,  no_coins_panel;
    public GameObject btn_select, btn_buy;
    public TextMeshProUGUI btn_buy_text;
    /// <summary>
    /// Prices are looked up with hero number minus one, so hero 1 costs 1000 and hero 2 costs
    /// 10000.
    /// </summary>
    int[] character_price = {1000, 10000};

    [Header("Levels Objectives")]
    public TextMeshProUGUI mission_objective_text;
    public TextMeshProUGUI mission_title_text;
    public GameObject level_objective_panel;
    public GameObject[] mission_number;
    public TextMeshProUGUI[] objective_text;

    [Header("Heroes")]
    public GameObject[] characters;

    [Header("Side Bar")]
    public TextMeshProUGUI coinsText;

    [Header("Levels")]  
    public Sprite[] levelSprites;
    public GameObject[] levels;
    [SerializeField]
    GameObject[] levelCompleteObjects;
    /// <summary>
    /// There is one row per level index 0 to 12. Column 0 is the headshot minimum and column 1 the
    /// health percent shown by ShowLevelObjective, so level index 4 reads 3 headshots and 70%. The
    /// last row is zero because level 12 replaces that text.
    /// </summary>
    int[,] objectives = new int[,] {{1, 40}, {1, 45},{ 2, 50 }, { 2, 60 }, { 3, 70 },
        { 3, 70 }, { 3, 70 }, { 4, 70 }, { 4, 70 }, { 5, 80 }, { 5, 80 }, { 5, 80 }, {0, 0 } };
    /// <summary>
    /// A value of -1 means no level is picked. LevelSelected compares against this to ignore a
    /// repeat click on the same index.
    /// </summary>
    int levelSelected = -1;

    [Header("Objectives Panel")]
    public GameObject[] keys;
    public Image[] progressBar;

    [Header("Loading Screen")]
    public GameObject loading_panel;
    public TextMeshProUGUI loading_random_text;
    public Image loading_throbber;
    public GameObject[] loadingImages;

    DataManager dataManager;
    int totalCoins,selected_character;

    Animator level_holder_animator;
    /// <summary>
    /// Holds the text staged for the objective label. The delayed ChangeText or ChangeLevelText
    /// writes it after the slide-out, and OnBankChapterClicked compares against it to skip a repeat
    /// slide.
    /// </summary>
    string txt = string.Empty;

    string missionTxt = string.Empty;
    bool heroUpdate;
    /// <summary>
    /// levelHolderState mirrors the level holder animator's isVisible flag and is toggled, so a
    /// second bank chapter click hides the list.
    /// </summary>
    bool levelHolderState, levelTextSlideIn;

    System.Random randomObj = new System.Random();
    int rnd,objectivesComplete;

    AsyncOperation async;

    void Start()
    {
        // DataManager.instance must exist before this Start runs, because every handler below uses
        // this cached reference.
        dataManager = DataManager.instance;

        // Without stored consent, the consent panel is shown and audio is muted. Otherwise the ad
        // service is initialized with the saved consent choice, and muted audio is restored to
        // full volume.
        if (!dataManager.UserConsentState)
        {
            print("user consent not taken.");
            gdprPanel.SetActive(true);
            AudioListener.volume = 0;
        }
        else
        {
            ConsoliAds.Instance.initialize(dataManager.GDPRConsent);

            if (AudioListener.volume == 0)
            {
                AudioListener.volume = 1;
            }
        }
        
        level_holder_animator = levels_holder.GetComponent<Animator>();
    

        

        totalCoins = dataManager.TotalCoins;
      

        // SetLevelSelection runs before OnBankChapterClicked, so buttons, coins and hero are ready
        // when the list first appears. Because levelHolderState starts false, that first click
        // makes the list visible.
        SetLevelSelection();

        dataManager.ShowAd(0);
        OnBankChapterClicked();
    }

    public void OnOtherChapters(int index)
    {
        levelSelected = -1;
        // Cancels any pending level label so it cannot overwrite the locked-chapter text once its
        // delay elapses.
        CancelInvoke("ChangeLevelText");
        // Turns off child 0 on every chapter image except the one at index.
        for (int i = 0; i < otherChapterImage.Length; i++)
        {
            if (i != index)
                otherChapterImage[i].transform.GetChild(0).gameObject.SetActive(false);
        }

        playbtn.SetActive(false);
        mission_objective_text.GetComponent<Animator>().SetTrigger("slide_out");

        // Fewer than 13 completed levels means the bank chapter is unfinished.
        if (dataManager.UnlockedLevels < 13)
        {
            mission_title_text.text = "LOCKED MISSION";
            txt = "COMPLETE BANK ROBBERY MISSION";
            // ChangeText fires 0.75 s later, after the slide_out trigger above has moved the old
            // text away.
            Invoke("ChangeText", .75f);

        }
        else
        {
            mission_title_text.text = "LOCKED MISSION";
            txt = "COMING SOON ..";
            Invoke("ChangeText", .75f);
        }

        dataManager.ClickSound();
        
        // Sprite 0 of bank_chapter is the unselected look; OnBankChapterClicked sets sprite 1.
        bankChapterImage.sprite = bank_chapter[0];
        levelBackground.SetActive(false);

        // The level list is hidden only when it is showing, which keeps levelHolderState in step
        // with the animator.
        if (levelHolderState)
        {
            levelHolderState = !levelHolderState;
            level_holder_animator.SetBool("isVisible", levelHolderState);
        }
    }

    public void OnBankChapterClicked()
    {
        levelSelected = -1;
        CancelInvoke("ChangeLevelText");
        if (mission_title_text.text != "BANK ROBBERY")
        {
            mission_title_text.text = "BANK ROBBERY";
           

        }
        // Skipping when txt already reads SELECT LEVEL avoids replaying the slide on repeated
        // clicks. After a level was picked, txt holds LEVEL n, so the prompt slides back in.
        if (txt != "SELECT LEVEL")
        {
            mission_objective_text.GetComponent<Animator>().SetTrigger("slide_out");
            txt = "SELECT LEVEL";
            Invoke("ChangeText", .75f);
        }

        for (int i = 0; i < otherChapterImage.Length; i++)
        {
                otherChapterImage[i].transform.GetChild(0).gameObject.SetActive(false);
        }

        dataManager.ClickSound();
        bankChapterImage.sprite = bank_chapter[1];
        levelBackground.SetActive(true);

        

        // Each click flips visibility, so clicking the bank chapter while its list is open closes
        // the list and hides the play button.
        levelHolderState = !levelHolderState;

        
        if (!levelHolderState)
        {
            playbtn.SetActive(false);
        }

        level_holder_animator.SetBool("isVisible", levelHolderState);
    }

    public void RateUs()
    {
        dataManager.ClickSound();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.s8.counter.offense.bank.robbery");
    }

    public void MoreFun()
    {
        dataManager.ClickSound();
        Application.OpenURL("https://play.google.com/store/apps/developer?id=ZALVEVO+Labs+-+Action+Redirected");
    }

    public void HideLevelObjective()
    {
        dataManager.ClickSound();

      
        ShowLoadingScreen();
        StartCoroutine("LoadLevel");

    }

    public void BuyCharacter()
    {
        dataManager.ClickSound();
        // The affordability check reads totalCoins, while the purchase subtracts from
        // DataManager.TotalCoins and shows the result. For example, buying hero 2 for 10000 from
        // 12000 leaves 2000.
        if (totalCoins >= character_price[(selected_character - 1)])
        {
            dataManager.GunUnlocked(selected_character);
            dataManager.TotalCoins = dataManager.TotalCoins - character_price[(selected_character - 1)];
            coinsText.text = dataManager.TotalCoins.ToString();
            btn_buy.SetActive(false);
            btn_select.SetActive(true);
        }
        else
            StartCoroutine(FadeIn(no_coins_panel));

    }

    public void HideNoCoinsPanel()
    {
        dataManager.ClickSound();
        StartCoroutine(FadeOut(no_coins_panel));
    }

    public void ShowCharacterSelection()
    {
        dataManager.ShowAd(1);
        dataManager.ClickSound();

        // Storing hero_update as 1 stops ManageLevels from showing the update panel on later
        // visits.
        if (heroUpdate)
        {
            PlayerPrefs.SetInt("hero_update", 1);
            heroUpdate = false;
            print("deactivating update.");
        }

        StartCoroutine(FadeOut(level_selection_panel));
        StartCoroutine(FadeIn(character_selection_panel));
    }

    public void ShowCharacter(int index)
    {
        dataManager.ClickSound();
        SetCharacter(index);
    }

    void SetCharacter(int index)
    {
        // BuyCharacter and SelectCharacter act on selected_character, so the hero being viewed
        // becomes the one bought or chosen.
        selected_character = index;

        


        // Unlocked heroes get the select button. Locked ones get the buy button, labelled with the
        // price at index minus one.
        if (dataManager.IsGunUnlocked(index))
        {
            btn_select.SetActive(true);
            btn_buy.SetActive(false);
        }
        else
        {
            btn_select.SetActive(false);
            btn_buy_text.text = character_price[(selected_character - 1)].ToString();
            btn_buy.SetActive(true);
        }

        // Shows only the model and stats at index, so character_stats needs at least as many
        // entries as characters.
        for (int i = 0; i < characters.Length; i++)
        {
            if (i == index)
            {
                character_stats[i].SetActive(true);
                characters[i].SetActive(true);
            }
            else
            {
                character_stats[i].SetActive(false);
                characters[i].SetActive(false);
            }
        }
    }

    public void SelectCharacter()
    {
        dataManager.ClickSound();
        // WeaponSwitcher reads this stored value in its Start as the starting child index.
        dataManager.SelectedWeapon = selected_character;

        for (int i = 0; i < characters.Length; i++)
        {
            if (i == selected_character)
            {
                character_stats[i].SetActive(true);
                characters[i].SetActive(true);
            }
            else
            {
                character_stats[i].SetActive(false);
                characters[i].SetActive(false);
            }
        }
        
        ShowLevelSelection();

    }
    /// <summary>
    /// Invoked 0.75 s after LevelSelected. Because it also reveals the play button, leaving the
    /// level list cancels it by name.
    /// </summary>
    void ChangeLevelText()
    {
        dataManager.SlidingSoundEffect();
        mission_objective_text.text = txt;
        playbtn.SetActive(true);
    }

    void ChangeText()
    {
        dataManager.SlidingSoundEffect();
        mission_objective_text.text = txt;
    }
    public void LevelSelected(int i)
    {
        
        // A repeat click on the current level returns early, so the label does not slide out and
        // back.
        if (levelSelected == i)
            return;
        mission_objective_text.GetComponent<Animator>().SetTrigger("slide_out");
        playbtn.SetActive(false);

        levelSelected = i;

        

        dataManager.ClickSound();


        // Indices above 12 still record levelSelected and hide play, but they set no label and no
        // CurrentLevel.
        if (i > 12)
            return;

        

        // Displayed numbers are one-based, so index 0 shows LEVEL 1.
        txt = "LEVEL " + (i + 1);
        Invoke("ChangeLevelText", .75f);

        print("levelSelected = " + levelSelected);
        dataManager.CurrentLevel = i;
    }

    void ShowLoadingScreen()
    {
        dataManager.ShowAd(5);

        // Next's upper bound is exclusive, so any loading tip can be picked. The second draw picks
        // one of loadingImages 0 to 3, so that array needs at least four entries.
        rnd = randomObj.Next(0, dataManager.loadingText.Length);
        loading_random_text.text = dataManager.loadingText[rnd];

        rnd = randomObj.Next(0, 4);
        loadingImages[rnd].SetActive(true);
        StartCoroutine(FadeOut(level_objective_panel));
        StartCoroutine(FadeIn(loading_panel));
    }

    public void ShowLevelObjective()
    {
        
        dataManager.ClickSound();

        // Relies on levelSelected having been set by LevelSelected; ExitLevelObjective hides the
        // same entry.
        mission_number[levelSelected].SetActive(true);

        objective_text[0].text = "Complete the level.";
        // For level index 2, this reads 2 headshots and 50% health.
        objective_text[1].text = "Get at least " + objectives[levelSelected, 0] + " Headshots.";
        objective_text[2].text = "Maintain at least " + objectives[levelSelected, 1] + "% Health.";

        // Special levels hide child icons 2 and 3 of the panel's second child and show their own
        // icon at child 4, 5 or 6; the others show 2 and 3 again and hide 4 to 6.
        for (int icon = 2; icon < 7; icon++)
            level_objective_panel.transform.GetChild(1).transform.GetChild(icon).gameObject.SetActive(icon < 4);
        if (levelSelected == 3)
        {
            objective_text[0].text = "Shoot all bombs before they explode.";
            objective_text[1].text = string.Empty;
            objective_text[2].text = string.Empty;
            level_objective_panel.transform.GetChild(1).transform.GetChild(2).gameObject.SetActive(false);
            level_objective_panel.transform.GetChild(1).transform.GetChild(3).gameObject.SetActive(false);
            level_objective_panel.transform.GetChild(1).transform.GetChild(4).gameObject.SetActive(true);
        }
        else if (levelSelected == 7)
        {
            objective_text[0].text = "Rescue all civilians and do not shoot them.";
            objective_text[1].text = string.Empty;
            objective_text[2].text = string.Empty;
            level_objective_panel.transform.GetChild(1).transform.GetChild(2).gameObject.SetActive(false);
            level_objective_panel.transform.GetChild(1).transform.GetChild(3).gameObject.SetActive(false);
            level_objective_panel.transform.GetChild(1).transform.GetChild(5).gameObject.SetActive(true);
        }
        else if (levelSelected == 12)
        {
            objective_text[0].text = "Secure the vault and kill the boss.";
            objective_text[1].text = string.Empty;
            objective_text[2].text = string.Empty;
            level_objective_panel.transform.GetChild(1).transform.GetChild(2).gameObject.SetActive(false);
            level_objective_panel.transform.GetChild(1).transform.GetChild(3).gameObject.SetActive(false);
            level_objective_panel.transform.GetChild(1).transform.GetChild(6).gameObject.SetActive(true);
        }


        StartCoroutine(FadeIn(level_objective_panel));

        
    }

    public void ExitLevelObjective()
    {

        dataManager.ClickSound();
        mission_number[levelSelected].SetActive(false);
        StartCoroutine(FadeOut(level_objective_panel));
    }

    /// <summary>
    /// Fills one progress bar for each value DataManager returns and shows the matching key when a
    /// value reaches 1. progressBar and keys need at least as many entries as the returned array.
    /// </summary>
    void ObjectivesProgress()
    {
        float[] Percentages = dataManager.ObjectivesCompletion();

        for (int i = 0; i < Percentages.Length; i++)
        {
            progressBar[i].fillAmount = Percentages[i];
            if (Percentages[i] >= 1)
            {
                objectivesComplete++;
                keys[i].SetActive(true);
            }
        }
    }

    void SetLevelSelection()
    {
        // Applies the saved hero first so the matching model, stats and buttons are showing.
        SetCharacter(dataManager.SelectedWeapon);

        
        ObjectivesProgress();

        coinsText.text = totalCoins.ToString();


        ManageLevels();
    }

    void ManageLevels()
    {
        // The loop runs to completedLevel inclusive, so the level after the last completed one is
        // also unlocked.
        int completedLevel = dataManager.UnlockedLevels;

        // The hero update panel appears when more than one level is completed and coins exceed
        // 999, until ShowCharacterSelection stores hero_update.
        if (completedLevel > 1 && dataManager.TotalCoins > 999 && PlayerPrefs.GetInt("hero_update") == 0)
        {
            heroUpdate = true;
            character_update_panel.SetActive(true);
        }

        GameObject starText;
        // With completedLevel 3, buttons 0 to 3 are enabled, 0 to 2 are marked complete, and 3 is
        // open but unmarked. With 13, i reaches 13, which marks button 12 complete because no
        // button 13 exists.
        for (int i = 0; i < (completedLevel + 1); i++)
        {
            if (i < 13)
            {
                // Buttons that are already interactable are skipped, so a later run does not redo
                // their setup.
                if (!levels[i].GetComponent<Button>().IsInteractable())
                {
                    levels[i].GetComponent<Button>().interactable = true;
                    levels[i].transform.GetChild(0).gameObject.SetActive(true);

                    if (i < completedLevel)
                    {
                        levelCompleteObjects[i].SetActive(true);
                        levels[i].transform.GetComponent<Image>().sprite = levelSprites[1];
                    }
                }
            }
            if(i == 13)
            {
                levelCompleteObjects[12].SetActive(true);
                levels[12].transform.GetComponent<Image>().sprite = levelSprites[1];
            }


            if (i < 13)
            {
                // The star label is the first child three levels deep under each button, and it
                // shows the stored star count out of 3.
                starText = levels[i].transform.GetChild(0).transform.GetChild(0).transform.GetChild(0).gameObject;
                starText.GetComponent<TextMeshProUGUI>().text = dataManager.GetLevelDetail(i).star.ToString() + "/3";
            }
        }
    }

    void ShowLevelSelection()
    {
        StartCoroutine(FadeOut(character_selection_panel));
        StartCoroutine(FadeIn(level_selection_panel));

    }


    /// <summary>
    /// Activates the object first so the fade is visible, then raises alpha by 0.1 every 0.02 s, so
    /// going from 0 to 1 takes about ten steps (0.2 s). The object needs a CanvasGroup.
    /// </summary>
    IEnumerator FadeIn(GameObject obj)
    {
        obj.SetActive(true);
        CanvasGroup fadeInGroup = obj.GetComponent<CanvasGroup>();
        while (fadeInGroup.alpha < 1)
        {
            fadeInGroup.alpha += 0.1f;
            yield return new WaitForSeconds(.02f);
        }
    }

    /// <summary>
    /// Lowers alpha the same way and deactivates the object only after alpha reaches 0, so it stays
    /// drawn while fading.
    /// </summary>
    IEnumerator FadeOut(GameObject obj)
    {
        CanvasGroup fadeOutGroup = obj.GetComponent<CanvasGroup>();
        while (fadeOutGroup.alpha > 0)
        {
            fadeOutGroup.alpha -= 0.1f;
            yield return new WaitForSeconds(.02f);
        }
        obj.SetActive(false);
    }

    IEnumerator LoadLevel()
    {
        // Analytics level numbers are one-based.
        MyAnalytics.LevelStart(levelSelected + 1);
        // While allowSceneActivation is false, progress stops at 0.9. Reaching it fills the
        // throbber and lets the scene activate.
        async = SceneManager.LoadSceneAsync(1);
        async.allowSceneActivation = false;
        while (!async.isDone)
        {
            loading_throbber.fillAmount = async.progress;
            if (async.progress == 0.9f)
            {
                loading_throbber.fillAmount = 1;
                async.allowSceneActivation = true;

            }

            // Yields every frame so the throbber updates while loading.
            yield return null;

        }
        yield return null;
    }

}
