/*
 * Checks skins, diamonds, purchases, ads and leaderboards through what the game saves in
 * PlayerPrefs, prints to the console, or passes to FakeStore and PlayGamesPlatform. Purchases are
 * refused unless FakeStore.ApproveNextPurchase is called first. Ads are counted by hooking
 * GalriTraUtils.THIS.acIntersClosed, and scores end up in PlayGamesPlatform.Scores, keyed by
 * leaderboard id. Output captures printed lines such as toasts and leaderboard listings.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests : GameTest {
    static int Wallet() {
        // Returns 0 when nothing has been saved, because GetInt defaults to 0.
        return PlayerPrefs.GetInt("diamonds");
    }

    /// <summary>The man on the cart is hit: the apple round is over.</summary>
    static void HitTheMan() {
        // The 0.1 s frame lets the game over after the hit take effect.
        Engine.Collide(Program.Shoot().gameObject, Program.Part(Find<RagdollWithApple>(), "telo"), new Vector2(12f, 6f));
        Engine.Run(0.1f);
    }

    static void AssertNoSkinSaved() {
        foreach (string key in new[] { "skinBody", "skinHead", "skinBow", "skinArrow" }) {
            // The sentinel default shows a key was never written at all, not even as an empty
            // string.
            Assert.Equal("unset", PlayerPrefs.GetString(key, "unset"));
        }
    }

    [Fact]
    public void SavedSkinsDressTheHeroInTheNextScene() {
        Load("Shop");
        HeroSkins hero = Find<HeroSkins>();
        // Passing true saves each choice, and reloading Shop shows the choices are read back,
        // including the bow string turning pure red for bow2.
        hero.ChangeBody("skin2", true);
        hero.ChangeHead("skin2", true);
        hero.ChangeBow("bow2", true);
        hero.ChangeArrow("arrow2", true);
        Load("Shop");
        hero = Find<HeroSkins>();
        Assert.Equal("telo2", hero.telo.sprite.name);
        Assert.Equal("golova2", hero.golova.sprite.name);
        Assert.Equal("bow2", hero.bow.sprite.name);
        Assert.Equal(new Color(1f, 0f, 0f), hero.bowString1.color);
        Assert.Equal("arrow2", hero.arrow1.sprite.name);
    }

    [Fact]
    public void UnknownSkinNameChangesNoSpriteAndSavesNothing() {
        Load("Shop");
        HeroSkins hero = Find<HeroSkins>();
        // A name with no matching sprite, including Skin2 with the wrong case, keeps the default
        // sprites and writes no key.
        hero.ChangeBody("skin9", true);
        hero.ChangeHead("Skin2", true);
        hero.ChangeBow("bow9", true);
        hero.ChangeArrow("arrow9", true);
        Assert.Equal("telo1", hero.telo.sprite.name);
        Assert.Equal("golova1", hero.golova.sprite.name);
        Assert.Equal("bow1", hero.bow.sprite.name);
        Assert.Equal("arrow1", hero.arrow1.sprite.name);
        AssertNoSkinSaved();
    }

    [Fact]
    public void EnemyRandomSkinIsNotSaved() {
        Load("PlaySingle");
        // The enemy gets a skin sprite but no skin key is saved, so its random pick cannot
        // overwrite the player's choice.
        Assert.NotNull(((SingleGameManager)BaseGameManager.instance).enemy.GetComponent<HeroSkins>().telo.sprite);
        AssertNoSkinSaved();
    }

    [Fact]
    public void PlusDiamondsPopupShowsCountAndCreditsWallet() {
        Load("PlayBottles");
        // Three diamonds at (1, 2): the popup shows +3 at that spot, and the wallet, the shop
        // counter and the round total all read 3. The popup is gone within 1.1 s.
        Find<MenuInGame>().AddPlusDiamonds(3, new Vector3(1f, 2f, 0f));
        PlusDiamonds plus = Find<PlusDiamonds>();
        Assert.Equal("+3", plus.diamondsText.text);
        Assert.Equal(new Vector3(1f, 2f, 0f), plus.transform.position);
        Assert.Equal(3, Wallet());
        Assert.Equal("3", SkinsManager.instance.diamondsText.text);
        Assert.Equal(3, BaseGameManager.instance.GetCollectDiamonds());
        Engine.Run(1.1f);
        Assert.True(plus == null);
    }

    [Fact]
    public void PurchaseIsRefusedUnlessApprovedThenGivesDiamondsStopsAdsAndIsRemembered() {
        int adsShown = 0;
        // Counts closed interstitials, so a count of 0 later means no ad was shown.
        GalriTraUtils.THIS.acIntersClosed = () => adsShown++;
        // An unapproved purchase gives no diamonds and does not turn off ads.
        IAPManager.instance.BuyProductID(IAPManager.pDiamonds500);
        Assert.Equal(0, Wallet());
        Assert.False(IAPManager.instance.isPurchaseNoAds);

        FakeStore.ApproveNextPurchase();
        IAPManager.instance.BuyProductID(IAPManager.pDiamonds500);
        // Buying 500 and then 1000 gives 1500, ads are then off, and TryShowFullscreenAd shows
        // nothing.
        Assert.Equal(500, Wallet());
        FakeStore.ApproveNextPurchase();
        IAPManager.instance.BuyProductID(IAPManager.pDiamonds1000);
        Assert.Equal(1500, Wallet());
        Assert.True(IAPManager.instance.isPurchaseNoAds);
        AdmobManager.instance.TryShowFullscreenAd();
        Assert.Equal(0, adsShown);

        // The next start of the game reads the purchase back before any ad.
        Engine.Reset();
        Load("MainMenu");
        Assert.True(IAPManager.instance.isPurchaseNoAds);
    }

    [Fact]
    public void RestoreAsksTheStoreOnAppleDevicesOnly() {
        // The count is compared with its value before the calls, so calls from earlier tests do
        // not matter. On Android, which GameTest sets, no store call is made; on IPhonePlayer
        // exactly one is made.
        int before = FakeStore.RestoreCalls;
        IAPManager.instance.RestorePurchases();
        Assert.Equal(before, FakeStore.RestoreCalls);
        Application.platform = RuntimePlatform.IPhonePlayer;
        IAPManager.instance.RestorePurchases();
        Assert.Equal(before + 1, FakeStore.RestoreCalls);
    }

    [Fact]
    public void GameOverShowsFullscreenAd() {
        int adsShown = 0;
        GalriTraUtils.THIS.acIntersClosed = () => adsShown++;
        Load("PlayApple");
        // The test runs 0.5 s before the hit, and exactly one ad follows the game over.
        Engine.Run(0.5f);
        HitTheMan();
        Assert.True(Find<MenuInGame>().GetIsGameOver());
        Assert.Equal(1, adsShown);
    }

    [Fact]
    public void RewardedVideoButtonShowsAndVideoGivesThirtyDiamonds() {
        Load("Shop");
        Assert.True(Find<ShopDiamondsButtons>().rewardedButton.activeSelf);
        // A finished rewarded video adds 30 to both the wallet and the shop counter.
        AdmobManager.instance.ShowVideoRewarded();
        Assert.Equal(30, Wallet());
        Assert.Equal("30", SkinsManager.instance.diamondsText.text);
        // Toasts are printed with a Toast: prefix.
        string shown = Output(() => GalriTraUtils.THIS.showToastOnUiThread("Not enough diamonds"));
        Assert.Contains("Toast: Not enough diamonds", shown);
    }

    [Fact]
    public void GameOverSubmitsScoreToItsModeLeaderboard() {
        // The player starts signed in.
        Assert.True(Social.localUser.authenticated);
        Load("PlayApple");
        Engine.Run(0.5f);
        // Hitting the apple scores 1. After 2.6 s the man is hit, and game over sends that 1 to
        // the apple board only.
        Engine.Collide(Program.Shoot().gameObject, Find<Apple>().gameObject, new Vector2(12f, 6f));
        Engine.Run(2.6f);
        HitTheMan();
        Assert.Equal(1L, PlayGamesPlatform.Scores["LEADERBOARD_ID_APPLE"]);
        Assert.Single(PlayGamesPlatform.Scores);
        string shown = Output(GooglePlayServicesManager.instance.ShowLeaderboard);
        Assert.Contains("Leaderboard LEADERBOARD_ID_APPLE: 1", shown);
    }

    [Fact]
    public void ScoreGoesToItsModeBoardAndNowhereWhenSignedOut() {
        GooglePlayServicesManager leaderboards = GooglePlayServicesManager.instance;
        // Each mode has its own board id; three submits give three entries.
        leaderboards.SubmitScore(PlayMode.Single, 2);
        leaderboards.SubmitScore(PlayMode.Multiplayer, 3);
        leaderboards.SubmitScore(PlayMode.Bottle, 4);
        Assert.Equal(2L, PlayGamesPlatform.Scores["LEADERBOARD_ID_SINGLE"]);
        Assert.Equal(3L, PlayGamesPlatform.Scores["LEADERBOARD_ID_MULTIPLAYER"]);
        Assert.Equal(4L, PlayGamesPlatform.Scores["LEADERBOARD_ID_BOTTLE"]);
        Assert.Equal(3, PlayGamesPlatform.Scores.Count);

        // After Activate the player is signed out, so the apple score is not stored and
        // ShowLeaderboard prints no Leaderboard line.
        PlayGamesPlatform.Activate();
        leaderboards.SubmitScore(PlayMode.Apple, 5);
        Assert.False(PlayGamesPlatform.Scores.ContainsKey("LEADERBOARD_ID_APPLE"));
        Assert.DoesNotContain("Leaderboard", Output(leaderboards.ShowLeaderboard));
    }
}
