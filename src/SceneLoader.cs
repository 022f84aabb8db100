using UnityEngine;
using UnityEngine.SceneManagement;


public class SceneLoader : MonoBehaviour
{
    static SceneLoader instance;

    string LastLoadedScene { get; set; }

    internal static SceneLoader Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("SceneLoader");
                instance = go.AddComponent<SceneLoader>();
            }
            return instance;
        }
    }

    internal System.Action callback;

    void Awake()
    {
        // Keeps the lazily created loader alive across scene loads so it still sees the load
        // finish, even when the load is asked for in the frame the loader is created.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Runs the callback only when the newly active scene has the name last requested. The callback
    /// is not cleared afterwards, so loading that scene again runs it again.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (SceneManager.GetActiveScene().name == LastLoadedScene && callback != null)
        {
            callback();
        }
    }

    public static void LoadScene(string sceneName, System.Action callback = null)
    {
        // A new load replaces any callback still waiting from an earlier request.
        Instance.callback = callback;
        Instance.LastLoadedScene = sceneName;
        SceneManager.LoadScene(sceneName);
    }

    public static AsyncOperation LoadSceneAsync(string sceneName, System.Action callback = null)
    {
        Instance.callback = callback;
        Instance.LastLoadedScene = sceneName;
        return SceneManager.LoadSceneAsync(sceneName);
    }
}
