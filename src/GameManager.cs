using UnityEngine;

/// <summary>
/// Scene singleton holding the player object and enabling the selected gun.
/// </summary>
public class GameManager : MonoBehaviour {

	public GameObject playerParent;
	public GameObject[] guns;

	//Reference to instance (Singleton)
	public static GameManager instance;
	GunScript currentGunScript;

	DataManager dataManager;

	private GameObject player;

	public GameObject Player{
		get
		{
			return player;
		}
	}

	/// <summary>
	/// Uses Awake so Player is set before enemies read it in Start.
	/// </summary>
	private void Awake()
	{
		instance = this;

		player = GameObject.FindGameObjectWithTag("Player");
		dataManager = DataManager.instance;

		//enable current weapon
		guns[dataManager.SelectedWeapon].SetActive(true);
	}

	// Use this for initialization
	void Start () {}

	// Update is called once per frame
	void Update () {}

	public void PlayerDead()
	{
		// Enabling the parent animator plays the player's death motion.
		playerParent.GetComponent<Animator> ().enabled = true;
	}
}
