/*
 * Deactivates its object one second after every enable, so it can be reused.
 */
using UnityEngine;

public class BulletHit : MonoBehaviour {

 
    private void OnEnable()
    {
        Invoke("DeactivateObject", 1f);
    }

    private void DeactivateObject()
    {
        gameObject.SetActive(false);
    }
}
