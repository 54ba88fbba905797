/*
 * Fires pooled bullets: EmitBullet takes an object from the ObjectPooler on the same GameObject,
 * moves it to the emit point's position and rotation, activates it and pushes it forward with
 * bullet_forward_force.
 */
using UnityEngine;

public class BulletEmitter : MonoBehaviour {

    public static BulletEmitter instance;
    public float bullet_forward_force;
    Transform bullet_emitter;
    ObjectPooler objectPooler;

   public void EmitBullet(Transform emitPoint)
    {
        GameObject bullet = objectPooler.GetPooledObject();
        bullet.transform.position = emitPoint.position;
        bullet.transform.rotation = emitPoint.rotation;
        bullet.SetActive(true);
        Rigidbody rb = bullet.GetComponent<Rigidbody>();
        rb.AddForce(emitPoint.forward * bullet_forward_force);
    }


    // Use this for initialization
    void Start () {
        instance = this;
        objectPooler = GetComponent<ObjectPooler>();
	}
	
}
