using UnityEngine;

/// <summary>
/// Survives scene loads, so a copy placed in the level is kept on each reload alongside the new
/// one.
/// </summary>
public class G_Manager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void Win()
    {
        Debug.Log("Beat Level");
        // Reloads the active scene by build index, so winning restarts the same level just as
        // losing does.
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }

    public void Lose()
    {
        Debug.Log("Lost");
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }
}
