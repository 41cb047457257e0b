/*
 * Breaks a window into physics shards when the player walks into it. Start caches the broken
 * window's particle system, shard rigidbodies and their start positions. A player entering the
 * trigger calls BreakWindow, which hides the intact mesh, turns off its solid colliders, shows the
 * broken window and pushes every shard outward. Half a second later a coroutine turns on the
 * broken window's collider and deactivates this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BreakableWindow : MonoBehaviour
{
    public float Force = 3.0f;
    public float Radius = 3.0f;
    public float ExplosionDistance = 0.3f;
    public WINDOW_SIZE windowSize;

    [HideInInspector]
    public GameObject BrokenMedium;
    [HideInInspector]
    public GameObject BrokenLarge;

    private Vector3 explosionPosition;
    private List<Vector3> rbRestartPos = new List<Vector3>();
    private Rigidbody[] shards;
    private GameObject thisWindowSize;
    public GameObject brokenWindow;
    private MeshRenderer meshRenderer;
    private ParticleSystem bugParticles;


    public void Start()
    {
        meshRenderer = GetComponent<MeshRenderer>();
        bugParticles = brokenWindow.transform.GetComponentInChildren<ParticleSystem>();
        // Stopped at start so the particles only play once the window breaks.
        bugParticles.Stop();

        shards = brokenWindow.GetComponentsInChildren<Rigidbody>();

        foreach (var rb in shards)
        {
            rbRestartPos.Add(rb.position);
        }
    }

    private void OnDrawGizmosSelected()
    {
        // The same point is used by BreakWindow, so the gizmo previews the real blast: 1.8 units
        // up and ExplosionDistance units behind the window's forward direction.
        explosionPosition = transform.position + transform.up * 1.8f + (transform.forward * -ExplosionDistance);
        Gizmos.DrawWireSphere(explosionPosition, Radius);
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.CompareTag("Player"))
        {
            BreakWindow();
        }
    }

    /// <summary>
    /// breaks the window
    /// </summary>
    public void BreakWindow()
    {
        bugParticles.Play();
        explosionPosition = transform.position + transform.up * 1.8f + (transform.forward * -ExplosionDistance);

        meshRenderer.enabled = false;
        BoxCollider[] cubeColliders = gameObject.GetComponents<BoxCollider>();

        for (int i = 0; i < cubeColliders.Length; i++)
        {
            // Trigger colliders stay enabled; only the solid ones are switched off.
            if (cubeColliders[i].isTrigger == false)
            {
                cubeColliders[i].enabled = false;
            }
        }
        brokenWindow.SetActive(true);
        // The broken window's own collider stays off during the burst and is turned back on by
        // AddCollider.
        brokenWindow.GetComponent<BoxCollider>().enabled = false;

        foreach (var rb in shards)
        {
            // Impulse mode applies the force at once, with no upward modifier; shards farther than
            // Radius from the point get no push.
            rb.AddExplosionForce(Force, explosionPosition, Radius, 0.0f, ForceMode.Impulse);
        }
        StartCoroutine(AddCollider());
    }

    private IEnumerator AddCollider()
    {
        yield return new WaitForSeconds(0.5f);
        brokenWindow.GetComponent<BoxCollider>().enabled = true;
        gameObject.SetActive(false);
        yield return null;
    }
}
