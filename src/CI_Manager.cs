/*
 * A singleton that owns the active character and, each frame, asks it for a camera pose and hands
 * that pose to CharacterCamera. It also sets the cursor state for the menu and toggles pause. It
 * skips the character update while paused. Characters are swapped through CharacterSwitch, which
 * deactivates the old character before activating the new one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CI_Manager : MonoBehaviour
{
    public static CI_Manager Instance;

    public CharacterInstance activeCharacter;
    [HideInInspector] public CharacterInput input;

    public PauseManager pauseManager;

    public bool inMenu = true;

    public CharacterCamera charCam;

    private void Awake()
    {
        // A second manager destroys only this component, not its GameObject, and the rest of Awake
        // still runs on it.
        if (Instance == null) Instance = this;
        else Destroy(this);
        input = GetComponent<CharacterInput>();

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    private void Start()
    {
        if (activeCharacter != null) activeCharacter.OnActivate();
    }

    private void Update()
    {
        if (inMenu)
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
        else
        {
            //Pause
            if (input.GetButtonDown("Pause"))
            {
                if (pauseManager.paused) pauseManager.Unpause();
                else pauseManager.Pause();
            }
        }


        // The return comes after the pause check, so the pause button still works while paused but
        // no character updates.
        if (activeCharacter == null || pauseManager.paused) return;



        Vector3 position;
        Quaternion rotation;

        activeCharacter.GetCameraPose(out position,out rotation, input);

        charCam.UpdateTransform(position, rotation);


    }

    public void LeaveMenu()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        inMenu = false;
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void HelpUs()
    {
        Application.OpenURL("https://social.example/exampleartist");
    }

    public void CharacterSwitch(CharacterInstance oldCharacter, CharacterInstance newCharacter)
    {

        // Requests from a character that isn't active are ignored, so only the current character
        // can hand off control.
        if (activeCharacter != oldCharacter) return;

        oldCharacter.OnDeactivate();
        newCharacter.OnActivate();
        activeCharacter = newCharacter;
    }

}
