/*
 * Moves an object each frame along a set direction at riseSpeed, adds a sideways sine wobble, and
 * picks a random uniform scale at start.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float riseSpeed;
    public float speedAmplitude;
    public float speedFrequency;

    private Vector3 startPosition;
    private Vector3 direction;

    private void Start()
    {
        startPosition = transform.position;
        float scale = Random.Range(.3f, 1);
        transform.localScale = new Vector3(scale, scale);
    }
    public void setDirection(Vector3 _direction)
    {
        direction = _direction;
    }

    void Update()
    {
        // direction stays zero until setDirection is called, so before that only the wobble moves
        // the object.
        transform.position += direction * riseSpeed * Time.deltaTime;

        float x = Mathf.Sin(Time.time * speedFrequency) * speedAmplitude;
        transform.position += new Vector3(x, 0, 0) * Time.deltaTime;

        Invoke("SetActiveMe", 1.5f);
    }
    private void SetActiveMe()
    {
        gameObject.SetActive(false);
    }
}
