/*
 * Names one bow skin with its sprite and bowstring color.
 */
using UnityEngine;

[System.Serializable]
public class BowInfo {
    public string name;
    public Sprite bow;
    public Color colorTeteva;
}
