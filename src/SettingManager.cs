/*
 * Links the music and effects sliders to the audio mixer and PlayerPrefs. Each setter turns the
 * slider value into decibels, sends it to a mixer parameter and stores the raw value. Start
 * restores saved values only when a music value exists.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class SettingManager : MonoBehaviour
{
    [SerializeField] private Slider volumeBGM;
    [SerializeField] private Slider volumeSFX;
    [SerializeField] private AudioMixer mixer;

    private void Start()
    {
        if (PlayerPrefs.HasKey("VolumeBGM"))
        {
            loadVolume();
        }
    }

    public void setVolumeBGM()
    {
        float value = volumeBGM.value;
        // 20 × log10 turns a linear level into decibels: 1 gives 0 dB and 0.1 gives -20 dB.
        mixer.SetFloat("BMG", Mathf.Log10(value)*20f);
        PlayerPrefs.SetFloat("VolumeBGM", value);
    }
    public void setVolumeSFX()
    {
        float value = volumeSFX.value;
        mixer.SetFloat("SFX", Mathf.Log10(value) * 20f);
        PlayerPrefs.SetFloat("VolumeVFX", value);
    }
    private void loadVolume()
    {
        volumeBGM.value = PlayerPrefs.GetFloat("VolumeBGM");
        volumeSFX.value = PlayerPrefs.GetFloat("VolumeVFX");

    }

}
