using UnityEngine;

public class FrequencyMove : MonoBehaviour
{
    public float speed;
    public float frequency;
    public float amplitude;
    private Vector3 startPosition;

    void Start()
    {
        // Stores the initial velocity, not a position, as the base for the sway.
        startPosition = GetComponent<Rigidbody2D>().linearVelocity;
        frequency = Random.Range(1, 1.5f);
        amplitude = Random.Range(.5f, 0.75f);
    }

    void Update()
    {
        // The sideways offset swings by ±amplitude with a period of 2π/frequency, about 4.2 to 6.3
        // s.
        float yOffset = Mathf.Sin(Time.time * frequency) * amplitude;
        Vector2 newPosition = new Vector2(startPosition.x + yOffset, startPosition.y);
        GetComponent<Rigidbody2D>().linearVelocity = newPosition * speed;
    }
}
