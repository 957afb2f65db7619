/*
 * Keeps a stack of inactive copies of one prefab: Get pops and reactivates a stored copy, or
 * instantiates a new one when the stack is empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MyPool
{
    [SerializeField]
    Stack<GameObject> pool = new Stack<GameObject>();
    GameObject gameObjectBase;

    GameObject tmp;

    public MyPool(GameObject pool)
    {
        gameObjectBase = pool;
    }

    public GameObject Get()
    {
        if(pool.Count > 0)
        {
            tmp = pool.Pop();
            tmp.SetActive(true);
            return tmp;
        }

        tmp = GameObject.Instantiate(gameObjectBase);
        // Only fresh copies get this component, and its OnDisable pushes the copy back through
        // addPool.
        tmp.AddComponent<ReturnPooling>().Pool = this;
        return tmp;
    }

    public void addPool(GameObject _newObj)
    {
        pool.Push(_newObj);
    }
}
