/*
 * Positions a Unity camera every frame. It either follows a target at a set distance back along
 * the camera's forward axis, or is placed once at a fixed pose. The target can be a unit proxy, a
 * GameObject's transform or a fixed point. Call SetCamera first: FixedLookAt, FollowLookAt and
 * SetCameraDirection use the stored transform without checking it. OnUpdate is driven by the
 * caller with the frame interval and does nothing until active is true. In follow mode it adds a
 * decaying shake offset and a ramped offset motion to the followed position. In free-camera mode
 * it also reads touches for pinch zoom and drag rotation.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class CameraControl : Singleton<CameraControl>
{
	public enum CameraMode
	{
		Follow = 0,
		Fixed = 1,
	}

	protected bool m_bActive = false;               //是否激活

    /// <summary>
    /// Only one of the proxy, the transform and the stored point is read per update, in that order
    /// of precedence, as chosen by the lookAtTarget setter.
    /// </summary>
    protected BaseUnitProxy m_LookAtProxy = null;
	protected Vector3 m_LookAtPos;
	protected Transform m_LookAtTS = null;
	protected object m_LookAtTarget = null;
    private Vector3 m_LookAtOffset = Vector3.zero;

    protected Transform m_kCameraTRS = null;
    protected Camera  m_kCamera = null;
    protected float m_fMoveFactor = 0.0f;
    private float mCameraViewDist = 0.0f;
    protected Vector3 mCameraDefaultDir;
    private float mCameraAngle = 0.0f;
    private bool mCameraSmooth = false;
    /// <summary>
    /// Last followed point, offset included, computed in follow mode and exposed through lookAtPos.
    /// </summary>
    private Vector3 vec3LookAtPos;

    public void SetCamera(Camera kCamera)
    {
        if (kCamera != null)
        {
            m_kCameraTRS = kCamera.transform;
            m_kCamera = kCamera;
            // The default direction is the camera's forward flattened onto the ground plane, so
            // pitch is kept out of it and reapplied by SetCameraDirection.
            mCameraDefaultDir = m_kCameraTRS.forward;
            mCameraDefaultDir.y = 0;
            mCameraDefaultDir.Normalize();
        }
        else
        {
            m_kCameraTRS = null;
            m_kCamera = null;
        }
    }
	
	public Vector3 lookAtOffset
	{
		get { return m_LookAtOffset; }
		set { m_LookAtOffset = value; }
	}

	private bool m_freeCamera;
	public bool freeCamera
	{
		get { return m_freeCamera; }
		set { m_freeCamera = value; }
	}

    public float moveFactor
    {
        get { return m_fMoveFactor; }
        set { m_fMoveFactor = value; }
    }

    public object lookAtTarget
    {
        get { return m_LookAtTarget; }
        set
        {
            m_LookAtTarget = value;
            // A Vector3 arrives boxed and is copied out, so later changes to the caller's vector
            // do not move the camera. Any other non-null type matches no branch and leaves the
            // previous proxy and transform in place.
            if (m_LookAtTarget is Vector3)
            {
                m_LookAtProxy = null;
                m_LookAtTS = null;
                m_LookAtPos = (Vector3)m_LookAtTarget;
            }
            else if (m_LookAtTarget != null && m_LookAtTarget is BaseUnitProxy)
            {
                m_LookAtProxy = m_LookAtTarget as BaseUnitProxy;
                m_LookAtTS = null;
            }
            else if (m_LookAtTarget != null && m_LookAtTarget is GameObject)
            {
                m_LookAtTS = (m_LookAtTarget as GameObject).transform;
                m_LookAtProxy = null;
            }
            else if (m_LookAtTarget == null)
            {
                m_LookAtProxy = null;
                m_LookAtTS = null;
            }
        }
    }

    bool _cameraPosChange = false;
    public bool CameraPosChange
    {
        get { return _cameraPosChange; }
    }

    public Vector3 lookAtPos
    {
        get { return vec3LookAtPos; }
    }

    public bool active
    {
        get { return m_bActive; }
        set { m_bActive = value; }
    }

    public bool smooth
    {
        get { return mCameraSmooth; }
        set { mCameraSmooth = value; }
    }


    public float angle
    {
        get { return mCameraAngle; }
        set { mCameraAngle = value; }
    }

    public float viewDist
    {
        get { return mCameraViewDist; }
        // Setting the distance directly also sets the smoothing target, so any SmoothViewDist
        // transition in progress stops at this value.
        set { mCameraViewDist = value; _targetViewDist = mCameraViewDist; }
    }

    public Vector3 DefaultDir
    {
        get { return mCameraDefaultDir; }
        set
        {
            mCameraDefaultDir = value;
            mCameraDefaultDir.y = 0;
            mCameraDefaultDir.Normalize();
        }
    }

    private CameraMode _cameraMode = CameraMode.Follow;


    /// <summary>
    /// The direction is turned by angle degrees about the vertical axis (default -40). The camera
    /// is placed dist units back along it, raised by offset, and faces along it. Fixed mode makes
    /// OnUpdate skip all following, shake and offset placement.
    /// </summary>
    public void FixedLookAt(Vector3 target, Vector3 dir, float dist, float offset = 0.0f, float angle = -40.0f)
    {
        _cameraMode = CameraMode.Fixed;
        dir = Quaternion.Euler(0, angle, 0) * dir;
       
        Vector3 pos = target - dir * dist + offset * Vector3.up;
        m_kCameraTRS.position = pos;
        m_kCameraTRS.forward = dir;
    }

    public void FollowLookAt(object _LookAt , bool _smooth = false, float _viewDist = 8.0f)
    {
        // Leaving fixed mode restores the flattened default direction, because the fixed pose
        // rewrote the camera's forward.
        if (_cameraMode == CameraMode.Fixed)
        {
            m_kCameraTRS.forward = mCameraDefaultDir;
        }
        _cameraMode = CameraMode.Follow;
        
        if (_LookAt is BaseUnitProxy)
        {
            BaseUnitProxy kTarget = _LookAt as BaseUnitProxy;
            lookAtTarget = kTarget;
        }
        else
        {
            lookAtTarget = _LookAt;
        }

        smooth = _smooth;
        viewDist = _viewDist;
        // The default direction is pitched by the stored angle before the first follow update,
        // because OnUpdate places the camera back along whatever forward is current.
        SetCameraDirection(mCameraDefaultDir, mCameraAngle);
        if (!_smooth)
        {
            // Without smoothing, an update is run at once so the camera snaps to the target
            // instead of waiting for the next frame.
            this.OnUpdate(Time.deltaTime);
        }
        active = true;
    }

    public void SetCameraDirection(Vector3 dir, float angle, float time = 0.0f)
    {
        dir.y = 0;
        dir.Normalize();

        // The pitch axis is the flattened direction turned 90 degrees about up. For dir (0,0,1)
        // the axis is (1,0,0), and angle 30 gives about (0,-0.5,0.87), a view tilted downward.
        Quaternion rightFix = Quaternion.AngleAxis(90, Vector3.up);
        Vector3 right = rightFix * dir;
        Quaternion rotate = Quaternion.AngleAxis(angle, right);
        Vector3 result = rotate * dir;
        result.Normalize();
        // With a positive time, a DOTween local rotation eases to the new facing; otherwise the
        // forward vector is set immediately.
        if (time > 0)
        {
            Quaternion q = Quaternion.LookRotation(result, Vector3.up);
            m_kCameraTRS.DOLocalRotateQuaternion(q, time);
        }
        else
            m_kCameraTRS.forward = result;
    }
      
    //震动
    public void ShakeH(float power, float time, float frequency)
    {
        Shake(_hShake * power ,time , frequency);
    }

    public void ShakeV(float power ,float time, float frequency)
    {
        Shake(_vShake * power, time, frequency);
    }

    /// <summary>
    /// Per-axis base amplitudes scaled by power: ShakeV moves only on y, ShakeH only on x and z.
    /// </summary>
    static Vector3 _vShake = new Vector3(0, 0.1f, 0);
    static Vector3 _hShake = new Vector3(0.08f, 0, 0.08f);

    public void Shake(Vector3 amount , float time ,float frequency)
    {
        // Both the remaining and the total time are kept, so OnUpdate can scale the amplitude by
        // their ratio, fading linearly from full to zero.
        _shakeTime = _shakeTimer = time;
        _shakeAmount = amount;
		// A zero frequency is replaced by 1 so the period 1/frequency used here and in OnUpdate
		// never divides by zero.
		if (frequency == 0)
		{
			frequency = 1;
		}
        _shakeFrequency = frequency;
        float per = 1.0f / frequency;
        // Each axis gets a random starting phase within one period so the three axes do not swing
        // in step.
        _phaseX = UnityEngine.Random.Range(0.0f, per);
        _phaseY = UnityEngine.Random.Range(0.0f, per);
        _phaseZ = UnityEngine.Random.Range(0.0f, per);
        _isShake = true;
    }

    public void EndShake()
    {
        _isShake = false;
        _shakeTimer = 0;
        _shakeOffset = Vector3.zero;
        _shakeRotate = 0f;
    }


    private Vector3 _shakeOffset = Vector3.zero;
    private float _shakeRotate = 0.0f;
    //随机震动的幅度
    private Vector3 _shakeAmount = Vector3.zero;
    //震动的时间
    private float _shakeTimer = 0;
    private float _shakeTime = 0;
    //x方位的初相
    private float _phaseX = 0;
    //y方位的初相
    private float _phaseY = 0;
    //z方位的初相
    private float _phaseZ = 0;
    //震动的频率
    private float _shakeFrequency = 0;
    //是否开始震动
    private bool _isShake = false;

    /** 设置偏移效果
     * value 偏移值
     * startTime 开始出现的时间
     * endTime  消失的时间
     * lastTime 停留的时间
     */

    //偏移效果
    private int _solidOffset = 0;
    //偏移时间
    private float _solidOffsetTimer = 0.0f;
    //开始时间
    private float _solidOffsetStartTime = 0.0f;
    //消失的时间
    private float _solidOffsetEndTime = 0.0f;
    //停留的时间
    private float _solidOffsetResetTime = 0.0f;
    // 偏移值
    private Vector3 _solidOffsetTargetValue;
    // 偏移值
    private Vector3 _solidOffsetValue;


    /// <summary>
    /// Restarts the ramp from state 1 even if an earlier motion is still running.
    /// </summary>
    public void SetOffsetMotion(Vector3 value, float startTime, float endTime, float lastTime)
    {
        _solidOffsetTargetValue = value;
        _solidOffsetStartTime = _solidOffsetTimer = startTime;
        _solidOffsetEndTime = endTime;
        _solidOffsetResetTime = lastTime;
        _solidOffset = 1;
    }

    /*
     * 摄像机平滑过渡距离
     * @param 目的距离
     * @param 相机转换视野(物体从大变成小)
    */
    private float _targetViewDist = 0.0f;
    private float _startViewDist = 0.0f;
    private float _smoothViewDistTick = 0.0f;
    private float _smoothViewDistTime = 0.5f;

    public void SmoothViewDist(float _dist ,float time = 0.5f)
    {
        // The transition restarts only when the target changes, so calling this every frame with
        // the same distance does not reset the progress.
        if (_targetViewDist != _dist)
        {
            _targetViewDist = _dist;
            _startViewDist = mCameraViewDist;
            _smoothViewDistTick = 0.0f;
            _smoothViewDistTime = time;
        }
    }

    public CameraControl()
    {
        m_LookAtOffset = Vector3.zero;
    }

    private bool _touched = false;
    Vector3 _touchBeginPos;
    private float _touchBeginTime;
    public void OnUpdate(float fIntervalTime)
    {
        if (!m_bActive)
            return;

        // A local copy, so a drag can switch smoothing off for this frame without changing the
        // stored setting.
        bool smooth = this.smooth;
		if (m_freeCamera)
		{
			Vector3 vecTouch = Vector2.zero;
			if (Input.touchCount == 1)
			{
				Touch touch = Input.GetTouch(0);
				// A drag starts only on a touch that begins outside UI, as reported by
				// TouchInput.IsOverUI.
				if (touch.phase == TouchPhase.Began && !TouchInput.IsOverUI(touch.position))
				{
					_touched = true;
					_touchBeginTime = Time.time;
					_touchBeginPos = touch.position;
				}

				if (touch.phase == TouchPhase.Ended)
				{
					_touched = false;
				}

				vecTouch = touch.position;
			}

			if (Input.touchCount == 2)
			{
				// A second finger cancels any drag, so pinch and rotation never run in the same
				// frame.
				_touched = false;
				Touch newTouch1 = Input.GetTouch(0);
				Touch newTouch2 = Input.GetTouch(1);
				if (newTouch1.phase == TouchPhase.Began || newTouch2.phase == TouchPhase.Began)
				{
					oldPosition1 = newTouch1.position;
					oldPosition2 = newTouch2.position;
				}
				else if (newTouch1.phase == TouchPhase.Moved || newTouch2.phase == TouchPhase.Moved)
				{
					var posNew1 = Input.GetTouch(0).position;
					var posNew2 = Input.GetTouch(1).position;

					// Spreading fingers (result 1) moves the camera closer by 0.3 down to about 1
					// unit. Pinching (result 2) moves it back by 0.3 up to about 18.5. Going
					// through the viewDist setter makes each step immediate.
					int result = IsEnlarge(oldPosition1, oldPosition2, posNew1, posNew2);
					if (result == 1)
					{
						if (viewDist > 1)
						{
							viewDist -= 0.3f;
						}
					}
					else if (result == 2)
					{
						if (viewDist < 18.5f)
						{
							viewDist += 0.3f;
						}
					}
					oldPosition1 = posNew1;
					oldPosition2 = posNew2;
				}
			}
			if (_touched)
			{
				// Rotation begins only after the touch has been held 0.2 seconds. The change along
				// the dominant axis is turned into degrees at 0.2 per pixel, so a 50-pixel
				// horizontal move yaws by 10 degrees. Pitch is clamped to 15 to 60 degrees.
				if (Time.time - _touchBeginTime >= 0.2f)
				{
					var dir = vecTouch - _touchBeginPos;
					Vector3 vecEu = m_kCameraTRS.rotation.eulerAngles;
					if (Mathf.Abs(dir.x) > Mathf.Abs(dir.y))
					{
						m_kCameraTRS.rotation = Quaternion.Euler(vecEu.x, vecEu.y + dir.x * 0.2f, vecEu.z);
					}
					else
					{
						m_kCameraTRS.rotation = Quaternion.Euler(Mathf.Clamp(vecEu.x - dir.y * 0.2f, 15, 60), vecEu.y, vecEu.z);
					}
					smooth = false;
				}
			
				// The reference point moves to the current touch each frame, so each frame rotates
				// by its own movement only.
				_touchBeginPos = vecTouch;
			}
		}

        OffsetMotion(fIntervalTime);

        // The fade ratio is taken before the timer decrements. The shake counts down with
        // Time.deltaTime, not the passed interval.
        if (_isShake)
        {
            float a = _shakeTimer / _shakeTime;
            _shakeTimer -= Time.deltaTime;
            if (_shakeTimer > 0)
            {
                float ax = _shakeAmount.x * a;
                float ay = _shakeAmount.y * a;
                float az = _shakeAmount.z * a;
                float point = _shakeTimer;
                float px = point + _phaseX;
                float py = point + _phaseY;
                float pz = point + _phaseZ;

                float div = 1 / _shakeFrequency;
                float ah = _shakeAmount.magnitude * a * 0.5f;
                // Each axis follows a triangle wave of the faded amplitude with its own phase. A
                // forward component at half the amplitude's magnitude pushes the camera in and out
                // along its view.
                _shakeOffset = new Vector3(Ease(px , ax ,div) , Ease(py , ay ,div), Ease(pz, az, div)) + m_kCameraTRS.forward * Ease(point , ah ,div);
            }
            else
            {
                EndShake();
            }

        }

        if (_cameraMode == CameraMode.Follow)
        {
            if (m_kCameraTRS == null)
                return;
            if (m_LookAtProxy != null)
            {
                vec3LookAtPos = m_LookAtProxy.position + m_LookAtOffset;
            }
            else if (m_LookAtTS != null)
            {
                vec3LookAtPos = m_LookAtTS.position + m_LookAtOffset;
            }
            else
            {
                vec3LookAtPos = m_LookAtPos + m_LookAtOffset;
            }


            if (_targetViewDist != mCameraViewDist)
            {
                _smoothViewDistTick += fIntervalTime;
                // Mathf.Lerp clamps its fraction to 1, so the distance settles exactly on the
                // target and the equality check ends the transition. From 8 to 12 over 0.5
                // seconds, after 0.25 seconds it is 10.
                mCameraViewDist = Mathf.Lerp(_startViewDist, _targetViewDist, _smoothViewDistTick / _smoothViewDistTime);
            }
            Vector3 vec3Position = vec3LookAtPos - (m_kCameraTRS.forward * mCameraViewDist);
            Vector3 finalPos;
            if (smooth)
            {
                // Moves a fraction fIntervalTime times moveFactor of the remaining gap. With
                // factor 5 at 0.02 seconds, the camera covers 10 percent of the gap that frame.
                finalPos = (Vector3.Lerp(m_kCameraTRS.position, vec3Position, fIntervalTime * m_fMoveFactor));
            }
            else
            {
                finalPos = vec3Position;
            }

            // Shake and offset motion are added after smoothing, so they are applied at full size
            // without lag.
            Vector3 needFix = finalPos + _shakeOffset + _solidOffsetValue;

            if (needFix != m_kCameraTRS.position)
                _cameraPosChange = true;
            else
                _cameraPosChange = false;

            m_kCameraTRS.position = needFix;
        }
    }

    private Vector2 oldPosition1, oldPosition2;
   
    protected int IsEnlarge(Vector2 oP1, Vector2 oP2, Vector2 nP1, Vector2 nP2)
    {
        //函数传入上一次触摸两点的位置与本次触摸两点的位置计算出用户的手势
        float leng1 = Mathf.Sqrt((oP1.x - oP2.x) * (oP1.x - oP2.x) +
        (oP1.y - oP2.y) * (oP1.y - oP2.y));
        // The two finger distances are compared. A change under 8 pixels returns 0, which treats
        // small jitter as no gesture.
        float leng2 = Mathf.Sqrt((nP1.x - nP2.x) * (nP1.x - nP2.x) +
        (nP1.y - nP2.y) * (nP1.y - nP2.y));
        if (Mathf.Abs(leng1 - leng2) < 8)
        {
            return 0;
        }
        if (leng1 < leng2)
        {
            //放大手势
            return 1;
        }
        else
        {   //缩小手势
            return 2;
        }
    }


    protected void OffsetMotion(float deltaTime)
    {
        if (_solidOffset == 1)
        {
            // Counts down with Time.deltaTime; the deltaTime parameter is not read.
            _solidOffsetTimer -= Time.deltaTime;
            if (_solidOffsetTimer > 0)
            {
                // Ramps from zero to the target as the timer runs out. With startTime 0.5 and
                // value (0,1,0), after 0.25 seconds the offset is (0,0.5,0).
                _solidOffsetValue = Vector3.Lerp(Vector3.zero, _solidOffsetTargetValue, 1 - _solidOffsetTimer / _solidOffsetStartTime);
                return;
            }
            _solidOffset = 2;
            _solidOffsetTimer = _solidOffsetResetTime;
            _solidOffsetValue = _solidOffsetTargetValue;
            return;
        }

        if (_solidOffset == 2)
        {
            _solidOffsetTimer -= Time.deltaTime;
            // While holding, the offset stays at the full target value. When the hold ends, the
            // timer is reloaded for the ramp out and this update returns without changing the
            // value.
            if (_solidOffsetTimer <= 0)
            {
                _solidOffset = 3;
                _solidOffsetTimer = _solidOffsetEndTime;
                return;
            }
        }

        if (_solidOffset == 3)
        {
            _solidOffsetTimer -= Time.deltaTime;
            if (_solidOffsetTimer > 0)
            {
                _solidOffsetValue = Vector3.Lerp(_solidOffsetTargetValue, Vector3.zero, 1 - _solidOffsetTimer / _solidOffsetEndTime);
                return;
            }
            // After ramping out, the state returns to idle and the offset is zeroed so it no
            // longer moves the camera.
            _solidOffset = 0;
            _solidOffsetTimer = 0;
            _solidOffsetValue = Vector3.zero;
        }
    }

    private float Ease(float t, float a, float T)
    {
        // Reduces t to its position within one period T, then maps it to a triangle wave. The wave
        // gives a at the start of the period, -a at half of it and a again at its end.
        float tt = t - (int)(t/T) * T;
        return 2 * a*Mathf.Abs(1 - 2/T*tt) - a;
    }

}
