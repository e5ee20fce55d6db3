/*
 * Keeps spare GameObjects in a first-in-first-out queue, parented under a root object placed far
 * from the scene. AddToPool parks an object under that root and optionally disables its
 * MonoBehaviours and deactivates it. GetPooledObject undoes those steps and can reparent the
 * object with a reset local transform. PrecacheObjectsInPool fills the queue with copies of a base
 * object, and OnDestroy destroys whatever is still queued.
 */
using UnityEngine;
using System.Collections.Generic;

// A Queue based object pooling script.

public class ObjectPool : MonoBehaviour
{
    private Transform poolRoot;
    private Queue<GameObject> pool = new Queue<GameObject>();
    public bool disableAllComponents = false;
    public bool deactivateInPool = true;

    /// <summary>
    /// Returns the pool's own queue, so callers who change it change the pool.
    /// </summary>
    public Queue<GameObject> Pool
    {
        get { return pool; }
        set { }
    }
    void Awake()
    {
        GameObject poolGO = new GameObject();
        poolGO.name = "object pool";
        poolRoot = poolGO.transform;
        transform.MakeChild(poolRoot);
        // Parked objects get a zero local position, so they all sit at this far point, 1e7 on each
        // axis.
        poolRoot.position = new Vector3(10000000.0f, 10000000.0f, 10000000.0f);
    }

    public void SetName(string name)
    {
        poolRoot.name = name;
    }

    /// <summary>
    /// Returns null when the queue is empty rather than creating an object. Without a parent, the
    /// object stays under the far-away root.
    /// </summary>
    public GameObject GetPooledObject(Transform parent = null)
    {
        if (pool.Count > 0)
        {
            GameObject pooledObject = pool.Dequeue();
            if (parent != null)
            {
                pooledObject.transform.parent = parent;
                pooledObject.transform.localPosition = Vector3.zero;
                pooledObject.transform.localRotation = Quaternion.identity;
                pooledObject.transform.localScale = Vector3.one;
            }
            if (deactivateInPool)
            {
                pooledObject.SetActive(true);
            }
            if (disableAllComponents)
            {
                // The object was activated just above, so the search can find components on its
                // active children. Objects come back in the order they were added.
                MonoBehaviour[] components = pooledObject.GetComponentsInChildren<MonoBehaviour>();
                foreach (var component in components)
                {
                    component.enabled = true;
                }
            }
            return pooledObject;
        }
        return null;
    }

    // Create some objects beforehand and add them to the pool
    public void PrecacheObjectsInPool(GameObject baseObject, int numInstances)
    {
        for (int i = 0; i < numInstances; i++)
        {
            // A count of zero or less adds nothing.
            GameObject cachedObject = Instantiate(baseObject) as GameObject;
            AddToPool(cachedObject);
        }
    }

    // Add an object to the pool
    public void AddToPool(GameObject poolObject)
    {
        // There is no duplicate check, so adding the same object twice queues it twice.
        pool.Enqueue(poolObject);
        poolObject.transform.parent = poolRoot;
        poolObject.transform.localPosition = Vector3.zero;
        if (disableAllComponents)
        {
            // Components are disabled while the object is still active, before the deactivation
            // below.
            MonoBehaviour[] components = poolObject.GetComponentsInChildren<MonoBehaviour>();
            foreach (var component in components)
            {
                component.enabled = false;
            }
        }
        if (deactivateInPool)
        {
            poolObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        // Only queued objects are destroyed. Objects handed out by GetPooledObject are not
        // tracked.
        foreach (var item in pool)
        {
            Destroy(item);
        }
        pool.Clear();
    }
}
