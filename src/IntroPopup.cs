/*
 * Shows a paged text panel at startup and advances one page per press of E. The settings menu
 * object stays inactive until the last page is closed. While pages show, the player controller is
 * blocked and the cursor is freed; closing reverses both and then re-enables the settings menu.
 */
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class IntroPopup : MonoBehaviour
{
    [SerializeField, Tooltip("Root GameObject of the popup panel.")]
    private GameObject _panel;

    [SerializeField, Tooltip("Text component that displays the current page.")]
    private TMP_Text _bodyText;

    [SerializeField, TextArea(3, 8)]
    private string[] _pages;

    [SerializeField, Tooltip("SettingsMenu GameObject to disable during intro.")]
    private GameObject _settingsMenuObject;

    private int _currentPage;

    private void Awake()
    {
        if (_settingsMenuObject != null) _settingsMenuObject.SetActive(false);
    }

    private void Start()
    {
        // With no pages there is nothing to show, so the panel is hidden and the settings menu is
        // enabled at once instead of waiting for a Close that would never come.
        if (_pages == null || _pages.Length == 0)
        {
            _panel.SetActive(false);
            Unlock();
            return;
        }

        ShowPage(0);
    }

    private void Update()
    {
        // The panel's own active state serves as the open flag, so E presses are ignored once
        // Close has hidden it.
        if (!_panel.activeSelf) return;
        if (Keyboard.current.eKey.wasPressedThisFrame) Advance();
    }

    private void ShowPage(int index)
    {
        _currentPage   = index;
        _bodyText.text = _pages[index];
        _panel.SetActive(true);

        // Blocking the player and freeing the cursor only happen when a PlayerController instance
        // exists; the page text and panel are shown either way.
        if (PlayerController.instance != null)
        {
            PlayerController.instance.Blocked = true;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible   = true;
        }
    }

    private void Advance()
    {
        // Example: with three pages, pressing E on index 2 gives next = 3, which is not below 3,
        // so the popup closes instead of showing another page.
        int next = _currentPage + 1;
        if (next < _pages.Length)
        {
            ShowPage(next);
            return;
        }

        Close();
    }

    private void Close()
    {
        _panel.SetActive(false);

        if (PlayerController.instance != null)
        {
            PlayerController.instance.Blocked = false;
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible   = false;
        }

        Unlock();
    }

    private void Unlock()
    {
        // settings menu becomes usable from here on
        if (_settingsMenuObject != null) _settingsMenuObject.SetActive(true);
    }
}
