using UnityEngine;
using TMPro;
public class BombController : MonoBehaviour
{
    [SerializeField]
    private AudioClip bombTicking;
    /// <summary>
    /// Static, so the count is shared by all bombs; each bomb's Start sets it back for a new play.
    /// </summary>
    private static int bombCount = 3;
    [SerializeField]
    private float bombPower = 100;
    private LevelManager levelManager;
    private AudioSource audioSrc;


    // Start is called before the first frame update
    void Start()
    {
        audioSrc = GetComponent<AudioSource>();
        levelManager = LevelManager.instance;
        bombCount = 3;
        // Starts a self-repeating one-second tick that runs until the object is destroyed.
        Invoke("BombTickingSound", 1f);
    }

    public void BombDamage(float damage)
    {
        bombPower -= damage;

        if (bombPower <= 0)
        {
            // The shot that takes the power to zero or below defuses the bomb; a later shot at the
            // dying bomb counts no more.
            if (bombPower + damage > 0)
            {
                levelManager.BombDiffused();
                bombCount--;
            }
                
            GameUIManager.instance.bomb_count_text.text = bombCount.ToString();
            DestroyBomb();
        }
            
    }

    /// <summary>
    /// Destroys the bomb
    /// Enables particles and disables BombModel
    /// </summary>
    private void DestroyBomb()
    {
        // Child order matters: child 0 is shown and child 1 hidden, then the object is destroyed a
        // second later.
        transform.GetChild(0).gameObject.SetActive(true);
        transform.GetChild(1).gameObject.SetActive(false);
        Destroy(gameObject, 1f);
    }

    private void BombTickingSound()
    {
        audioSrc.PlayOneShot(bombTicking);
        Invoke("BombTickingSound", 1f);
    }
}
