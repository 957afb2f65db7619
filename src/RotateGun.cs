using UnityEngine;

public class RotateGun : MonoBehaviour
{
    public string targetTag = "Target"; // Tag của các mục tiêu
    public float rotationSpeed = 5f; // Tốc độ xoay của pháo

    void Update()
    {
        // Searches every tagged object each frame, so the cost grows with the number of targets.
        GameObject[] targets = GameObject.FindGameObjectsWithTag(targetTag); // Tìm tất cả các mục tiêu
        GameObject nearestTarget = null;
        float shortestDistance = Mathf.Infinity;

        foreach (GameObject target in targets)
        {
            float distance = Vector2.Distance(transform.position, target.transform.position);
            if (distance < shortestDistance)
            {
                shortestDistance = distance;
                nearestTarget = target;
            }
        }

        if (nearestTarget != null)
        {
            Vector2 direction = (nearestTarget.transform.position - transform.position).normalized;
            // Subtracting 90 turns the transform's up axis toward the target. A target straight
            // above gives 90 - 90 = 0.
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90f; // Tính toán góc xoay
            Quaternion toRotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
            // Eases toward the aim. At a rate of 5 and 60 fps, each frame covers about 8% of the
            // remaining angle.
            transform.rotation = Quaternion.Slerp(transform.rotation, toRotation, rotationSpeed * Time.deltaTime); // Xoay pháo về phía mục tiêu
        }
    }
}
