/*
 * Drives the menu scene: consent, chapters and level choice, the objectives panel, the character
 * shop, store links and how saved progress comes back. Session.Unlock writes three-star results
 * for the first levels and reopens the menu, and Reopen restarts the run on the same prefs file,
 * so tests can check what a later start shows. Level buttons count from 1, while
 * DataManager.CurrentLevel counts from 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenuShowsCoinsUnlockedLevelsStarsAndObjectives()
    {
        using var s = new Session();
        s.Do("click Accept");
        // Two completed levels show three level buttons, the third one open, with stars and
        // COMPLETED only on the completed ones.
        s.Unlock(2, 500);
        string shown = s.Show();
        Assert.Contains("text Coins Text: 500", shown);
        Assert.Contains("Level 1, Level 2, Level 3, Characters", shown);
        Assert.Contains("text Star Text 2: 3/3", shown);
        Assert.Contains("text Level 2 Done: COMPLETED", shown);
        Assert.DoesNotContain("Level 3 Done", shown);
        Assert.Contains("fill Progress Fill 3: 0.15", shown);
        Assert.NotNull(GameObject.Find("Level List"));
        SelectionUIManager menu = Session.Get<SelectionUIManager>("Canvas");
        // Only the first character is shown by default.
        Assert.True(menu.characters[0].activeSelf);
        Assert.False(menu.characters[1].activeSelf);
    }

    [Fact]
    public void ConsentPanelShowsOnAFirstStartOnlyAndItsAnswerStartsTheAds()
    {
        using var s = new Session();
        // A fresh prefs file means a first start: the consent panel shows and the listener is
        // muted until it is answered.
        Assert.Contains("panels: Consent Panel", s.Show());
        Assert.Equal(0f, AudioListener.volume);
        Assert.Contains("ConsoliAds: initialized, user consent False", s.Do("click Decline"));
        Assert.Equal(1f, AudioListener.volume);
        Assert.DoesNotContain("Consent Panel", s.Show());
        // Once consent is answered, opening Characters shows an interstitial.
        Assert.Contains("ConsoliAds: interstitial for scene 1", s.Do("click Characters"));
    }

    [Fact]
    public void OtherChaptersAreLockedAndTheBankChapterTogglesTheLevelList()
    {
        using var s = new Session();
        // Chapter 2 is locked: it hides Play and the level list and names the mission to complete
        // first.
        s.Do("click Level 1", "click Chapter 2", "wait 1");
        Assert.Null(GameObject.Find("Play"));
        string shown = s.Show();
        Assert.Contains("text Mission Title: LOCKED MISSION", shown);
        Assert.Contains("text Mission Text: COMPLETE BANK ROBBERY MISSION", shown);
        Assert.Null(GameObject.Find("Level List"));
        // Each click on Bank Chapter toggles the level list.
        s.Do("click Bank Chapter", "wait 1");
        Assert.Contains("text Mission Text: SELECT LEVEL", s.Show());
        Assert.NotNull(GameObject.Find("Level List"));
        s.Do("click Bank Chapter", "wait 1");
        Assert.Null(GameObject.Find("Level List"));

        // Even with all 13 levels done, Chapter 3 is only announced.
        s.Unlock(13);
        s.Do("click Chapter 3", "wait 1");
        Assert.Contains("text Mission Text: COMING SOON ..", s.Show());
    }

    [Fact]
    public void PickingALevelShowsItAndPlay_ALockedLevelDoesNothing()
    {
        using var s = new Session();
        // A locked level prints nothing and shows no Play button; Level 1 logs selection index 0
        // and sets CurrentLevel to 0.
        Assert.Equal("", s.Do("click Level 2", "wait 1"));
        Assert.Null(GameObject.Find("Play"));
        Assert.Contains("levelSelected = 0", s.Do("click Level 1", "wait 1"));
        Assert.Contains("text Mission Text: LEVEL 1", s.Show());
        Assert.NotNull(GameObject.Find("Play"));
        Assert.Equal(0, DataManager.instance.CurrentLevel);
    }

    [Fact]
    public void ObjectivesPanelShowsEachLevelsGoalsAndCloses()
    {
        using var s = new Session();
        // Unlock(12) opens levels up to 13, which the special cases below need.
        s.Unlock(12);
        s.Do("click Level 3", "wait 1", "click Play", "wait 0.5");
        string shown = s.Show();
        Assert.Contains("text Objective 2: Get at least 2 Headshots.", shown);
        Assert.Contains("text Objective 3: Maintain at least 50% Health.", shown);
        s.Do("click Close", "wait 1");
        Assert.DoesNotContain("Level Objective Panel", s.Show());

        // Levels 4, 8 and 13 each have one special objective with its own icon in place of the
        // headshot goal.
        string[,] special = {
            { "4", "Shoot all bombs before they explode.", "Bomb Icon" },
            { "8", "Rescue all civilians and do not shoot them.", "Civilian Icon" },
            { "13", "Secure the vault and kill the boss.", "Boss Icon" } };
        for (int i = 0; i < 3; i++)
        {
            s.Do("click Level " + special[i, 0], "wait 1", "click Play", "wait 0.5");
            shown = s.Show();
            Assert.Contains("text Objective 1: " + special[i, 1], shown);
            Assert.DoesNotContain("text Objective 2", shown);
            Assert.NotNull(GameObject.Find(special[i, 2]));
            Assert.Null(GameObject.Find("Headshot Icon"));
            s.Do("click Close", "wait 1");
        }
    }

    [Fact]
    public void PlayShowsTheLoadingScreenAndOpensTheChosenLevel()
    {
        using var s = new Session();
        s.Unlock(3);
        string printed = s.Do("click Level 4", "wait 1", "click Play", "click Start");
        // Analytics counts this level as 4; every level loads build scene 1, and they differ by
        // the objects inside, such as the bomb vault here.
        Assert.Contains("Analytics: level_start level_index=4", printed);
        Assert.Contains("Loading Panel", s.Show());
        s.Do("wait 0.2");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GameObject.Find("Bank Vault Bombs"));
    }

    [Fact]
    public void BuyingAndSelectingACharacterGivesItsGunInTheNextLevel()
    {
        using var s = new Session();
        s.Unlock(0, 1500);
        // 1500 coins cover the 1000 price, leaving 500; the gun is saved as unlocked and Select
        // replaces Buy.
        s.Do("click Characters", "wait 1", "click Character 2");
        Assert.Contains("text Price Text: 1000", s.Show());
        s.Do("click Buy");
        Assert.Equal(500, DataManager.instance.TotalCoins);
        Assert.True(DataManager.instance.IsGunUnlocked(1));
        Assert.NotNull(GameObject.Find("Select"));
        s.Do("click Select", "wait 1");
        Assert.Equal(1, DataManager.instance.SelectedWeapon);
        // Selecting sets SelectedWeapon to 1, so the next level starts with Gun 2 and its clip of
        // 20.
        s.Play(1);
        s.Do("wait 1");
        Assert.NotNull(GameObject.Find("Gun 2"));
        Assert.Null(GameObject.Find("Gun 1"));
        Assert.Contains("text Clip Text: 20", s.Show());
    }

    [Fact]
    public void BuyWithoutCoinsShowsTheNoCoinsPanel_TheHeroOfferIsMadeOnce()
    {
        using var s = new Session();
        // With two levels done the hero offer shows, and its button leads straight to the
        // characters.
        s.Unlock(2, 1200);
        Assert.Contains("Hero Update Panel", s.Show());
        s.Do("click See Heroes", "wait 1", "click Character 3", "click Buy", "wait 1");
        // Buying without enough coins opens the no-coins panel and changes neither the coins nor
        // the unlock.
        Assert.Contains("No Coins Panel", s.Show());
        Assert.Equal(1200, DataManager.instance.TotalCoins);
        Assert.False(DataManager.instance.IsGunUnlocked(2));
        s.Do("click OK", "wait 1");
        Assert.DoesNotContain("No Coins Panel", s.Show());
        // After a restart the hero offer is not made again.
        s.Reopen();
        Assert.DoesNotContain("Hero Update Panel", s.Show());
    }

    [Fact]
    public void RateUsAndMoreGamesOpenTheStore()
    {
        using var s = new Session();
        string printed = s.Do("click Rate Us", "click More Games");
        // Both buttons print an OpenURL line for a store page, one for this app and one for the
        // developer.
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=", printed);
        Assert.Contains("OpenURL: https://play.google.com/store/apps/developer?id=", printed);
    }

    [Fact]
    public void ASecondRunOpensWithTheSavedProgress()
    {
        using var s = new Session();
        s.Unlock(1, 300);
        // Reopen restarts on the same prefs file; the consent that Unlock set is kept, so no
        // consent panel shows.
        s.Reopen();
        string shown = s.Show();
        Assert.DoesNotContain("Consent Panel", shown);
        Assert.Contains("text Coins Text: 300", shown);
        Assert.Contains("Level 1, Level 2, Characters", shown);
        Assert.Contains("text Star Text 1: 3/3", shown);
    }

    [Fact]
    public void DataManagerKeepsBestResultsOpensOnlyTheNextLevelAndSaves()
    {
        using var s = new Session();
        DataManager data = DataManager.instance;
        data.CurrentLevel = 0;
        // Two results for level 0, then one for level 5: the best star, health and headshot (2,
        // 80, 1) are kept, the coins 100, 50 and 0 add to 150, and level 5's result still leaves
        // UnlockedLevels at 1.
        data.UpdatePlayerData(80, 2, 100, 1, 4, true);
        data.UpdatePlayerData(50, 1, 50, 0, 2, true);
        data.CurrentLevel = 5;
        data.UpdatePlayerData(90, 3, 0, 60, 200, true);
        s.Reopen();
        data = DataManager.instance;
        Assert.Equal(1, data.UnlockedLevels);
        Assert.Equal(150, data.TotalCoins);
        Assert.Equal(2, data.GetLevelDetail(0).star);
        Assert.Equal(80, data.GetLevelDetail(0).health);
        Assert.Equal(1, data.GetLevelDetail(0).headshot);
        Assert.Equal(new[] { 1f, 1f, 5f / 39 }, data.ObjectivesCompletion());
    }
}
