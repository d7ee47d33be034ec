/*
 * Moves the main camera in x and y each LateUpdate and keeps its z. With a target, y follows the
 * target and x is interpolated along the pathPoints polyline at that height. Without a target, y
 * climbs at moveSpeed. pathPoints are read as sorted by increasing y.
 */
using UnityEngine;

public class StageCameraAI : MonoBehaviour
{
    public Vector2[] pathPoints;
    public StageController target;
    public float y;
    public float moveSpeed;
    private Transform cameraTransfom;

    void OnEnable()
    {
        cameraTransfom = Camera.main.transform;
    }

    void LateUpdate()
    {
        float resultY = 0;
        float resultX = 0;
        if (target)
        {
            resultY = target.position.y;
            resultX = target.position.x;
            // Scans segments from the top down for the first whose lower end is at or below y. For
            // points (0,0) and (2,10) at y 5, this gives x 1. Below the first point, x keeps the
            // target's x.
            for (int i = pathPoints.Length - 2; i > -1; i--)
            {
                if (pathPoints[i].y <= resultY)
                {
                    resultX = Mathf.Lerp(pathPoints[i].x, pathPoints[i + 1].x, (resultY - pathPoints[i].y) / (pathPoints[i + 1].y - pathPoints[i].y));
                    break;
                }
            }
        }
        else
        {
            y += moveSpeed * Time.deltaTime;
            resultY = y;
            // Without a target, x stays 0 whenever y is below the first point or fewer than two
            // points exist.
            for (int i = pathPoints.Length - 2; i > -1; i--)
            {
                if (pathPoints[i].y <= resultY)
                {
                    resultX = Mathf.Lerp(pathPoints[i].x, pathPoints[i + 1].x, (resultY - pathPoints[i].y) / (pathPoints[i + 1].y - pathPoints[i].y));
                    break;
                }
            }
        }
        cameraTransfom.position = new Vector3(resultX, resultY, cameraTransfom.position.z);
    }
}
