/*
 * Debug (GM) switches. With stageAutoMode on, stages play themselves (StageManager.auto), and the
 * top score is neither saved nor sent to the leaderboard.
 */
public static class GMController
{
    public static bool stageAutoMode;
}
