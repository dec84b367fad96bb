/*
 * Reloads the first loaded scene, found by name, whenever the ResetObject button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;

[RequireComponent(typeof(Image))]
public class ForcedReset : MonoBehaviour
{
    void Update()
    {
        if (CrossPlatformInputManager.GetButtonDown("ResetObject"))
        {
            SceneManager.LoadScene(SceneManager.GetSceneAt(0).name);
        }
    }
}
