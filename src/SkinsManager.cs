/*
 * Keeps the skin catalogs and the diamond wallet across scene loads. The first instance becomes
 * the static one and shows the wallet; later copies destroy their object. The random pickers draw
 * an index into a catalog, and IncDiamonds updates the "diamonds" PlayerPrefs value before
 * refreshing the display.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinsManager : MonoBehaviour {
    public static SkinsManager instance = null;

    public SkinInfo[] skins;
    public BowInfo[] bows;
    public ArrowInfo[] arrows;

    public Text diamondsText;

    private void Awake() {
        if (instance == null) {
            Debug.Log("SkinsManager init");
            instance = this;
            DontDestroyOnLoad(gameObject);
            RefreshAllAvailables();
        } else {
            Debug.Log("SkinsManager already init");
            Destroy(gameObject);
        }
    }

    public string GetRandomBodySkinName() {
        // Random.Range excludes its int maximum, so with two skins the index is 0 or 1; an empty
        // array throws.
        return skins[Random.Range(0, skins.Length)].name;
    }

    public string GetRandomHeadSkinName() {
        return skins[Random.Range(0, skins.Length)].name;
    }

    public string GetRandomBowSkinName() {
        return bows[Random.Range(0, bows.Length)].name;
    }

    public string GetRandomArrowSkinName() {
        return arrows[Random.Range(0, arrows.Length)].name;
    }

    public void IncDiamonds(int count) {
        // A negative count subtracts, with no lower bound.
        PlayerPrefs.SetInt("diamonds", PlayerPrefs.GetInt("diamonds", 0) + count);
        RefreshAllAvailables();
    }

    public void RefreshAllAvailables() {
        if (diamondsText) {
            diamondsText.text = PlayerPrefs.GetInt("diamonds", 0).ToString();
        }
    }
}
