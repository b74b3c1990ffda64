/// <summary>
/// Holds the achievement identifiers as compile-time string constants. Each value is its field name
/// in upper case with the achievement_ prefix turned into ACHIEVEMENT_ID_. Because these are const,
/// the literal is copied into any assembly that references them when it is compiled, so a changed
/// value only reaches callers that are rebuilt.
/// </summary>
public static class AchievementsResources
{
    /// <summary>
    /// The forest, detours and burglar levels each have exactly three of these constants, one each
    /// for any, hard and insane difficulty, spread across this list rather than grouped together.
    /// </summary>
    public const string achievement_complete_level_forest_on_insane_difficulty = "ACHIEVEMENT_ID_COMPLETE_LEVEL_FOREST_ON_INSANE_DIFFICULTY";
    public const string achievement_complete_level_intro = "ACHIEVEMENT_ID_COMPLETE_LEVEL_INTRO";
    public const string achievement_everyone_should_do_it = "ACHIEVEMENT_ID_EVERYONE_SHOULD_DO_IT";
    public const string achievement_complete_level_tutorial = "ACHIEVEMENT_ID_COMPLETE_LEVEL_TUTORIAL";
    public const string achievement_complete_level_forest_on_hard_difficulty = "ACHIEVEMENT_ID_COMPLETE_LEVEL_FOREST_ON_HARD_DIFFICULTY";
    public const string achievement_noob = "ACHIEVEMENT_ID_NOOB";
    public const string achievement_swot = "ACHIEVEMENT_ID_SWOT";
    public const string achievement_complete_level_detours_on_insane_difficulty = "ACHIEVEMENT_ID_COMPLETE_LEVEL_DETOURS_ON_INSANE_DIFFICULTY";
    public const string achievement_complete_level_burglar_on_any_difficulty = "ACHIEVEMENT_ID_COMPLETE_LEVEL_BURGLAR_ON_ANY_DIFFICULTY";
    public const string achievement_complete_level_burglar_on_insane_difficulty = "ACHIEVEMENT_ID_COMPLETE_LEVEL_BURGLAR_ON_INSANE_DIFFICULTY";
    public const string achievement_good_old_times = "ACHIEVEMENT_ID_GOOD_OLD_TIMES";
    public const string achievement_thats_all = "ACHIEVEMENT_ID_THATS_ALL";
    public const string achievement_complete_level_forest_on_any_difficulty = "ACHIEVEMENT_ID_COMPLETE_LEVEL_FOREST_ON_ANY_DIFFICULTY";
    public const string achievement_all_i_need = "ACHIEVEMENT_ID_ALL_I_NEED";
    public const string achievement_complete_level_burglar_on_hard_difficulty = "ACHIEVEMENT_ID_COMPLETE_LEVEL_BURGLAR_ON_HARD_DIFFICULTY";
    public const string achievement_insect_killer = "ACHIEVEMENT_ID_INSECT_KILLER";
    public const string achievement_complete_level_detours_on_any_difficulty = "ACHIEVEMENT_ID_COMPLETE_LEVEL_DETOURS_ON_ANY_DIFFICULTY";
    public const string achievement_persistent = "ACHIEVEMENT_ID_PERSISTENT";
    public const string achievement_complete_level_detours_on_hard_difficulty = "ACHIEVEMENT_ID_COMPLETE_LEVEL_DETOURS_ON_HARD_DIFFICULTY";
}
