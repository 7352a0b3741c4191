using UnityEngine;

[System.Serializable]
public class GameInfo {
    public string name;
    public Sprite preview;
}
