// Stand-in for Unity's ParticleSystem: it keeps its playing state and settings; no particles are simulated.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float emissionRate = 10f;
		public float startRotation;
		private bool _playing;
		private bool _paused;

		public bool isPlaying
		{
			get { return _playing && !_paused; }
		}

		public void Play(bool withChildren = true)
		{
			foreach (var ps in Systems(withChildren))
			{
				ps._playing = true;
				ps._paused = false;
			}
		}

		public void Stop(bool withChildren = true)
		{
			foreach (var ps in Systems(withChildren))
			{
				ps._playing = false;
				ps._paused = false;
			}
		}

		public void Pause(bool withChildren = true)
		{
			foreach (var ps in Systems(withChildren))
			{
				ps._paused = ps._playing;
			}
		}

		// There are no live particles to remove.
		public void Clear()
		{
		}

		private ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}
	}

	// The legacy particle; the game only declares a field of this type.
	public struct Particle
	{
	}
}
