/*
 * Returns its GameObject to the owning MyPool whenever it is disabled.
 */
using UnityEngine;

public class ReturnPooling : MonoBehaviour
{
    public MyPool Pool;

    void OnDisable()
    {
        Pool.addPool(gameObject);
    }
}
