/*
 * Draws the curve y = a·x² + b·x + c with the LineRenderer from x = l to x = r, using count equal
 * steps and count + 1 points. For example, l = -1, r = 1 and count = 4 gives x at -1, -0.5, 0, 0.5
 * and 1.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class Parabola : MonoBehaviour
{
    public float a;
    public float b;
    public float c;
    public float l;
    public float r;
    public int count;

    LineRenderer lr;

    void Start()
    {
        lr = GetComponent<LineRenderer>();
        lr.positionCount = count;
    }

    void Update()
    {
        var span = r - l;
        var cur = span / count;

        lr.positionCount = count + 1;

        for (int i = 0; i != count + 1; i++)
        {
            Vector2 pos = new Vector2();
            pos.x = l + cur * i;
            pos.y = pos.x * pos.x * a + pos.x * b + c;

            lr.SetPosition(i, pos);
        }
    }



}
