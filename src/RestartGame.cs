/*
 * Restart reloads the scene at build index 0, dropping all current scene state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RestartGame : MonoBehaviour {

	public void Restart ()
    {
        SceneManager.LoadScene(0);
    }
    
}
