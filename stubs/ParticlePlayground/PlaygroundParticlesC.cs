// Stand-in for the Particle Playground plug-in's particle system component: only the particle sizes
// that the scripts set. Nothing is drawn.
using UnityEngine;

namespace ParticlePlayground
{
	public class PlaygroundParticlesC : MonoBehaviour
	{
		public float sizeMin;
		public float sizeMax;
	}
}
