// Stands in for the SpriteShatter.Shatter component: shatter and reset only keep the state.
namespace SpriteShatter
{
	public class Shatter : UnityEngine.MonoBehaviour
	{
		public bool shattered { get; private set; }
		public void shatter() { shattered = true; }
		public void reset() { shattered = false; }
	}
}
