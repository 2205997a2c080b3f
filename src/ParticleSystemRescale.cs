/*
 * Each physics step sets the particle start size to startSize times the object's world x scale,
 * e.g. 0.5 at scale 2 gives 1; the y and z scales are not used.
 */
using UnityEngine;

public class ParticleSystemRescale : MonoBehaviour
{
    private ParticleSystem _particleSystem;
    private ParticleSystem particleSystem
    {
        get
        {
            if (_particleSystem == null)
            {
                _particleSystem = GetComponent<ParticleSystem>();
            }
            return _particleSystem;
        }
    }

    public float startSize;
    void FixedUpdate()
    {
        particleSystem.startSize = startSize * transform.lossyScale.x;
    }

}
