/*
 * Simulates a chain of spring-linked joints that trails behind the object and feeds their
 * positions to a LineRenderer. Start creates jointCount joints linked through pre and next, with
 * the first one as the head. Each Update pins the head to the transform, eases
 * limitMaxScaleCurrent toward limitMaxScale, then updates the joints in list order. Each joint
 * therefore reads its predecessor's position after that predecessor has already moved this frame,
 * and every position is written to the renderer.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrailJoint
{
    public float massInverse = 0.05f;
    public Vector3 pos;
    public Vector3 speed;
    public TrailJoint pre;
    public TrailJoint next;

    public void update(float deltaTime , Trail trail)
    {
        // The head has no predecessor and is moved only by Trail.Update.
        if (pre == null)
        {
            return;
        }

        Vector3 lengthOffset = pre.pos - pos;
        float dist = lengthOffset.magnitude;
        Vector3 distDirNormal = lengthOffset.normalized;
        // Both neighbors pull with a spring scaled by flexible. The last joint has no next, so it
        // gets endForce along directionBack instead.
        Vector3 powerFromPre = lengthOffset * trail.flexible;
        Vector3 directionBack = -trail.transform.forward;
        directionBack.y = 0;
        // Zeroing y and z leaves only the x part of the object's backward direction.
        directionBack.z = 0;
        Vector3 powerFromNext = next == null ? directionBack * trail.endForce : (next.pos - pos ) * trail.flexible;
        Vector3 a;
        if (trail.windSpace == Trail.WindSpace.LOCAL)
        {
            a = (powerFromPre + powerFromNext + trail.transform.TransformDirection(trail.wind) ) * massInverse;
        }
        else
        {
            a = (powerFromPre + powerFromNext + trail.wind) * massInverse;
        }
        // With massInverse 0.05 and flexible 10, a joint 0.5 away from its predecessor gains 0.25
        // of speed from that spring alone.
        speed += a;

        float limitMaxScaleCurrent = trail.limitMax * trail.limitMaxScaleCurrent;
        // With limitMax 0.5 and a scale of 1, a joint farther than 0.5 from pre is snapped onto
        // that radius. The distance checked is the one measured before this frame's move.
        if (dist > limitMaxScaleCurrent)
        {
            pos = pre.pos - limitMaxScaleCurrent * distDirNormal;
        }

        pos += speed * deltaTime;

        float speedMagnitude = speed.magnitude;
        // Each frame drag removes drag*deltaTime of the speed, about 11.7% at drag 7 and 1/60 s.
        // Max keeps the speed from going negative when that product exceeds 1.
        speedMagnitude -= trail.drag * deltaTime * speedMagnitude;
        speedMagnitude = Mathf.Max(0, speedMagnitude);
        speed = speed.normalized * speedMagnitude;
    }
}

[RequireComponent(typeof(LineRenderer))]
public class Trail : MonoBehaviour
{
    public enum WindSpace
    {
        LOCAL,
        WORLD,
    }
    public void Dispose()
    {
        Object.Destroy(gameObject);
    }
    public void SetLimitMaxScale(float _target)
    {
        // The new value is reached gradually through the Lerp in Update.
        limitMaxScale = _target;
    }

    List<TrailJoint> _pointList = new List<TrailJoint>();
    int _maxPoint = 20;
    LineRenderer _lineRenderer;
    float _timer;
    public float flexible = 10f;
    public float drag = 7f;
    public float limitMax = 0.5f;
    public float limitMaxScaleChangeSpeed = 2f;
    public float limitMaxScaleMoveScale = 2f;
    public float endForce = 10f;
    public Vector3 wind = Vector3.down * 0.5f;
    public int jointCount = 7;
    protected float limitMaxScale = 1;
    public WindSpace windSpace;
    [HideInInspector]
    public float limitMaxScaleCurrent = 1f;
    TrailJoint _head;

    void AddJoint()
    {
        TrailJoint joint = new TrailJoint();
        _pointList.Add(joint);

        int lastIndex = _pointList.Count - 1;
        if (lastIndex > 0)
        {
            TrailJoint lastJoint = _pointList[lastIndex - 1];
            lastJoint.next = joint;
            joint.pre = lastJoint;
            // Each new joint starts on its predecessor, so the whole chain begins at the object's
            // position.
            joint.pos = lastJoint.pos;
        }
        else
        {
            _head = joint;
            _head.pos = transform.position;
        }
    }

    [HideInInspector]
    public Transform mainTS;
    void Start()
    {
        mainTS = transform;

        _lineRenderer = gameObject.GetComponent<LineRenderer>();

        for(int i = 0 ; i < jointCount ; ++i)
        {
            AddJoint();
        }
    }

    void Update()
    {
        limitMaxScaleCurrent = Mathf.Lerp(limitMaxScaleCurrent, limitMaxScale, Time.deltaTime * limitMaxScaleChangeSpeed);

        // The head is pinned before the loop so the second joint is pulled toward the current
        // position.
        _head.pos = transform.position;

        int count = _pointList.Count;
        _lineRenderer.positionCount = count;

        for (int i = 0 ; i < count ; ++i )
        {
            TrailJoint j = _pointList[i];
            j.update(Time.deltaTime, this);

            _lineRenderer.SetPosition(i, j.pos);
        }
    }
}
