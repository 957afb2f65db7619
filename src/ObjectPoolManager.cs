/*
 * Scene singleton that lazily creates one MyPool per prefab reference, so every request for the
 * same prefab draws on the same stack.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPoolManager : MonoBehaviour
{
    private static ObjectPoolManager _instance;

    public static ObjectPoolManager Instance { get { return _instance; } }

    private Dictionary<GameObject, MyPool> PoolingDictionary = new Dictionary<GameObject, MyPool>();

    private void Awake()
    {
        // A duplicate manager destroys its own GameObject, and the first one stays registered.
        // Instance is null until some manager's Awake has run.
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _instance = this;
        }
    }

    public GameObject Get(GameObject obj)
    {
        if (!PoolingDictionary.ContainsKey(obj))
        {
            PoolingDictionary.Add(obj, new MyPool(obj));
        }
        return PoolingDictionary[obj].Get();
    }
}
