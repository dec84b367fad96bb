/*
 * Moves a splash transform to where the particle system collided with another object, using the
 * first collision event reported for that object.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaterSplashPlacer : MonoBehaviour
{
    public ParticleSystem part;
    public Transform splash;
    public List<ParticleCollisionEvent> collisionEvents;

    private void Awake()
    {
        // One list is reused, and GetCollisionEvents refills it on every collision.
        collisionEvents = new List<ParticleCollisionEvent>();
    }

    private void OnParticleCollision(GameObject other)
    {
        part.GetCollisionEvents(other, collisionEvents);
        splash.position = collisionEvents[0].intersection;
    }
}
