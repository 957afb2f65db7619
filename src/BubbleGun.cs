/*
 * Fires bursts of pooled bubbles. Pressing Space, or a caller starting ShootBubble directly, runs
 * a coroutine that takes bubbles from BubblePool, launches each one along a muzzle's up axis and
 * schedules its return to the pool.
 */
using UnityEngine;

public class BubbleGun : MonoBehaviour
{
    public Transform[] shootPosition;

    public float numberOfBubbles;
    public float speed;

    private Camera _mainCamera;
    private Animator _animator;
    void Start()
    {
        _mainCamera = Camera.main;
        _animator = GetComponent<Animator>();
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Space))
            StartCoroutine(ShootBubble());
    }
    
    public System.Collections.IEnumerator ShootBubble()
    {
        AudioManager.Instance.PlaySfx();
        // The outer loop runs numberOfBubbles times over every muzzle, so 2 bubbles and 3 muzzles
        // give 6 shots, 0.1 s apart.
        for (int i = 0; i < numberOfBubbles; i++)
        {
            for (int j = 0; j < shootPosition.Length; j++)
            {
                _animator.SetTrigger("Shoot");
                GameObject bubble = BubblePool.Instance.GetObject();
                bubble.GetComponent<Rigidbody2D>().linearVelocity =  shootPosition[j].up * speed;
                bubble.transform.position = shootPosition[j].position;
                // The return is scheduled only after this wait, so each bubble stays out about 1.6
                // s from launch. The shared shot cooldown is also restarted once per bubble.
                yield return new WaitForSeconds(.1f);
                StartCoroutine(BubblePool.Instance.ReturnObject(bubble, 1.5f));
                GameManager.Instance.StartCDShot();
                Debug.Log("Ready to shoot");
            }
        }
    }
}
