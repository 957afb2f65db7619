/*
 * Runs the round. It pools maxTargets targets, spawns one at start and another every SpawnCD
 * seconds near its own position, and keeps the shot cooldown that canShoot reads. Each target
 * returned through ReturnObj is re-queued and costs a heart. At zero hearts it shows defeat and
 * saves the score through SaveManager, and addScore raises the shown score.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    [SerializeField] private int score = 0;
    [SerializeField] private TextMeshProUGUI scoreTxt;
    [SerializeField] private int maxTargets = 3;
    [SerializeField] private float maxHeart = 5;
    [SerializeField] private float ShootCD = 0.5f;
    [SerializeField] private float SpawnCD = 30f;

    [SerializeField] private GameObject targetPrefab;
    [SerializeField] private TMP_Text targetText;
    [SerializeField] private Slider heartSlider;
    [SerializeField] private PauseBtn defeat;


    private float shootTimer = 0f;
    private float spawnTimer = 0f;
    private float curHeart = 0;
    public static  GameManager Instance { get; private set; }
    /// <summary>
    /// Holds inactive targets. GetObj dequeues and ReturnObj enqueues, so a target created while
    /// the queue was empty joins it only once it is returned.
    /// </summary>
    private Queue<GameObject> pool;

    private void Awake()
    {
        if (Instance == null) {
            Instance = this;
        }
        else {
            Destroy(gameObject);
            return;
        }

    }
    private void Start()
    {
        pool = new Queue<GameObject>();
        for(int i = 0; i < maxTargets; i++)
        {
            GameObject obj = Instantiate(targetPrefab);
            obj.SetActive(false);
            pool.Enqueue(obj);
        }
        GetObj();
        // The first target appears at once, then the timer counts down SpawnCD seconds, shown
        // rounded to two digits.
        spawnTimer = SpawnCD;
        targetText.text = spawnTimer.ToString("00");

        curHeart = maxHeart;

        scoreTxt.text = score.ToString();
    }
    private void Update()
    {
        heartSlider.value = curHeart;

        // shootTimer only falls while positive, so it stops just below zero and canShoot stays
        // true until StartCDShot resets it.
        if (shootTimer > 0)
        {
            shootTimer -= Time.deltaTime;
        }
        spawnTimer -= Time.deltaTime;
        targetText.text = spawnTimer.ToString("00");
        // Spawning ignores how many targets are active; an empty queue makes GetObj instantiate a
        // new one.
        if (spawnTimer <= 0)
        {
            GetObj();
            spawnTimer = SpawnCD;
        }
    }
    public bool canShoot()
    {
        return shootTimer <= 0;
    }
    public void StartCDShot()
    {
        shootTimer = ShootCD;
    }
    private void RanDir(GameObject target)
    {
        // Each impulse axis is drawn from -0.5 to 0.5.
        float X = Random.Range(-0.5f, 0.5f);
        float Y = Random.Range(-0.5f, 0.5f);

        target.GetComponent<Rigidbody2D>().AddForce(new Vector2(X,Y),ForceMode2D.Impulse);
        
    }
    private Vector3 RanPos()
    {
        // Taking the square root of a uniform draw spreads points evenly over a disc of radius
        // 0.5. For example, angle 0 and draw 0.25 place the target 0.25 to the right of this
        // object.
        float angle = Random.Range(0f, Mathf.PI * 2);
        float distance = Mathf.Sqrt(Random.Range(0f, 1f)) * 0.5f;

        float x= transform.position.x + Mathf.Cos(angle) * distance;
        float y = transform.position.y + Mathf.Sin(angle) * distance;

        return new Vector3(x, y, 0);
    }

    private GameObject GetObj()
    {
        if(pool.Count > 0)
        {
            GameObject obj = pool.Dequeue();
            // The object is activated before its position is set and its impulse is added.
            obj.SetActive(true);
            obj.transform.position = RanPos();
            RanDir(obj);
            return obj;
        }    
        GameObject newObj = Instantiate(targetPrefab);
        newObj.transform.position = RanPos();
        RanDir(newObj);
        return newObj;      
    }

    public IEnumerator ReturnObj(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);
        obj.SetActive(false);
        pool.Enqueue(obj);
        // Every returned target costs one heart, so with maxHeart 5 the fifth return triggers
        // defeat.
        TakeDmg();
    }
    public void TakeDmg()
    {
        curHeart--;
        if(curHeart <=0) {
            defeat.Defeat();
            // The score is appended to scoreList, and the whole list is then handed to
            // SaveManager, which appends its items to the saved scores.
            scoreList.Add(score);
            SaveManager.Instance.SaveScore(scoreList);
                }
    }
    [SerializeField]
    private List<int> scoreList;
    public void addScore()
    {
        score++;
        scoreTxt.text = score.ToString();
    }

}
