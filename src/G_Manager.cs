using UnityEngine;

/// <summary>
/// Survives scene loads; the copy placed in the reloaded level removes itself, so one is kept.
/// </summary>
public class G_Manager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if (FindObjectsOfType<G_Manager>().Length > 1)
        {
            Destroy(gameObject);
            return;
        }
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
