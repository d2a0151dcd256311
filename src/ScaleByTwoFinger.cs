/*
 * Lets touch input turn and scale objects: one finger dragging sideways turns this object about
 * its local y axis, and two fingers pinching scale every transform in a target list that starts
 * with this object. Each Update compares current touch positions with those stored from the
 * previous frame, so those fields carry state between frames. With three or more touches only the
 * first two are read. The public methods change the target list, the scale limits and the scale
 * sensitivity.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScaleByTwoFinger : MonoBehaviour
{
    private float _lastDistance;
    private float _twoTouchDistance;

    private Vector3 _slideTouch;

    private Vector3 _slideStart;
    private Vector3 _angle;
    private Vector3 _firstTouch;
    private Vector3 _secondTouch;

    private float _minValue = 1;
    private float _maxValue = 5;
    private float _speed = 1;
    //缩放的双指参考距离
    private float _defaultSpeed = 800;
    private float _slideSpeed = 180f;
    private float _slideDefaultSpeed = 800f;
    private List<Transform> _targets = new List<Transform>();

    private void Start()
    {
        // The turn accumulates in _angle, so a rotation set on this transform by other code is
        // overwritten on the next drag.
        _angle = transform.localEulerAngles;
        AddTarget(transform);
    }

    private void Update()
    {
        // With no targets the one-finger turn is skipped too, though it only turns this object.
        if (Input.touchCount == 0 || _targets.Count == 0)
        {
            return;
        }

        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                _slideStart = Input.touches[0].position;
            }

            // Dragging left by 80 px gives 80 / 800 * 180 = 18° added to y; dragging right
            // subtracts.
            float slideY = _angle.y + (_slideStart.x - Input.touches[0].position.x) / _slideDefaultSpeed * _slideSpeed;
            _angle = new Vector3(_angle.x, slideY, _angle.z);

            transform.localEulerAngles = _angle;
            // Storing this frame's position makes the next frame add only the new movement.
            _slideStart = Input.touches[0].position;
            return;
        }

        _firstTouch = Input.touches[0].position;
        _secondTouch = Input.touches[1].position;
        _twoTouchDistance = Vector2.Distance(_firstTouch, _secondTouch);

        // When the second finger lands the baseline is reset, so the first pinch frame changes
        // nothing instead of jumping.
        if (Input.GetTouch(1).phase == TouchPhase.Began)
        {
            _lastDistance = _twoTouchDistance;
        }

        // Spreading the fingers by 80 px at speed 1 adds 0.1 to each target's scale, kept within 1
        // to 5 by default. Only x is read, so the scale stays uniform.
        foreach (Transform target in _targets)
        {
            float fTempScale = Mathf.Clamp(target.localScale.x + (_twoTouchDistance - _lastDistance) / _defaultSpeed * _speed, _minValue, _maxValue);
            target.localScale = new Vector3(fTempScale, fTempScale, fTempScale);
        }
        _lastDistance = _twoTouchDistance;
    }

    /// <summary>
    /// 设置缩放范围
    /// </summary>
    /// <param name="min">Minimum.</param>
    /// <param name="max">Max.</param>
    public void SetScaleRange(float min, float max)
    {
        _minValue = min;
        _maxValue = max;
    }

    /// <summary>
    /// 设置缩放灵敏度
    /// </summary>
    /// <param name="speed">Speed.</param>
    public void SetScaleSpeed(float speed)
    {
        _speed = speed;
    }

    /// <summary>
    ///设置单个缩放目标
    /// </summary>
    /// <param name="target">Target.</param>
    public void SetTarget(Transform target)
    {
        if (target == null)
        {
            return;
        }

        // Replaces the list with one holding only this target; this object is dropped unless
        // passed in.
        _targets = new List<Transform>() { target };
    }

    /// <summary>
    ///设置多个缩放目标
    /// </summary>
    /// <param name="targets">Targets.</param>
    public void SetTarget(List<Transform> targets)
    {
        if (targets == null)
        {
            return;
        }

        // Keeps the caller's own list, so later changes to it change what gets scaled.
        _targets = targets;
    }


    /// <summary>
    ///添加单个缩放目标
    /// </summary>
    /// <param name="target">Target.</param>
    public void AddTarget(Transform target)
    {
        // Nulls and repeats are ignored, so a target is never scaled twice in a frame.
        if (target == null || _targets.Contains(target))
        {
            return;
        }
        _targets.Add(target);
    }

    /// <summary>
    /// 添加多个缩放目标
    /// </summary>
    /// <param name="targets">Targets.</param>
    public void AddTarget(List<Transform> targets)
    {
        if (targets == null)
        {
            return;
        }

        // Entries are appended as given, without the null and repeat checks of the single
        // overload.
        foreach (Transform target in targets)
        {
            _targets.Add(target);
        }
    }

    /// <summary>
    ///移除目标
    /// </summary>
    /// <param name="target">Target.</param>
    public void RemoveTarget(Transform target)
    {
        // Removes the first match only; if the list becomes empty, Update stops both scaling and
        // turning.
        _targets.Remove(target);
    }

    /// <summary>
    ///替换单个目标
    /// </summary>
    /// <param name="oldTarget">Old target.</param>
    /// <param name="newTarget">New target.</param>
    public void ChangeTarget(Transform oldTarget, Transform newTarget)
    {
        if (oldTarget == null || newTarget == null)
        {
            return;
        }

        // newTarget is appended even when oldTarget was not in the list, and is not checked for
        // repeats.
        _targets.Remove(oldTarget);
        _targets.Add(newTarget);
    }

    /// <summary>
    ///清楚所有目标
    /// </summary>
    public void ClearTarger()
    {
        // An empty list makes Update return early, so touches do nothing until a target is added.
        _targets.Clear();
    }
}
