/*
 * Controls one target. It spins its sprite at a random speed and counts seconds on screen,
 * granting a point each time the count reaches 20. On touching a WorldBound trigger, it plays its
 * death animation and goes back to GameManager, costing a heart.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Target_ : MonoBehaviour
{
    public Animator _animator;
    [SerializeField]private Transform targetSprite;
    private float rotationSpeed;
    [SerializeField] private float count;
    [SerializeField] private TextMeshProUGUI countTxt;


    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.tag == "WorldBound")
        {
            // The count is cleared here, so a reused target starts from zero when GameManager
            // reactivates it.
            count = 0;
            _animator.SetBool("isDead", true);
            StartCoroutine(GameManager.Instance.ReturnObj(gameObject, 0.35f));
        }
    }

    void Start()
    {
        // The spin is in degrees per second, either direction, up to 8.
        rotationSpeed = Random.Range(-8f, 8f);
        countTxt.text = count.ToString("00");
    }

    private void Update()
    {
        targetSprite.Rotate(0,0, rotationSpeed * Time.deltaTime);
        count += Time.deltaTime;
        countTxt.text = count.ToString("00");
        // After a point is granted the count restarts, so a target that stays on screen scores
        // once every 20 seconds.
        if (count >= 20)
        {
            Debug.Log("Tăng điểm");
            count = 0;
            GameManager.Instance.addScore();
        }

    }


}
