/*
 * Loads the Main scene, replacing the current scene, when GoMain is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Ending : MonoBehaviour
{
    public void GoMain()
    {
        SceneManager.LoadScene("Main");
    }

}
