/*
 * Caps the application at 60 frames per second when Start runs.
 */
using UnityEngine;

public class FPSManager : MonoBehaviour {
    private float deltaTime = 0.0f;
    public bool showFPS = true;

    void Start() {
        Application.targetFrameRate = 60;
    }

    void Update() {
    }

    void OnGUI() {
        
    }
}
