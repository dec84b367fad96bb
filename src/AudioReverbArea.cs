using UnityEngine;

/// <summary>
/// Audibility is 1 while the scene's AudioListener stands inside one of this object's colliders,
/// else 0.
/// </summary>
public class AudioReverbArea : MonoBehaviour
{
    public AudioReverbData data;
    private Collider[] colliders;
    private AudioListener listener;

    private void Awake()
    {
        colliders = GetComponents<Collider>();
    }

    private void Start()
    {
        listener = FindObjectOfType<AudioListener>();
    }

    private void Update()
    {
        data.audibility = 0;
        foreach (Collider c in colliders)
        {
            if (listener != null && c.bounds.Contains(listener.transform.position))
                data.audibility = 1;
        }
    }
}

[System.Serializable]
public class AudioReverbData
{
    public float audibility;
}
