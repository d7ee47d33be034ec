/*
 * What a child of a line stage's beat point root gives BreakLineStageController.Initialize: a
 * single BeatPoint gives itself, a merged BeatPointGroup the points it holds.
 */
public interface IBeatPointFinder
{
    BeatPoint[] FindBeatPoints();
}
