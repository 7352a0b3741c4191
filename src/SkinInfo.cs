/*
 * Names one body skin and holds the six sprites it dresses an archer with.
 */
using UnityEngine;

[System.Serializable]
public class SkinInfo {
    public string name;
    public Sprite golova;
    public Sprite telo;
    public Sprite rukaVerh;
    public Sprite rukaNiz;
    public Sprite nogaVerh;
    public Sprite nogaNiz;
}
