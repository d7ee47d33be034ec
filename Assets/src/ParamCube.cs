/*
 * Sets the object's y scale to _startScale plus one audio band value times _maxScale, read from
 * AudioQuan's buffered or raw band array; x and z stay unchanged.
 */
using UnityEngine;

public class ParamCube : MonoBehaviour
{
    public int _band;
    public float _startScale, _maxScale;
    public bool _uesBuffer;

    void Start()
    {

    }

    void Update()
    {
        if (_uesBuffer)
        {
            transform.localScale = new Vector3(transform.localScale.x, (AudioQuan._bandBuffer[_band] * _maxScale) + _startScale, transform.localScale.z);
        }
        if (!_uesBuffer)
        {
            transform.localScale = new Vector3(transform.localScale.x, (AudioQuan._audioBand[_band] * _maxScale) + _startScale, transform.localScale.z);
        }
    }
}
