/*
 * Keeps a single SoundManager across scene loads: the first to wake becomes instance and is kept,
 * and any later one destroys its own object.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
    public static SoundManager instance = null;

    public bool isSound = true;

    private void Awake() {
        if (instance == null) {
            Debug.Log("SoundManager init");
            instance = this;
            DontDestroyOnLoad(gameObject);
        } else {
            Debug.Log("SoundManager already init");
            Destroy(gameObject);
        }
    }
}
