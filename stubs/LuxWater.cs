// Stand-in for the LuxWater package's water volume: only the enter/exit events the game listens to; plain code, not the vendor's.
using System;
using UnityEngine;

namespace LuxWater
{
    public class LuxWater_WaterVolume : MonoBehaviour
    {
        public static event Action OnEnterWaterVolume;
        public static event Action OnExitWaterVolume;
        bool inside;

        private void Update()
        {
            Camera cam = Camera.main;
            Collider volume = GetComponent<Collider>();
            if (cam == null || volume == null) return;
            bool nowInside = volume.bounds.Contains(cam.transform.position);
            if (nowInside == inside) return;
            inside = nowInside;
            (inside ? OnEnterWaterVolume : OnExitWaterVolume)?.Invoke();
        }
    }
}
