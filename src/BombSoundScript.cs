/*
 * Plays the ticking clip once each time the level's Seconds value changes, only while it is above
 * 60; the last value seen above 60 is kept to detect the change.
 */
using UnityEngine;

public class BombSoundScript : MonoBehaviour
{
    [SerializeField]
    private AudioClip bombTicking;
    private LevelManager levelManager;
    private AudioSource audioSrc;
    private float lastSecond;
    private float currentSecond;
    private int counter = 0;
    // Start is called before the first frame update
    void Start()
    {
        levelManager = LevelManager.instance;
        audioSrc = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        currentSecond = levelManager.Seconds;
        if (currentSecond > 60) {
            if (currentSecond != lastSecond)
            {
                audioSrc.PlayOneShot(bombTicking);
            }
            lastSecond = levelManager.Seconds;
        }
    }
}
