/// <summary>
/// Holds compile-time string constants for five achievements and four leaderboards. Because they
/// are const, each value is copied into the code that references it at build time, so changing one
/// needs those callers rebuilt.
/// </summary>
public static class GPGSIds
{
    public const string achievement_3 = "YOUR_ACHIEVEMENT_3_ID";
    public const string achievement_4 = "YOUR_ACHIEVEMENT_4_ID";
    public const string achievement_5 = "YOUR_ACHIEVEMENT_5_ID";
    public const string leaderboard_count_win_multiplayer_duels = "YOUR_LEADERBOARD_COUNT_WIN_MULTIPLAYER_DUELS_ID";
    public const string leaderboard_score_mode_bottle = "YOUR_LEADERBOARD_SCORE_MODE_BOTTLE_ID";
    public const string leaderboard_score_single_duel = "YOUR_LEADERBOARD_SCORE_SINGLE_DUEL_ID";
    public const string leaderboard_score_mode_apple = "YOUR_LEADERBOARD_SCORE_MODE_APPLE_ID";
    public const string achievement_1 = "YOUR_ACHIEVEMENT_1_ID";
    public const string achievement_2 = "YOUR_ACHIEVEMENT_2_ID";
}
