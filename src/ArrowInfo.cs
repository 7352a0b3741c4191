/*
 * Names one arrow skin and holds the three sprites it shows.
 */
using UnityEngine;

[System.Serializable]
public class ArrowInfo {
    public string name;
    public Sprite arrow1;
    public Sprite arrow2;
    public Sprite arrow3;
}
