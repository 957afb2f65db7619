/*
 * Keeps one scene-wide audio player reachable through Instance. Music starts in Start, and any
 * caller can play the single effect source through PlaySfx.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [SerializeField] private AudioSource  bgMusic;
    [SerializeField] private AudioSource Sfx;
    public static AudioManager Instance { get; private set; }

    private void Awake()
    {
        // When a second copy wakes up, it destroys its own object, so Instance stays on the first
        // one registered.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }
    private void Start()
    {
        bgMusic.Play();
    }
    public void PlaySfx()
    {
        Sfx.Play();
    }

}
