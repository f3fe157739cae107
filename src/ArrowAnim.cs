/*
 * Moves this object's local position from a start point to an end point over and over, after
 * turning it so its local up axis faces along the path; StartAnim sets the path and starts the
 * motion, and Stop freezes it in place.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArrowAnim : MonoBehaviour
{
    private Vector3 _startPos = Vector3.zero;
    private Vector3 _endPos = Vector3.zero;
    private float _speed = 5;
    private const int _dragUnitTime = 1; // 单位长度时间
    private Transform _tran;
    private bool _beginDrag;
    private float _dragTime = 0; // 总滑动时间
    private float _timer = 0; // 总时间


    void Awake()
    {
        _tran = this.gameObject.transform;
        _beginDrag = false;
    }
    void Update()
    {
        if (_beginDrag)
        {
            if (_timer > _dragTime)
                _timer = 0;
            // The timer advances by _speed per frame, not per second: with a path of length 20 and
            // speed 5, t goes 0, 0.25, 0.5, 0.75, 1, then the timer passes 20 and restarts at 0.
            float t = _timer / _dragTime;
            _tran.localPosition = _startPos + t * (_endPos - _startPos);
            _timer += _speed;
        }
    }

    #region public

    public void StartAnim(Vector3 start, Vector3 end, float speed = 5)
    {
        _startPos = start;
        _endPos = end;
        Rotate(_startPos, _endPos);
        Vector3 distance = _endPos - _startPos;

        _dragTime = distance.magnitude;
        _speed = speed;
        _timer = 0;

        _beginDrag = true;
    }

    public void Stop()
    {
        _beginDrag = false;
    }

    #endregion

    #region private

    private void Rotate(Vector3 start, Vector3 end)
    {
        if (_tran != null)
        {
            Vector3 dir = end - start;
            _tran.localRotation = Quaternion.AngleAxis(Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90, Vector3.forward);
        }
    }

    #endregion
}
