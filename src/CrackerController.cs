/*
 * Collects every ParticleSystem under this object once in Start and plays them all at once in
 * Play. Play therefore needs Start to have run first.
 */
using UnityEngine;

public class CrackerController : MonoBehaviour
{
    ParticleSystem[] cracker_Particles;

    private void Start() {
        cracker_Particles = GetComponentsInChildren<ParticleSystem>();
    }

    public void Play() {
        foreach(ParticleSystem particle in cracker_Particles) {
            particle.Play();
        }
    }
}
