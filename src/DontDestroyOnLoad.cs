/*
 * Keeps the first object with this script alive across scene loads and destroys any later one,
 * using a static flag that lasts the whole run.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
    private static bool initialized = false;

    void Start()
    {
        if (initialized)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            initialized = true;
        }
    }
}
