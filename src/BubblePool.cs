/*
 * Pre-builds poolSize inactive copies of prefab and hands them out by their active state.
 * GetObject reactivates the first inactive copy or grows the list. ReturnObject sets the
 * Animator's death flag, then deactivates the object after a delay.
 */
using System.Collections.Generic;
using UnityEngine;

public class BubblePool : MonoBehaviour
{
    public GameObject prefab;
    public int poolSize;

    public static BubblePool Instance { get; private set; }

    private List<GameObject> _pool;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        _pool = new List<GameObject>();
        for (int i = 0; i < poolSize; i++)
        {
            GameObject bubble = Instantiate(prefab);
            bubble.SetActive(false);
            _pool.Add(bubble);
        }
    }

    public GameObject GetObject()
    {
        // Active state is the only in-use marker, so an object disabled by any other code also
        // becomes reusable here.
        foreach (GameObject bubble in _pool)
        {
            if (!bubble.activeInHierarchy)
            {
                bubble.SetActive(true);
                return bubble;
            }
        }

        GameObject newObject = Instantiate(prefab);
        newObject.SetActive(true);
        _pool.Add(newObject);
        return newObject;
    }

    public System.Collections.IEnumerator ReturnObject(GameObject obj, float time)
    {
        // The last 0.25 s of time is kept for the death animation. With time 1.5, the flag is set
        // at 1.25 s and the object is hidden at 1.5 s; a time of 0.25 sets the flag at once.
        yield return new WaitForSeconds(time - 0.25f);
        obj.GetComponent<Animator>().SetBool("isDead", true);
        yield return new WaitForSeconds(.25f);
        obj.SetActive(false);
    }
}
