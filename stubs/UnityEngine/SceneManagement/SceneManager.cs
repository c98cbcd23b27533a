// Stand-in for the engine (Unity): scene loading; the host's EngineLoop.SceneBuilder makes the scene.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// On the next frame every object not kept by DontDestroyOnLoad is destroyed, then the scene is built.
		public static void LoadSceneAsync(string sceneName)
		{
			EngineLoop.LoadScene(sceneName);
		}
	}
}
