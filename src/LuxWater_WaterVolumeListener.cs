/*
 * Logs a message when a water volume raises its enter or exit event.
 */
using UnityEngine;

public class LuxWater_WaterVolumeListener : MonoBehaviour
{
    void OnEnable() {
        LuxWater.LuxWater_WaterVolume.OnEnterWaterVolume += Enter;
        LuxWater.LuxWater_WaterVolume.OnExitWaterVolume += Exit;
    }

    /// <summary>
    /// Unsubscribing keeps the static events from calling a disabled or destroyed component.
    /// </summary>
    void OnDisable() {
        LuxWater.LuxWater_WaterVolume.OnEnterWaterVolume -= Enter;
        LuxWater.LuxWater_WaterVolume.OnExitWaterVolume -= Exit;
    }

    void Enter() {
        Debug.Log("Entered.");
    }

    void Exit() {
        Debug.Log("Exited.");
    }
}
