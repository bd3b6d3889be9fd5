/// <summary>
/// Collects the Play Games achievement and leaderboard identifiers as string constants, so callers
/// pass a named field instead of a literal. Because the values are const, the compiler copies them
/// into every caller, and a changed ID only reaches code that is recompiled. Order here carries no
/// meaning, since each entry is used by name.
/// </summary>
public static class GPGSIds
{
    public const string achievement_adept_explorer_i = "ACHIEVEMENT_ID_ADEPT_EXPLORER_I";
    public const string achievement_veteran_explorer_ii = "ACHIEVEMENT_ID_VETERAN_EXPLORER_II";
    public const string achievement_professional_explorer_i = "ACHIEVEMENT_ID_PROFESSIONAL_EXPLORER_I";
    public const string achievement_professional_explorer_ii = "ACHIEVEMENT_ID_PROFESSIONAL_EXPLORER_II";
    public const string achievement_adept_explorer_ii = "ACHIEVEMENT_ID_ADEPT_EXPLORER_II";
    public const string achievement_novice_explorer_i = "ACHIEVEMENT_ID_NOVICE_EXPLORER_I";
    public const string achievement_veteran_explorer_i = "ACHIEVEMENT_ID_VETERAN_EXPLORER_I";
    public const string leaderboard_total_score = "LEADERBOARD_ID_TOTAL_SCORE";
    public const string achievement_novice_explorer_ii = "ACHIEVEMENT_ID_NOVICE_EXPLORER_II";
    public const string achievement_master_explorer = "ACHIEVEMENT_ID_MASTER_EXPLORER";
    public const string achievement_conqueror = "ACHIEVEMENT_ID_CONQUEROR";
}
