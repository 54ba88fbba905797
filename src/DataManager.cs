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
