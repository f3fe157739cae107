/*
 * Static geometry helpers for areas on the XZ plane: the Draw methods build outline points that
 * DrawPoints renders as closed debug lines, while IsInRect, IsInSector and Dist test targets and
 * ignore height. Every Draw method clears and refills one shared static list and returns it, so a
 * later call overwrites points an earlier caller still holds.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillUtils
{
    private static List<Vector3> _posList = new List<Vector3>();

    public static void DrawPoints(List<Vector3> posList)
    {
        for (int i = 0; i < posList.Count; i++) {
            int n = i + 1;
            // Wraps the last point back to index 0 so the outline is closed.
            if (n == posList.Count) {
                n = 0;
            }

            Debug.DrawLine(posList[i], posList[n], Color.red, 0.5f);
        }
    }

    public static float GetRealRangle(float scale) {
        return scale - 1;
    }

    public static List<Vector3> DrawRect(Vector3 start, Vector3 dir, float width, float height)
    {
        _posList.Clear();
        dir.Normalize();
        // Turning dir 90 degrees about Y gives the sideways axis; corners lie half the width to
        // each side of start and height further along dir, added in lt, rt, rb, lb order so
        // consecutive points trace the perimeter.
        Vector3 cross = Quaternion.AngleAxis(90f, Vector3.up) * dir;
        cross.Normalize();
        Vector3 lt = start + cross * width * 0.5f;
        Vector3 lb = start -cross * width * 0.5f;
        Vector3 rt = start + cross * width * 0.5f + dir * height;
        Vector3 rb = start - cross * width * 0.5f + dir * height;

        _posList.Add(lt);
        _posList.Add(rt);
        _posList.Add(rb);
        _posList.Add(lb);

        return _posList;
    }
    
    public static List<Vector3> DrawCircle(Vector3 start, int numSegments, float radius)
    {
        _posList.Clear();

        //需要多少条线段
        float angle = Mathf.PI * 2 / numSegments;
        float x = 0;
        float z = 0;
        float radian = 0;

        // Runs numSegments + 1 times so the last point, at 2π, repeats the first and closes the
        // ring; with 4 segments the points sit at 0, π/2, π, 3π/2 and 2π.
        for (int i = 0; i < numSegments + 1; ++i)
        {
            x = start.x + radius * Mathf.Cos(radian);
            z = start.z + radius * Mathf.Sin(radian);
            _posList.Add(new Vector3(x, start.y, z));
            radian += angle;
        }

        return _posList;
    }
    
    public static List<Vector3> DrawSector(Vector3 start, Vector3 dir, float angle, float radius)
    {
        if (angle > 360) {
            angle = 360;
        }

        _posList.Clear();
        _posList.Add(start);

        Quaternion rotation = new Quaternion();
        // Vector3.Angle is unsigned, so the sign is restored from the cross product to match a Y
        // rotation, which turns +X toward -Z for positive angles.
        float forwardAngle = Vector3.Angle(Vector3.right, dir);
        if (Vector3.Cross(Vector3.right, dir).y < 0)
        {
            forwardAngle *= -1;
        }

        float minAngle = forwardAngle - angle * 0.5f;
        float maxAngle = forwardAngle + angle * 0.5f;
        Vector3 originDir = new Vector3(radius, 0, 0);
        // Steps every 10 degrees and clamps the last step to maxAngle: a 25 degree sector facing
        // +X samples -12.5, -2.5, 7.5, then 12.5 in place of 17.5.
        for (float i = minAngle; i < maxAngle + 10.0f; i += 10.0f)
        {
            rotation.eulerAngles = new Vector3(0, Mathf.Min(i, maxAngle), 0);
            Vector3 pos = (rotation * originDir) + start;
            _posList.Add(pos);
        }

        _posList.Add(start);
        return _posList;
    }

    public static bool IsInRect(Vector3 startPos, Vector3 startDir, Vector3 targetPos, float width, float height)
    {
        startDir.y = 0;
        startDir.Normalize();
        Vector3 cross = Quaternion.AngleAxis(90f, Vector3.up) * startDir;
        cross.Normalize();

        //目标点与施放者的向量
        Vector3 targetVec = new Vector3(targetPos.x - startPos.x, 0, targetPos.z - startPos.z);

        //与主方向的距离
        float distZ = Vector3.Dot(targetVec, startDir);
        // Targets behind the caster miss; the area starts at startPos and reaches height units
        // forward, like DrawRect.
        if (distZ < 0)
        {
            return false;
        }

        //与横轴方向的距离
        cross.Normalize();
        float distX = Vector3.Dot(targetVec, cross);

        if (distZ < 0)
        {
            distZ *= -1;
        }

        if (distX < 0)
        {
            distX *= -1;
        }

        return distZ <= height && distX <= width * 0.5f;
    }

    /// <summary>
    /// 判断目标是否在扇形范围内
    /// </summary>
    /// <param name="startPos">施放者坐标</param>
    /// <param name="startDir">施放者方向</param>
    /// <param name="targetPos">目标坐标</param>
    /// <param name="RangeAngle">玩家可视角度</param>
    /// <param name="rIn">内半径</param>
    /// <param name="rOut">外半径</param>
    public static bool IsInSector(Vector2 startPos, Vector2 startDir, Vector3 targetPos, float RangeAngle, float rIn, float rOut)
    {
        Vector2 targetPos2 = new Vector2(targetPos.x, targetPos.z);
        //距离的平方
        float rInSqr = rIn * rIn;
        float rOutSqr = rOut * rOut;

        float distance = Vector2.SqrMagnitude(startPos - targetPos2);
        // A non-negative inner radius counts as a hit regardless of angle, while a negative one
        // makes the disc of radius |rIn| a miss.
        if (rIn >= 0 && distance <= rInSqr)
            return true;

        if (distance > rOutSqr || ((rIn < 0) && distance < rInSqr))
            return false;
        else
        {
            if (RangeAngle >= 360f)
                return true;
            Vector2 tStartToTarget = targetPos2 - startPos;
            // Vector2.Angle is unsigned, so a target hits within half the range either side of
            // startDir: with RangeAngle 90, a target 30 degrees off passes since 30 <= 45.
            float playerAngle = Vector2.Angle(tStartToTarget, startDir);
            if (playerAngle < 0)
                playerAngle *= -1;

            return playerAngle <= RangeAngle * 0.5f;
        }
    }
    
    /// <summary>
    /// 获取二点间距离（忽略高度）
    /// </summary>
    public static float Dist(Vector3 start, Vector3 end)
    {
        start.y = 0;
        end.y = 0;
        return Vector3.Distance(start, end);
    }

    public static float Dist(float x1, float z1, float x2, float z2)
    {
        Vector2 start = new Vector2(x1, z1);
        Vector2 end = new Vector2(x2, z2);
        return Vector2.Distance(start, end);
    }

}
