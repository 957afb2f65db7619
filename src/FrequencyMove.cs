/*
 * Sways a Rigidbody2D sideways by overriding its velocity every frame: a sine offset is added to
 * the velocity it had at Start, and the result is scaled by speed.
 */
using UnityEngine;

public class FrequencyMove : MonoBehaviour
{
    public float speed;
    public float frequency;
    public float amplitude;
    private Vector3 startVelocity;

    void Start()
    {
        startVelocity = GetComponent<Rigidbody2D>().linearVelocity;
        // Inspector values for frequency and amplitude are replaced here by random ones.
        frequency = Random.Range(1, 1.5f);
        amplitude = Random.Range(.5f, 0.75f);
    }

    void Update()
    {
        float xOffset = Mathf.Sin(Time.time * frequency) * amplitude;
        Vector2 newVelocity = new Vector2(startVelocity.x + xOffset, startVelocity.y);
        GetComponent<Rigidbody2D>().linearVelocity = newVelocity * speed;
    }
}
