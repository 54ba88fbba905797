using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

//Level details includes stars, head shot, health for a single level
[Serializable]
public class LevelDetail
{
	/// <summary>
	/// Per-level result record, stored inside PlayerData.levelDetail.
	/// </summary>
	public int star;
	public int headshot;
	public int health;

	public LevelDetail(int star, int headshot, int health)
	{
		this.star = star;
		this.headshot = headshot;
		this.health = health;
	}
}

[Serializable]
public class PlayerData 
{
	public bool userConsentTaken;
	public bool gdprStatus;

	public int totalFire;
	public int totalHit;
	public int totalHeadShots;

	public int playerXP;
	public int unlockedLevels;
	public int totalKills;

	public int coins;
	public int stars;
	public int eagles;

	public Rank playerRank;
	public int selectedWeapon;

	/// <summary>
	/// Fixed sizes: 13 level slots and 3 gun slots; a new instance starts with null LevelDetail
	/// entries.
	/// </summary>
	public LevelDetail[] levelDetail = new LevelDetail[13];
	public bool[] gunUnlockStatus = new bool[3];

	public bool objectivesComplete;
}

/// <summary>
/// One instance across scenes: keeps PlayerData, saved as JSON under one PlayerPrefs key, and the
/// menu's sounds and loading texts.
/// </summary>
public class DataManager : MonoBehaviour
{
	public static DataManager instance;

	public string[] loadingText;
	public AudioClip clickSound;
	public AudioClip slidingSound;

	const string playerDataKey = "player_data";

	PlayerData playerData;
	AudioSource audioSrc;
	int currentLevel;

	private void Awake()
	{
		// A later copy, made when the menu scene opens again, gives way to the first one.
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}

		instance = this;
		DontDestroyOnLoad(gameObject);
		audioSrc = GetComponent<AudioSource>();

		string json = PlayerPrefs.GetString(playerDataKey);
		if (json == string.Empty)
		{
			// First start: every level at zero and the first gun unlocked.
			playerData = new PlayerData();
			for (int i = 0; i < playerData.levelDetail.Length; i++)
				playerData.levelDetail[i] = new LevelDetail(0, 0, 0);
			playerData.gunUnlockStatus[0] = true;
			SavePlayerData();
		}
		else
			playerData = JsonUtility.FromJson<PlayerData>(json);
	}

	void SavePlayerData()
	{
		PlayerPrefs.SetString(playerDataKey, JsonUtility.ToJson(playerData));
	}

	//The level picked in the menu, kept in memory only
	public int CurrentLevel
	{
		get { return currentLevel; }
		set { currentLevel = value; }
	}

	public int SelectedWeapon
	{
		get { return playerData.selectedWeapon; }
		set
		{
			playerData.selectedWeapon = value;
			SavePlayerData();
		}
	}

	public int TotalCoins
	{
		get { return playerData.coins; }
		set
		{
			playerData.coins = value;
			SavePlayerData();
		}
	}

	/// <summary>
	/// The levels completed so far: 0 opens level 1, 13 means all are done.
	/// </summary>
	public int UnlockedLevels
	{
		get { return playerData.unlockedLevels; }
	}

	public bool UserConsentState
	{
		get { return playerData.userConsentTaken; }
	}

	public bool GDPRConsent
	{
		get { return playerData.gdprStatus; }
	}

	/// <summary>
	/// Called by the consent panel's buttons: records the answer, starts the ads with it and gives
	/// back the sound that the panel muted.
	/// </summary>
	public void SetConsent(bool consent)
	{
		playerData.userConsentTaken = true;
		playerData.gdprStatus = consent;
		SavePlayerData();

		ConsoliAds.Instance.initialize(consent);
		AudioListener.volume = 1;
	}

	public void ClickSound()
	{
		audioSrc.PlayOneShot(clickSound);
	}

	public void SlidingSoundEffect()
	{
		audioSrc.PlayOneShot(slidingSound);
	}

	public void ShowAd(int scene)
	{
		ConsoliAds.Instance.ShowInterstitial(scene);
	}

	// Kind 1 is the banner of the in-game panels.
	public void ShowAd(int scene, int kind)
	{
		if (kind == 1)
			ConsoliAds.Instance.ShowBanner(scene);
	}

	/// <summary>
	/// Adds the coins, headshots and kills to the totals and keeps the level's best results. Completing
	/// the last open level opens the next one.
	/// </summary>
	public void UpdatePlayerData(int health, int stars, int coins, int headshots, int kills, bool levelComplete)
	{
		playerData.coins += coins;
		playerData.totalHeadShots += headshots;
		playerData.totalKills += kills;

		LevelDetail detail = playerData.levelDetail[currentLevel];
		detail.star = Math.Max(detail.star, stars);
		detail.headshot = Math.Max(detail.headshot, headshots);
		detail.health = Math.Max(detail.health, health);

		playerData.stars = 0;
		foreach (LevelDetail level in playerData.levelDetail)
			playerData.stars += level.star;

		if (levelComplete && currentLevel == playerData.unlockedLevels)
			playerData.unlockedLevels++;

		SavePlayerData();
	}

	public void GunUnlocked(int index)
	{
		playerData.gunUnlockStatus[index] = true;
		SavePlayerData();
	}

	public bool IsGunUnlocked(int index)
	{
		return playerData.gunUnlockStatus[index];
	}

	public LevelDetail GetLevelDetail(int index)
	{
		return playerData.levelDetail[index];
	}

	/// <summary>
	/// The menu's objectives, each at most 1: 100 kills, 50 headshots and all 39 stars.
	/// </summary>
	public float[] ObjectivesCompletion()
	{
		return new float[] {
			Mathf.Min(playerData.totalKills / 100f, 1),
			Mathf.Min(playerData.totalHeadShots / 50f, 1),
			Mathf.Min(playerData.stars / 39f, 1)
		};
	}
}
