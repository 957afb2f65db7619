// Stand-in for the Unity engine's UI, TextMeshPro, audio mixer, scene and input modules: only what the scripts
// and the host (example/) call. Setting a slider to a new value calls what the scene wires to its change.
using System;

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public Action onClick;
    }

    public class Slider : Component
    {
        private float current;
        public float minValue, maxValue = 1;
        public Action<float> onValueChanged;

        public float value
        {
            get => current;
            set
            {
                float clamped = Math.Clamp(value, minValue, maxValue);
                if (clamped == current)
                    return;
                current = clamped;
                onValueChanged?.Invoke(clamped);
            }
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Component
    {
        public string text;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : UnityEngine.Component
    {
        // An option index; -1 means nothing is selected.
        public int value;
    }
}

namespace UnityEngine.Audio
{
    // Prints what would be heard.
    public class AudioMixer : Object
    {
        public void SetFloat(string parameter, float value) => Console.WriteLine($"[mixer] {parameter} {value:0.0} dB");
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Takes effect at the end of the frame.
        public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
    }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public struct CallbackContext { }
    }

    // Hands each click to what the scene wires to it.
    public class PlayerInput : Component
    {
        public Action<InputAction.CallbackContext> onClick;
    }
}
