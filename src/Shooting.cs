/*
 * Fire starts a coroutine when the cooldown timer has run out. The coroutine places pooled bullets
 * 0.4 seconds apart and aims each along firePos.up, while Update counts the timer down every
 * frame. InitBullet2 instead fans new instances around that direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Shooting : MonoBehaviour
{
    [SerializeField]
    GameObject _bulletPrefabs;

    [SerializeField]
    Transform firePos;

    [SerializeField]
    float timerCoolDown;

    [SerializeField]
    float coolDown;

    [Header("Angle infor")]
    [SerializeField]
    float maxAngle;

    [SerializeField]
    int numberOfBullet;

    public void Fire()
    {
        if(timerCoolDown <= 0)
        {
            initBullet();
            // Calls made while the timer is still positive are ignored, not queued.
            timerCoolDown = coolDown;
        }
    }

    void Update()
    {
        timerCoolDown -= Time.deltaTime;
    }

    void initBullet()
    {

        StartCoroutine(SpawnBullet());
    }

    IEnumerator SpawnBullet()
    {
        for(int i = 0; i < numberOfBullet; i++)
        {
            GameObject bullet = ObjectPoolManager.Instance.Get(_bulletPrefabs);
            // The int overload of Random.Range excludes its maximum, so the x offset is -1 or 0.
            // Integer division makes bullets 0 and 1 share a height and bullets 2 and 3 sit one
            // unit higher.
            bullet.transform.position = new Vector3(firePos.position.x + Random.Range(-1, 1), firePos.position.y + i/2);
            bullet.transform.localScale = Vector3.one * Random.Range(0.3f, 1);
            bullet.GetComponent<Bullet>().setDirection(firePos.up);
            
            yield return new WaitForSeconds(0.4f);
        }
    }

    void InitBullet2()
    {
        var direction = firePos.up;
        var angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        // With maxAngle 60 and 6 bullets, k is 10, giving directions at ±10, ±20 and ±30 degrees.
        // Each side gets numberOfBullet/2 bullets.
        var k = maxAngle / numberOfBullet;

        var tmpAngle1 = angle;
        var tmpAngle2 = angle;


        for(int i = numberOfBullet / 2; i > 0; i--)
        {
            tmpAngle1 -= k;
           
            direction.x = Mathf.Cos(tmpAngle1 * Mathf.Deg2Rad);
            direction.y = Mathf.Sin(tmpAngle1 * Mathf.Deg2Rad);

            // This path creates bullets directly rather than through the pool.
            var bullet = Instantiate(_bulletPrefabs, firePos.position, Quaternion.identity);
            bullet.GetComponent<Bullet>().setDirection(direction);
        }

        for (int i = numberOfBullet / 2; i > 0; i--)
        {
            tmpAngle2 += k;

            direction.x = Mathf.Cos(tmpAngle2 * Mathf.Deg2Rad);
            direction.y = Mathf.Sin(tmpAngle2 * Mathf.Deg2Rad);

            var bullet = Instantiate(_bulletPrefabs, firePos.position, Quaternion.identity);
            bullet.GetComponent<Bullet>().setDirection(direction);
        }
    }
}
