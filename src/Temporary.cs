/*
 * Loads the scene one build index after or before the active one, without wraparound, and shows an
 * interstitial ad by index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Temporary : MonoBehaviour
{

    public void NextScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
    public void PreviousScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex -1 );
    }
    public void ShowAd(int i)
    {
        ConsoliAds.Instance.ShowInterstitial(i);
    }
}
