/*
 * Launches its Rigidbody2D with a random impulse at start. Touching a DeathArea or Bubble trigger
 * moves it back to the world origin with a fresh random impulse, while a Win trigger only logs.
 */
using UnityEngine;

public class FallingGuy : MonoBehaviour
{
    [SerializeField] private float force;
    [SerializeField] private float range;


    private Rigidbody2D rb;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        // Each axis is drawn from -range to range, so range 2 and force 3 give up to 6 impulse per
        // axis.
        Vector2 direction = new Vector2(Random.Range(-range, range), Random.Range(-range, range));
        rb.AddForce(direction * force, ForceMode2D.Impulse);
    }
    void Update()
    {
        
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("DeathArea"))
        {
            // Only position is reset, so the new impulse adds to whatever velocity the body still
            // has.
            transform.position = Vector2.zero;
            Vector2 direction = new Vector2(Random.Range(-range, range), Random.Range(-range, range));
            rb.AddForce(direction * force, ForceMode2D.Impulse);
        }
        if (other.CompareTag("Bubble"))
        {
            transform.position = Vector2.zero;
            Vector2 direction = new Vector2(Random.Range(-range, range), Random.Range(-range, range));
            rb.AddForce(direction * force, ForceMode2D.Impulse);
        }
        if (other.CompareTag("Win"))
        {
            Debug.Log("You win!");
        }
    }
}
