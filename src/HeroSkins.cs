/*
 * Dresses a character's sprite renderers from the SkinsManager catalogues, looking each skin up by
 * name. On Start it either asks SkinsManager for random names (needRandomSkin) or reads the names
 * last saved in PlayerPrefs, then passes each name to the matching Change method. Each Change
 * method turns the name into an array index with its own linear search, and it touches renderers
 * only when that index is in range, so an unknown name leaves the current sprites as they are. A
 * name is saved to PlayerPrefs only when a caller passes needSave true and the lookup succeeded.
 */
using UnityEngine;

public class HeroSkins : MonoBehaviour {
    /// <summary>
    /// When true, Start picks random skin names and never reads or writes PlayerPrefs.
    /// </summary>
    public bool needRandomSkin;
    public SpriteRenderer golova;
    public SpriteRenderer telo;
    public SpriteRenderer rukaRT;
    public SpriteRenderer rukaRB;
    public SpriteRenderer rukaLT;
    public SpriteRenderer rukaLB;
    public SpriteRenderer nogaRT;
    public SpriteRenderer nogaRB;
    public SpriteRenderer nogaLT;
    public SpriteRenderer nogaLB;
    public SpriteRenderer bow;
    public SpriteRenderer bowString1;
    public SpriteRenderer bowString2;
    /// <summary>
    /// RagdollWithBow also reads the three arrow renderers when it fires, so each spawned arrow
    /// gets the same sprites.
    /// </summary>
    public SpriteRenderer arrow1;
    public SpriteRenderer arrow2;
    public SpriteRenderer arrow3;

    // Use this for initialization
    void Start () {
        if (needRandomSkin == true)
        {
            GenerateRandomForEnemy();
        }
        else
        {
            // Each key falls back to a default name when nothing was saved. For example, a fresh
            // install looks up skin1, skin1, bow1 and arrow1.
            string skinBody = PlayerPrefs.GetString("skinBody", "skin1");
            string skinHead = PlayerPrefs.GetString("skinHead", "skin1");
            string skinBow = PlayerPrefs.GetString("skinBow", "bow1");
            string skinArrow = PlayerPrefs.GetString("skinArrow", "arrow1");

            Debug.Log("skinBody = " + skinBody);
            Debug.Log("skinHead = " + skinHead);
            Debug.Log("skinBow  = " + skinBow);

            // needSave is false because these names came from PlayerPrefs, so writing them back
            // would change nothing.
            ChangeBody(skinBody, false);
            ChangeHead(skinHead, false);
            ChangeBow(skinBow, false);
            ChangeArrow(skinArrow, false);
        }
    }

    /// <summary>
    /// Applies the whole skin at one catalogue index, golova and telo plus all limbs, without a
    /// name lookup. An out-of-range index or a missing SkinsManager leaves everything unchanged.
    /// </summary>
    void InitSkin(int index)
    {
        if (SkinsManager.instance != null && index >= 0 && index < SkinsManager.instance.skins.Length)
        {
            golova.sprite = SkinsManager.instance.skins[index].golova;
            telo.sprite = SkinsManager.instance.skins[index].telo;
            // Left and right limbs share the same upper and lower sprites, and only the target
            // renderers differ.
            rukaRT.sprite = SkinsManager.instance.skins[index].rukaVerh;
            rukaRB.sprite = SkinsManager.instance.skins[index].rukaNiz;
            rukaLT.sprite = SkinsManager.instance.skins[index].rukaVerh;
            rukaLB.sprite = SkinsManager.instance.skins[index].rukaNiz;
            nogaRT.sprite = SkinsManager.instance.skins[index].nogaVerh;
            nogaRB.sprite = SkinsManager.instance.skins[index].nogaNiz;
            nogaLT.sprite = SkinsManager.instance.skins[index].nogaVerh;
            nogaLB.sprite = SkinsManager.instance.skins[index].nogaNiz;
        }
    }

    /// <summary>
    /// Sets telo and the eight limb renderers from the skin found by name, leaving golova alone so
    /// body and head can come from different entries. Unlike the bow and arrow renderers, these
    /// renderers are not null-checked.
    /// </summary>
    public void ChangeBody(string name, bool needSave)
    {
        int index = GetIndexForNameSkin(name);
        if (SkinsManager.instance != null && index >= 0 && index < SkinsManager.instance.skins.Length)
        {
            telo.sprite = SkinsManager.instance.skins[index].telo;
            rukaRT.sprite = SkinsManager.instance.skins[index].rukaVerh;
            rukaRB.sprite = SkinsManager.instance.skins[index].rukaNiz;
            rukaLT.sprite = SkinsManager.instance.skins[index].rukaVerh;
            rukaLB.sprite = SkinsManager.instance.skins[index].rukaNiz;
            nogaRT.sprite = SkinsManager.instance.skins[index].nogaVerh;
            nogaRB.sprite = SkinsManager.instance.skins[index].nogaNiz;
            nogaLT.sprite = SkinsManager.instance.skins[index].nogaVerh;
            nogaLB.sprite = SkinsManager.instance.skins[index].nogaNiz;
            // Saving sits inside the range check, so an unknown name is neither shown nor stored.
            if (needSave)
            {
                PlayerPrefs.SetString("skinBody", name);
                Debug.Log("set skinBody = " + name);
            }
        }
    }

