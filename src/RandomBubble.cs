/*
 * Gives a bubble a random size from 0.5 to 1. When it hits a Target-tagged object, it goes back to
 * BubblePool with a 0.25 s delay, so the death flag is set at once.
 */
using UnityEngine;

public class RandomBubble : MonoBehaviour
{
    private Animator _animator;

    void Start()
    {
        _animator = GetComponent<Animator>();
        float scale = Random.Range(.5f, 1);
        transform.localScale = new Vector3(scale, scale, 1);
    }

    void Update()
    {

    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Target"))
        {
            StartCoroutine(BubblePool.Instance.ReturnObject(gameObject, .25f));
        }
    }
}
