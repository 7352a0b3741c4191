/*
 * Shows the rewarded-video button only when ads want it and a rewarded video is loaded.
 */
using UnityEngine;

public class ShopDiamondsButtons : MonoBehaviour {
    public GameObject rewardedButton;

    void Start() {
        RefreshRewardedButton();
    }

    public void RefreshRewardedButton() {
        rewardedButton.SetActive(AdmobManager.instance.NeedShowRewardedButton() && AdmobManager.instance.IsLoadVideoRewarded());
    }
}
