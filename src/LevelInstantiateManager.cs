/*
 * Instantiates levels[DataManager.CurrentLevel] at that prefab's own position with no rotation.
 */
using UnityEngine;

public class LevelInstantiateManager : MonoBehaviour {

    public GameObject[] levels;

	// Use this for initialization
	void Start () {
        int levelIndex = DataManager.instance.CurrentLevel;
        Instantiate(levels[levelIndex], levels[levelIndex].transform.position, Quaternion.identity);
	}

}
