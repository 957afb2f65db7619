/*
 * Fires a gun when the pointer clicks it. An input action callback casts a zero-length ray at the
 * pointer's world position and starts ShootBubble on the bubbleGun entry that matches the hit
 * object's name.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class InputHandler : MonoBehaviour
{

    public BubbleGun[] bubbleGun;

    private Camera _mainCamera;

    private void Awake()
    {
        _mainCamera = Camera.main;
    }

    public void OnClickGun(InputAction.CallbackContext context)
    {
        // A zero direction makes the raycast a point test that returns the collider under the
        // pointer.
        RaycastHit2D hit = Physics2D.Raycast(_mainCamera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
        if (hit.collider != null)
        {
            Debug.Log("Hit " + hit.collider.name);
            // Names map to indexes: "Gun" is 0 and "Gun (n)" is n, up to 5. bubbleGun needs six
            // entries in that order for every name to resolve.
            if (hit.collider.gameObject.name == "Gun")
            {
                Debug.Log("BubbleGun clicked");
                // The coroutine runs on this component, so deactivating this object stops it, not
                // deactivating the gun.
                StartCoroutine(bubbleGun[0].ShootBubble());
            }
            if (hit.collider.gameObject.name == "Gun (1)")
            {
                Debug.Log("BubbleGun clicked");
                StartCoroutine(bubbleGun[1].ShootBubble());
            }
            if (hit.collider.gameObject.name == "Gun (2)")
            {
                Debug.Log("BubbleGun clicked");
                StartCoroutine(bubbleGun[2].ShootBubble());
            }
            if (hit.collider.gameObject.name == "Gun (3)")
            {
                Debug.Log("BubbleGun clicked");
                StartCoroutine(bubbleGun[3].ShootBubble());
            }
            if (hit.collider.gameObject.name == "Gun (4)")
            {
                Debug.Log("BubbleGun clicked");
                StartCoroutine(bubbleGun[4].ShootBubble());
            }
            if (hit.collider.gameObject.name == "Gun (5)")
            {
                Debug.Log("BubbleGun clicked");
                StartCoroutine(bubbleGun[5].ShootBubble());
            }
        }
    }
}
