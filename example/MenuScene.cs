/*
 * Builds the menu scene: a DataManager holding the loading tips and menu sounds, and a canvas
 * whose SelectionUIManager gets every panel, button, text and image it refers to. Only the level
 * selection panel starts shown; the other panels start hidden and transparent. Buttons are wired
 * straight to the manager's methods, and each per-item button captures a copy of its loop index so
 * it passes its own number. Private fields are filled through Build.Set, and sprite arrays hold
 * named blank sprites.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Scene 0, the menu: DataManager (kept across scenes) and SelectionUIManager on the canvas, with
/// its panels and buttons wired as the menu's buttons are.
/// </summary>
static class MenuScene
{
    public static void Build()
    {
        GameObject data = Make("Data Manager");
        data.AddComponent<AudioSource>();
        DataManager dataManager = data.AddComponent<DataManager>();
        dataManager.loadingText = new[] {
            "Headshots kill at once and earn the medal.",
            "Reload before the clip runs dry.",
            "Never shoot a civilian.",
            "Bombs are defused by hitting them down to zero."
        };
        dataManager.clickSound = Clip("click");
        dataManager.slidingSound = Clip("slide");

        GameObject canvas = Make("Canvas");
        SelectionUIManager ui = canvas.AddComponent<SelectionUIManager>();

        // The consent panel: each answer is recorded, then the panel closes.
        GameObject consent = Panel("Consent Panel", canvas);
        Text("Consent Text", consent, "May we show personalised ads?");
        // The answer goes to whatever DataManager.instance holds at click time.
        Button("Accept", consent, () => { DataManager.instance.SetConsent(true); consent.SetActive(false); });
        Button("Decline", consent, () => { DataManager.instance.SetConsent(false); consent.SetActive(false); });
        ui.gdprPanel = consent;

        GameObject update = Panel("Hero Update Panel", canvas);
        Text("Update Text", update, "NEW HEROES AVAILABLE");
        // The update panel hides itself before the character selection opens.
        Button("See Heroes", update, () => { update.SetActive(false); ui.ShowCharacterSelection(); });
        Button("Later", update, () => update.SetActive(false));
        ui.character_update_panel = update;

        // Level selection
        GameObject selection = Panel("Level Selection Panel", canvas, true);
        ui.level_selection_panel = selection;
        ui.coinsText = Text("Coins Text", selection);
        ui.mission_title_text = Text("Mission Title", selection);
        ui.mission_objective_text = Text("Mission Text", selection);
        ui.mission_objective_text.gameObject.AddComponent<Animator>();
        // The chapter button's own Image becomes the chapter picture.
        ui.bankChapterImage = Button("Bank Chapter", selection, ui.OnBankChapterClicked).GetComponent<Image>();
        ui.otherChapterImage = new Image[2];
        for (int i = 0; i < 2; i++)
        {
            // The copy gives each closure its own value; capturing i would hand every button the
            // loop's final value, 2. Chapter 2 passes 0 and Chapter 3 passes 1.
            int chapter = i;
            Button button = Button("Chapter " + (i + 2), selection, () => ui.OnOtherChapters(chapter));
            Make("Chapter " + (i + 2) + " Lock", button.gameObject);
            ui.otherChapterImage[i] = button.GetComponent<Image>();
        }
        Set(ui, "bank_chapter", new[] { Sprite("bank chapter"), Sprite("bank chapter open") });
        ui.levelBackground = Make("Level Background", selection, default(Vector3), false);

        GameObject holder = Make("Levels Holder", selection);
        holder.AddComponent<Animator>();
        GameObject list = Make("Level List", holder, default(Vector3), false);
        // SlideAnimation shows the list only while the holder's animator has isVisible set, which
        // is why the list starts inactive.
        holder.AddComponent<SlideAnimation>().list = list;
        Set(ui, "levels_holder", holder);
        var done = new GameObject[13];
        // Level buttons start non-interactable and pass a zero-based index, so Level 1 calls
        // LevelSelected(0); each done marker is stored at the same index as its button.
        ui.levels = Range(13, i => {
            int level = i;
            Button button = Button("Level " + (i + 1), list, () => ui.LevelSelected(level));
            button.interactable = false;
            GameObject stars = Make("Stars " + (i + 1), button.gameObject, default(Vector3), false);
            // Each level's hidden star holder contains a box with an empty text.
            Text("Star Text " + (i + 1), Make("Star Box " + (i + 1), stars));
            done[i] = Text("Level " + (i + 1) + " Done", button.gameObject, "COMPLETED").gameObject;
            done[i].SetActive(false);
            return button.gameObject;
        });
        Set(ui, "levelCompleteObjects", done);
        // Index 0 is the plain level sprite and index 1 the completed one.
        ui.levelSprites = new[] { Sprite("level"), Sprite("level completed") };
        ui.playbtn = Button("Play", selection, ui.ShowLevelObjective, false).gameObject;
        Button("Characters", selection, ui.ShowCharacterSelection);
        Button("Rate Us", selection, ui.RateUs);
        Button("More Games", selection, ui.MoreFun);
        ui.progressBar = new Image[3];
        ui.keys = Range(3, i => {
            // The bars are made inside the key loop, so bar i and key i share an index; all three
            // bars start empty, and the keys are hidden just below.
            ui.progressBar[i] = Image("Progress Fill " + (i + 1), selection, 0f);
            return Text("Key " + (i + 1), selection, "KEY").gameObject;
        });
        foreach (GameObject key in ui.keys)
            key.SetActive(false);

        // Level objectives: child 1 holds the icons, 2 and 3 the headshot and health ones, 4 to 6
        // those of the bomb, civilian and boss levels.
        GameObject objective = Panel("Level Objective Panel", canvas);
        GameObject numbers = Make("Mission Numbers", objective);
        // One hidden mission number per level, in level order.
        ui.mission_number = Range(13, i => Text("Mission " + (i + 1), numbers, "MISSION " + (i + 1)).gameObject);
        foreach (GameObject number in ui.mission_number)
            number.SetActive(false);
        GameObject icons = Make("Objective Icons", objective);
        // The first four icons start shown and the last three hidden.
        foreach (string icon in new[] { "Complete Icon", "Kill Icon", "Headshot Icon", "Health Icon" })
            Make(icon, icons);
        foreach (string icon in new[] { "Bomb Icon", "Civilian Icon", "Boss Icon" })
            Make(icon, icons, default(Vector3), false);
        ui.objective_text = new[] { Text("Objective 1", objective), Text("Objective 2", objective), Text("Objective 3", objective) };
        Button("Start", objective, ui.HideLevelObjective);
        Button("Close", objective, ui.ExitLevelObjective);
        ui.level_objective_panel = objective;

        // Characters: the view buttons, each hero with its stats, select and buy.
        GameObject characters = Panel("Character Selection Panel", canvas);
        ui.character_selection_panel = characters;
        // These texts repeat the damage, rate and clip numbers of the game scene's gun table, row
        // for row.
        string[] stats = { "DAMAGE 10  RATE 10  CLIP 30", "DAMAGE 20  RATE 8  CLIP 20", "DAMAGE 30  RATE 5  CLIP 10" };
        ui.character_stats = Range(3, i => Text("Stats " + (i + 1), characters, stats[i]).gameObject);
        ui.characters = Range(3, i => Make("Hero " + (i + 1), characters));
        for (int i = 0; i < 3; i++)
        {
            // Copied for the same reason as chapter, so Character 1 shows character 0.
            int character = i;
            Button("Character " + (i + 1), characters, () => ui.ShowCharacter(character));
        }
        ui.btn_select = Button("Select", characters, ui.SelectCharacter).gameObject;
        ui.btn_buy = Button("Buy", characters, ui.BuyCharacter).gameObject;
        // The price text is a child of the Buy button.
        ui.btn_buy_text = Text("Price Text", ui.btn_buy);
        GameObject noCoins = Panel("No Coins Panel", canvas);
        Text("No Coins Text", noCoins, "NOT ENOUGH COINS");
        Button("OK", noCoins, ui.HideNoCoinsPanel);
        ui.no_coins_panel = noCoins;

        // Filled the same way as the game canvas's loading panel, with the out arguments writing
        // straight into ui's fields.
        ui.loading_panel = LoadingPanel(canvas, out ui.loading_random_text, out ui.loading_throbber, out ui.loadingImages);
    }
}
