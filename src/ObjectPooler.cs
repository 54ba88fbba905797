using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes amountToPool inactive copies of objectToPool at start and hands out the first one not in
/// use, or null when all are.
/// </summary>
public class ObjectPooler : MonoBehaviour {

    public GameObject objectToPool;
    public int amountToPool;

    List<GameObject> pooledObjects;

    void Start () {
        pooledObjects = new List<GameObject>();
        for(int i = 0; i < amountToPool; i++) {
            GameObject obj = Instantiate(objectToPool);
            obj.SetActive(false);
            pooledObjects.Add(obj);
        }
    }

    public GameObject GetPooledObject() {
        foreach(GameObject obj in pooledObjects) {
            if(!obj.activeInHierarchy)
                return obj;
        }
        return null;
    }

    public GameObject GetPooledObject(string tag) {
        foreach(GameObject obj in pooledObjects) {
            if(!obj.activeInHierarchy && obj.tag == tag)
                return obj;
        }
        return null;
    }
}
