// Stand-in for UnityEngine's ParticleSystem: it keeps whether it plays and loops; no particles are simulated or drawn.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private readonly MainModule myMain = new MainModule();

		public bool isPlaying { get; private set; }

		public MainModule main
		{
			get { return myMain; }
		}

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public class MainModule
		{
			public bool loop { get; set; }
		}
	}
}
