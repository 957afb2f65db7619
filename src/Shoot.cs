/*
 * A mouse click on this object's collider plays the shoot animation and starts GameManager's
 * shared cooldown, but does nothing while that cooldown runs.
 */
using TMPro;
using UnityEngine;

public class Shoot : MonoBehaviour
{
    [SerializeField]private Animator anim;
    [SerializeField] private float CD = 5;


    void Start()
    {

    }

    void Update()
    {
        
    }
    private void OnMouseDown()
    {
        if (GameManager.Instance.canShoot())
        {
            anim.SetTrigger("shoot");
            GameManager.Instance.StartCDShot();
            Debug.Log("Ready to shoot");
        }
        else return;
        
    }
}