    /// <summary>
    /// Looks the name up in the same skins array as ChangeBody but copies only the golova sprite.
    /// </summary>
    public void ChangeHead(string name, bool needSave)
    {
        int index = GetIndexForNameSkin(name);
        if (SkinsManager.instance != null && index >= 0 && index < SkinsManager.instance.skins.Length)
        {
            golova.sprite = SkinsManager.instance.skins[index].golova;
            if (needSave)
            {
                PlayerPrefs.SetString("skinHead", name);
                Debug.Log("set skinHead = " + name);
            }
        }
    }

    /// <summary>
    /// Searches the bows array, not skins. It applies the bow sprite and the colorTeteva tint of
    /// both string renderers only to renderers that are assigned, so a character without a bow
    /// still accepts the call.
    /// </summary>
    public void ChangeBow(string name, bool needSave)
    {
        int index = GetIndexForNameSkinBow(name);
        if (SkinsManager.instance != null && index >= 0 && index < SkinsManager.instance.bows.Length)
        {
            if (bow)
            {
                bow.sprite = SkinsManager.instance.bows[index].bow;
            }

            if (bowString1)
            {
                bowString1.color = SkinsManager.instance.bows[index].colorTeteva;
            }
            if (bowString2)
            {
                bowString2.color = SkinsManager.instance.bows[index].colorTeteva;
            }

            if (needSave)
            {
                PlayerPrefs.SetString("skinBow", name);
                Debug.Log("set skinBow = " + name);
            }
        }
    }

    /// <summary>
    /// Copies the three arrow sprites of the matched entry, skipping any unassigned renderer one by
    /// one.
    /// </summary>
    public void ChangeArrow(string name, bool needSave)
    {
        int index = GetIndexForNameSkinArrow(name);
        if (SkinsManager.instance != null && index >= 0 && index < SkinsManager.instance.arrows.Length)
        {
            if (arrow1)
            {
                arrow1.sprite = SkinsManager.instance.arrows[index].arrow1;
            }
            if (arrow2)
            {
                arrow2.sprite = SkinsManager.instance.arrows[index].arrow2;
            }
            if (arrow3)
            {
                arrow3.sprite = SkinsManager.instance.arrows[index].arrow3;
            }
            

            if (needSave)
            {
                PlayerPrefs.SetString("skinArrow", name);
                Debug.Log("set skinArrow = " + name);
            }
        }
    }


    /// <summary>
    /// Returns the position of the first skin whose name equals the argument, or -1 when none
    /// matches or SkinsManager is missing. Example: names skin1, skin2, skin3 and the argument
    /// skin2 give 1. Duplicate names resolve to the earliest entry.
    /// </summary>
    private int GetIndexForNameSkin(string name)
    {
        int counter = 0;
        if (SkinsManager.instance != null)
        {
            foreach (SkinInfo info in SkinsManager.instance.skins)
            {
                if (info.name == name)
                {
                    return counter;
                }
                counter++;
            }
        }
        return -1;
    }

    /// <summary>
    /// Same search as GetIndexForNameSkin, run over the bows array.
    /// </summary>
    private int GetIndexForNameSkinBow(string name)
    {
        int counter = 0;
        if (SkinsManager.instance != null)
        {
            foreach (BowInfo info in SkinsManager.instance.bows)
            {
                if (info.name == name)
                {
                    return counter;
                }
                counter++;
            }
        }
        return -1;
    }


    /// <summary>
    /// Same search as GetIndexForNameSkin, run over the arrows array.
    /// </summary>
    private int GetIndexForNameSkinArrow(string name)
    {
        int counter = 0;
        if (SkinsManager.instance != null)
        {
            foreach (ArrowInfo info in SkinsManager.instance.arrows)
            {
                if (info.name == name)
                {
                    return counter;
                }
                counter++;
            }
        }
        return -1;
    }

    /// <summary>
    /// Asks SkinsManager for one random name per part and applies them unsaved, so this path never
    /// overwrites the stored choice. With no SkinsManager nothing changes.
    /// </summary>
    private void GenerateRandomForEnemy()
    {
        if (SkinsManager.instance != null)
        {
            string randomSkinBody = SkinsManager.instance.GetRandomBodySkinName();
            string randomSkinHead = SkinsManager.instance.GetRandomHeadSkinName();
            string randomBowName = SkinsManager.instance.GetRandomBowSkinName();
            string randomSkinArrowName = SkinsManager.instance.GetRandomArrowSkinName();

            ChangeBody(randomSkinBody, false);
            ChangeHead(randomSkinHead, false);
            ChangeBow(randomBowName, false);
            ChangeArrow(randomSkinArrowName, false);
        }
    }
}
