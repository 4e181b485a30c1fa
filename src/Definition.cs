/// <summary>
/// Game-wide constants: resource folders, the table's empty value, the boss phase ratios and the
/// object tags.
/// </summary>
public static class Definition
{
    public const string BACKGROUND_PATH = "Background";
    public const string BGM_PATH = "Sound";

    /// <summary>
    /// A Dialogue Name or Text cell holding this value means the line has none (no Local row has
    /// this id).
    /// </summary>
    public const int NULL_VALUE = -1;

    /// <summary>
    /// Boss HP ratios that start the "HP<70" and "HP<30" phases.
    /// </summary>
    public const float BOSS_PROGRESS_ONE_RATIO = 0.7f;
    public const float BOSS_PROGRESS_TWO_RATIO = 0.3f;

    public const string PLAYER_TAG = "Player";
    public const string ENEMY_TAG = "Enemy";
    public const string PLAYER_BULLET_TAG = "PlayerBullet";
    public const string ENEMY_BULLET_TAG = "EnemyBullet";
}
