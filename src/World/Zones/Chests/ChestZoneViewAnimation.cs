/*
 * Controls a spawned chest's particle phases. Both particle objects are hidden on Awake. The
 * impact particles are shown when PlayImpactParticles is called. PlayParticlesAndDestroy shows the
 * destroy particles, hides the chest mesh and destroys the GameObject once the particle system's
 * duration has passed. Both particle fields must be assigned in the inspector.
 */
using System.Collections;
using Inventory.Chests;
using UnityEngine;

namespace World.Zones.Chests 
{
    [RequireComponent(typeof(MeshRenderer))]
    [RequireComponent (typeof(ChestView))]
    public class ChestZoneViewAnimation : MonoBehaviour 
    {
        [SerializeField] private ParticleSystem impactParticles;
        [SerializeField] private ParticleSystem onDestroyParticles;

        private void Awake()
        {
            // Both are hidden here and shown only when the matching method activates them.
            impactParticles.gameObject.SetActive(false);
            onDestroyParticles.gameObject.SetActive(false);
        }

        public void PlayImpactParticles()
        {
            impactParticles.gameObject.SetActive(true);
        }

        public void PlayParticlesAndDestroy()
        {
            onDestroyParticles.gameObject.SetActive(true);

            //turn off the mesh renderer...
            GetComponent<MeshRenderer>().enabled = false;

            //destroy after particles done playing...
            StartCoroutine(destroyAfterDelay());
        }

        private IEnumerator destroyAfterDelay()
        {
            // Waits the particle system's configured duration, then destroys the chest together
            // with its particle children.
            yield return new WaitForSeconds(onDestroyParticles.duration);

            Destroy(gameObject);
        }
    }
}
