/*
 * Hides its own popup object when HidePopup is called.
 */
using UnityEngine;

public class MoreGamesTryThisGame : MonoBehaviour {
    public void HidePopup() {
        gameObject.SetActive(false);
    }
}
