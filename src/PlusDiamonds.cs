/*
 * Shows a diamond reward as a plus-prefixed amount in an optional text label and adds that amount
 * through the shared skins manager.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Purchasing;

public class PlusDiamonds : MonoBehaviour
{
    public TextMeshProUGUI diamondsText;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void SetCountDiamonds(int count)
    {
        if (diamondsText)
        {
            diamondsText.text = "+" + count;
        }

        SkinsManager.instance.IncDiamonds(count);
    }
}
