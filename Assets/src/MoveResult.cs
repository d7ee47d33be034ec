/*
 * Outcome of one movement step of the line controller: it moved on, missed a beat point, failed
 * (hit nothing / fell off), or reached the point where the stage switches to another stage type.
 */
public enum MoveResult
{
    Success,
    Miss,
    Fail,
    ChanageStage
}
