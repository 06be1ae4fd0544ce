/*
 * Groups three inspector-assigned references on one component; no behaviour of its own.
 */
using UnityEngine;

/// <summary>
/// Periodico container.  
/// </summary>
public class PeriodicoContainer : MonoBehaviour {

    public GameObject periodico;
    public GameObject carMesh;
    public ParticleSystem wind;
}
