using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the game's scenes by their SCENE value.
/// </summary>
public static class SceneTransitor
{
    public static void LoadScene(SCENE scene)
    {
        SceneManager.LoadScene(scene.ToString());
    }

    public static AsyncOperation LoadSceneAsync(SCENE scene)
    {
        return SceneManager.LoadSceneAsync(scene.ToString());
    }
}
