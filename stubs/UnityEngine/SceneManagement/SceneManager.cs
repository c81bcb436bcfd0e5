// Stand-in for the Unity engine (UnityEngine.SceneManagement.SceneManager, Scene): the scene name the host loaded.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		readonly string m_Name;

		internal Scene(string name)
		{
			m_Name = name;
		}

		public string name { get { return m_Name ?? string.Empty; } }
	}

	public static class SceneManager
	{
		internal static string s_ActiveScene = string.Empty;

		public static Scene GetActiveScene()
		{
			return new Scene(s_ActiveScene);
		}
	}
}
