// Stand-in for the Unity engine, written for this project: Handheld's full-screen movie, which is logged instead of
// played, holding only the members the game calls.
namespace UnityEngine
{
	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			Debug.Log("movie " + path);
			return true;
		}
	}
}
