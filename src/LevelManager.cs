/*
 * Switches scenes by name through SceneManager.LoadScene.
 */
using UnityEngine.SceneManagement;

namespace game_core
{
    public static class LevelManager
    {
        public static void Load(string sceneName)
        {
            SceneManager.LoadScene(sceneName);
        }
    }
}
