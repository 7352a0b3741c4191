/*
 * One listed game: display name, store link and preview sprite.
 */
using UnityEngine;

[System.Serializable]
public class GameInfo {
    public string name;
    public string url;
    public Sprite preview;
}
