/*
 * The line stage's movement settings (asset "default_line_stage_move_params"), which
 * BreakLineStageController.Initialize copies onto every line controller. LineStageGenerate lays
 * the stage out with the same-named fields of the pfb_BLSC prefab, so both must hold the same
 * values. The line climbs at UpSpeed; a tap sends it across the centre line at SprintAngle, and it
 * then turns out to PathLenX from the centre along TurnXPath (0 to 1) in PathRunTime seconds.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "LineStageMoveParams")]
public class LineStageMoveParams : ScriptableObject
{
    public AnimationCurve TurnXPath;
    public float PathLenX = 1.38f;
    public float SprintAngle = 15f;
    public float PathRunTime = 0.5f;
    public float UpSpeed = 5f;
    public float SprintSpeed = 10f;
    public LayerMask HitLayerMask;
}
