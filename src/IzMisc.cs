using UnityEngine;

/// <summary>
/// Math helpers of the projected shadow: collider extents, a frustum test and
/// left-handed, row-vector view and orthographic matrices.
/// </summary>
public static class IzMisc
{
    // Half size and centre of the collider, in its own space (a BoxCollider's size and center),
    // or in world space when world is set.
    public static void GetColliderExtendAndCenter(Collider collider, out Vector3 extent, out Vector3 center, bool world)
    {
        extent = Vector3.zero;
        center = Vector3.zero;
        if (collider == null)
        {
            return;
        }
        Bounds bounds = collider.bounds;
        BoxCollider box = collider as BoxCollider;
        if (world)
        {
            extent = bounds.extents;
            center = bounds.center;
        }
        else if (box != null)
        {
            extent = box.size * 0.5f;
            center = box.center;
        }
        else
        {
            Vector3 scale = collider.transform.lossyScale;
            extent = Divide(bounds.extents, scale);
            center = Divide(bounds.center - collider.transform.position, scale);
        }
    }

    static Vector3 Divide(Vector3 v, Vector3 s)
    {
        return new Vector3(s.x != 0 ? v.x / s.x : 0, s.y != 0 ? v.y / s.y : 0, s.z != 0 ? v.z / s.z : 0);
    }

    // Whether the collider's bounding sphere touches the camera's view volume.
    public static bool IsObjectInViewFrustum(Camera camera, Collider collider)
    {
        if (camera == null || collider == null)
        {
            return false;
        }
        Bounds bounds = collider.bounds;
        float r = bounds.extents.magnitude;
        Vector3 p = camera.transform.InverseTransformPoint(bounds.center);
        if (p.z + r < camera.nearClipPlane || p.z - r > camera.farClipPlane)
        {
            return false;
        }
        float halfH;
        float halfW;
        float slack = r;
        if (camera.orthographic)
        {
            halfH = camera.orthographicSize;
            halfW = halfH * camera.aspect;
        }
        else
        {
            float tan = Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
            halfH = Mathf.Max(p.z, 0) * tan;
            halfW = halfH * camera.aspect;
            slack = r * Mathf.Sqrt(1 + tan * tan * Mathf.Max(1, camera.aspect * camera.aspect));
        }
        return Mathf.Abs(p.x) <= halfW + slack && Mathf.Abs(p.y) <= halfH + slack;
    }

    // D3DXMatrixLookAtLH: rows are the camera axes as columns, with the eye's translation in row 3.
    public static Matrix4x4 MatrixLookAtLH(Vector3 eye, Vector3 at, Vector3 up)
    {
        Vector3 z = (at - eye).normalized;
        Vector3 x = Vector3.Cross(up, z).normalized;
        Vector3 y = Vector3.Cross(z, x);
        Matrix4x4 m = new Matrix4x4();
        m.m00 = x.x; m.m01 = y.x; m.m02 = z.x; m.m03 = 0;
        m.m10 = x.y; m.m11 = y.y; m.m12 = z.y; m.m13 = 0;
        m.m20 = x.z; m.m21 = y.z; m.m22 = z.z; m.m23 = 0;
        m.m30 = -Vector3.Dot(x, eye); m.m31 = -Vector3.Dot(y, eye); m.m32 = -Vector3.Dot(z, eye); m.m33 = 1;
        return m;
    }

    // D3DXMatrixOrthoLH: depth zn..zf maps to 0..1.
    public static Matrix4x4 MatrixOrthoLH(float w, float h, float zn, float zf)
    {
        Matrix4x4 m = new Matrix4x4();
        m.m00 = 2 / w;
        m.m11 = 2 / h;
        m.m22 = 1 / (zf - zn);
        m.m32 = zn / (zn - zf);
        m.m33 = 1;
        return m;
    }
}
