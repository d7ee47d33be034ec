/*
 * Where the playing stage comes from: the stage catalogue (Game), a stage made from a song on the
 * device by beat detection (DIY), the first-run stage (First), or the XO variant, which shows no
 * score on the game over panel.
 */
public enum ClipType
{
    Game,
    DIY,
    First,
    XO
}
