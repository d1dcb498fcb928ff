/*
 * Loads saved volume and sensitivity slider values from PlayerPrefs, applies them to the audio
 * mixer and player, and then applies and saves each later slider change. Listeners are added only
 * after the initial values are set, so loading does not trigger them. Escape toggles the settings
 * panel, blocking the player and freeing the cursor while it is open.
 */
using Player;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour
{
    [Header("Panel")]
    [SerializeField] private GameObject _panel;

    [Header("Audio Mixer")]
    [SerializeField] private AudioMixer _audioMixer;

    [Header("Volume Sliders")]
    [SerializeField] private Slider _masterSlider;
    [SerializeField] private Slider _musicSlider;
    [SerializeField] private Slider _soundsSlider;

    [Header("Sensitivity")]
    [SerializeField] private Slider _sensitivitySlider;

    [SerializeField, Tooltip("Sensitivity value that maps to slider = 1.")]
    private float _maxSensitivity = 10f;

    /// <summary>
    /// False by default; Start hides the panel without touching this flag, so the first Escape
    /// opens it.
    /// </summary>
    private bool _isOpen;

    private void Start()
    {
        // Defaults apply when nothing is saved: full volume and sensitivity 0.3, which is 3 with
        // the default maximum of 10.
        _masterSlider.value      = PlayerPrefs.GetFloat("Vol_Master", 1f);
        _musicSlider.value       = PlayerPrefs.GetFloat("Vol_Music", 1f);
        _soundsSlider.value      = PlayerPrefs.GetFloat("Vol_Sounds", 1f);
        _sensitivitySlider.value = PlayerPrefs.GetFloat("Sensitivity", 0.3f);

        ApplyVolume("Master", _masterSlider.value);
        ApplyVolume("Music", _musicSlider.value);
        ApplyVolume("Sounds", _soundsSlider.value);
        ApplySensitivity(_sensitivitySlider.value);

        _masterSlider.onValueChanged.AddListener(v =>
        {
            ApplyVolume("Master", v);
            PlayerPrefs.SetFloat("Vol_Master", v);
        });
        _musicSlider.onValueChanged.AddListener(v =>
        {
            ApplyVolume("Music", v);
            PlayerPrefs.SetFloat("Vol_Music", v);
        });
        _soundsSlider.onValueChanged.AddListener(v =>
        {
            ApplyVolume("Sounds", v);
            PlayerPrefs.SetFloat("Vol_Sounds", v);
        });
        _sensitivitySlider.onValueChanged.AddListener(v =>
        {
            ApplySensitivity(v);
            PlayerPrefs.SetFloat("Sensitivity", v);
        });

        _panel.SetActive(false);
    }

    private void Update()
    {
        // Update only runs while this object is active, so deactivating the object also disables
        // the Escape toggle.
        if (Keyboard.current.escapeKey.wasPressedThisFrame)
            SetOpen(!_isOpen);
    }

    private void SetOpen(bool open)
    {
        _isOpen          = open;
        _panel.SetActive(open);

        if (PlayerController.instance != null)
            PlayerController.instance.Blocked = open;

        // The cursor is set even when no PlayerController exists, so closing always relocks and
        // hides it.
        Cursor.lockState = open ? CursorLockMode.None : CursorLockMode.Locked;
        Cursor.visible   = open;
    }

    private void ApplyVolume(string parameter, float sliderValue)
    {
        // Converts the linear slider value to decibels: 1 gives 0 dB, 0.5 about -6 dB and 0.1
        // gives -20 dB. At or below 0.0001 it uses -80 dB, the same value the curve reaches at
        // 0.0001, instead of taking the log of zero.
        float dB = sliderValue > 0.0001f
            ? Mathf.Log10(sliderValue) * 20f
            : -80f;
        // The parameter must match the name of a parameter exposed on the mixer.
        _audioMixer.SetFloat(parameter, dB);
    }

    private void ApplySensitivity(float sliderValue)
    {
        // The product is computed before the null check, but it is only applied when a
        // PlayerController instance exists; otherwise it is dropped until the slider changes
        // again.
        float sensitivity = sliderValue * _maxSensitivity;
        if (PlayerController.instance == null) return;
        PlayerController.instance.Movement.SetSensitivity(sensitivity);
        PlayerController.instance.CameraRot.SetSensitivity(sensitivity);
    }
}
