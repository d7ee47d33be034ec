/*
 * How a stage is played: once through (Normal), or in rounds that speed up until the player fails
 * (Endless).
 */
public enum GameMode
{
    Normal,
    Endless
}
