/*
 * Controls the pause menu. Pause freezes time and audio, shows the menu's main page and frees the
 * cursor. Unpause restores all of these and reloads look sensitivity into CharacterLook. The
 * sensitivity slider works on the square root of the saved value.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class PauseManager : MonoBehaviour
{
    public EventSystem system;
    public GameObject firstSelected;

    public bool paused = false;
    public GameObject pauseCanvas;

    public GameObject main;
    public GameObject options;

    public UnityEvent onPause;
    public UnityEvent onResume;

    public Slider lookSensSlider;
    public InputField field;

    private void Awake()
    {
        pauseCanvas.SetActive(false);
    }

    public void Pause()
    {
        Time.timeScale = 0;
        // Sets a very large fixed step while time is stopped; Unpause puts back 0.02.
        Time.fixedDeltaTime = 1000;
        paused = true;
        pauseCanvas.SetActive(true);
        system.SetSelectedGameObject(firstSelected);
        main.SetActive(true);
        options.SetActive(false);
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
        AudioListener.pause = true;

        UpdateSensitivitySlider();

        onPause.Invoke();
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void UpdateSensitivitySlider()
    {
        // The slider shows the square root of the saved value, so a saved 0.25 appears as 0.5, and
        // squaring in UpdateLookSensitivity restores it.
        lookSensSlider.value = Mathf.Sqrt(PlayerPrefs.GetFloat("LookSens"));
        field.text = Mathf.Pow(lookSensSlider.value,2).ToString();
    }

    public void UpdateLookSensitivity(float f)
    {
        field.text = Mathf.Pow(f, 2).ToString();
        // The value is saved here but reaches CharacterLook only on Unpause, through UpdateSens.
        PlayerPrefs.SetFloat("LookSens",Mathf.Pow(f,2));
    }

    public void Unpause()
    {
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
        Time.timeScale = 1;
        Time.fixedDeltaTime = Time.timeScale * 0.02f;
        CharacterLook.UpdateSens();
        paused = false;
        pauseCanvas.SetActive(false);
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
        AudioListener.pause = false;

        onResume.Invoke();
    }
}
