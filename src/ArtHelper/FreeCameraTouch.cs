/*
 * Orbit camera for touch: one finger turns the view around target, two fingers either zoom in
 * steps or pan target, and target's height is kept between minY and maxY. Update changes only x
 * (yaw), y (pitch), distance and the target's position; LateUpdate then places this camera
 * distance behind target along that rotation. Start reads target without a null check, so target
 * must be assigned.
 */
using UnityEngine;
namespace ArtHelper
{
    /// <summary>
    /// 支持Touch自由摄像机（编辑下使用）
    /// </summary>
    public class FreeCameraTouch : MonoBehaviour
    {
        public Transform target;
        public float distance = 10.0f;

        public float xSpeed = 250.0f;
        public float ySpeed = 120.0f;

        // 视角限制
        public float yMinLimit = -20;
        public float yMaxLimit = 80;

        public float x = 0.0f;
        public float y = 0.0f;
        private Vector2 oldPosition1;
        private Vector2 oldPosition2;

        // 移动的最大高度
        public float maxY = 10.0f;
        // 移动的最小高度
        public float minY = 0.0f;

        // 移动速度
        public float moveSpeed = 10.0f;

        void Start()
        {
            Vector3 angles = transform.eulerAngles;
            x = angles.y;
            y = angles.x;

            if (target.transform.position.y < minY)
            {
                target.transform.position = new Vector3(target.transform.position.x, minY, target.transform.position.z);
            }
            if (target.transform.position.y > maxY)
            {
                target.transform.position = new Vector3(target.transform.position.x, maxY, target.transform.position.z);
            }
        }

        void Update()
        {
            if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // The angles are read from the mouse axes while a single touch moves; the 0.02
                // factor means xSpeed 250 turns 5 degrees per axis unit.
                x += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
                y -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;
            }
            if (Input.touchCount == 2)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
                {
                    Vector2 nowPosition1 = Input.GetTouch(0).position;
                    Vector2 nowPosition2 = Input.GetTouch(1).position;
                    // 0 means the finger spacing changed by under 8 pixels (pan), 1 that it grew
                    // (move closer) and 2 that it shrank (move away).
                    int type = isEnlarge(this.oldPosition1, this.oldPosition2, nowPosition1, nowPosition2);
                    if (type == 0)
                    {
                        float moveYDis = Input.GetAxis("Mouse Y") * moveSpeed * Time.deltaTime;
                        float moveXDis = Input.GetAxis("Mouse X") * moveSpeed * Time.deltaTime;
                        // Panning moves target along world up and along this camera's right,
                        // scaled by frame time.
                        target.transform.position += new Vector3(0, 1f, 0f) * moveYDis;
                        target.transform.position += this.transform.right * moveXDis;
                    }
                    else if (type == 1)
                    {
                        // Steps of 0.5 stop once distance is 1 or less: from 10 it reaches 1.0
                        // after 18 steps, while zooming out stops at 18.5.
                        if (distance > 1)
                        { distance -= 0.5f; }
                    }
                    else if (type == 2)
                    {
                        if (distance < 18.5f)
                        { distance += 0.5f; }
                    }
                    // Stored for the next comparison; both start at zero, so the first two-finger
                    // frame compares against zero spacing and counts as a spread if the fingers
                    // are 8 or more pixels apart.
                    this.oldPosition1 = nowPosition1;
                    this.oldPosition2 = nowPosition2;
                }
            }
            // 最大最小位置限制
            if (target.transform.position.y < minY)
            {
                target.transform.position = new Vector3(target.transform.position.x, minY, target.transform.position.z);
            }
            if (target.transform.position.y > maxY)
            {
                target.transform.position = new Vector3(target.transform.position.x, maxY, target.transform.position.z);
            }
        }

        /// <summary>
        /// 检查双点触碰操作
        /// </summary>
        /// <param name="oP1"></param>
        /// <param name="oP2"></param>
        /// <param name="nP1"></param>
        /// <param name="nP2"></param>
        /// <returns></returns>
        private int isEnlarge(Vector2 oP1, Vector2 oP2, Vector2 nP1, Vector2 nP2)
        {
            //函数传入上一次触摸两点的位置与本次触摸两点的位置计算出用户的手势
            float leng1 = Mathf.Sqrt((oP1.x - oP2.x) * (oP1.x - oP2.x) + (oP1.y - oP2.y) * (oP1.y - oP2.y));
            float leng2 = Mathf.Sqrt((nP1.x - nP2.x) * (nP1.x - nP2.x) + (nP1.y - nP2.y) * (nP1.y - nP2.y));
            // The 8 pixel dead zone stops small changes in spacing from counting as a zoom.
            if (Mathf.Abs(leng1 - leng2) < 8f)
            {
                return 0;
            }
            else
            {
                if (leng1 < leng2)
                { return 1; }
                else
                { return 2; }
            }
        }

        void LateUpdate()
        {

            if (target)
            {
                // Pitch is limited to yMinLimit..yMaxLimit (-20 to 80 by default) before the
                // rotation is built.
                y = ClampAngle(y, yMinLimit, yMaxLimit);

                Quaternion rotation = Quaternion.Euler(y, x, 0);
                // The camera sits distance units along the rotated back axis from target: with no
                // rotation and distance 10 it is 10 units behind target on z.
                Vector3 position = rotation * new Vector3(0.0f, 0.0f, -distance) + target.position;

                transform.rotation = rotation;
                transform.position = position;
            }
        }

        static float ClampAngle(float angle, float min, float max)
        {
            // Wraps once by 360 before clamping: -370 becomes -10 and 400 becomes 40, then
            // Mathf.Clamp applies the limits.
            if (angle < -360)
                angle += 360;
            if (angle > 360)
                angle -= 360;
            return Mathf.Clamp(angle, min, max);
        }
    }
}
