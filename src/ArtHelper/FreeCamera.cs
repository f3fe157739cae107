/*
 * Free-flying camera driven by mouse, keyboard or touch. Update turns input into goals: a hidden
 * pivot (target), the distance to it (targetDist), a rotation goal (targetRot) built from yaw and
 * pitch in euler, and the position goal cameraTargetPos, set targetDist behind the pivot along
 * lookAtDir. FixedUpdate eases the camera object toward these goals. lookAtDir is refreshed only
 * at Start, on right-button release and when all touches end, so rotating turns the camera in
 * place and the pivot is re-placed in front of the new facing afterwards.
 */
using UnityEngine;

namespace ArtHelper
{
    /// <summary>
    /// 支持PC和pad的自由摄像机（编辑下使用）
    /// </summary>
    public class FreeCamera : MonoBehaviour
    {
        public float rotateSpeed = 10;
        public float rotateSmoothing = 0.5f;
        public float zoomSpeed = 10;
        public float moveSpeed = 10;
        public float moveSmoothing = 0.5f;

        public GameObject[] targetGameObject;

        /// <summary>
        /// _camera and _go are this object's camera, or the main camera when this object has none;
        /// all movement is applied to _go.
        /// </summary>
        Camera _camera;
        GameObject _go;
        //vector mentioning distance between camera and target
        private Vector3 distanceVec = new Vector3(0, 0, 0);
        private Transform target;
        private float targetDist = 10f;
        /// <summary>
        /// x holds yaw and y holds pitch, in degrees, the reverse of Quaternion.Euler's argument
        /// order.
        /// </summary>
        private Vector2 euler;
        private Quaternion targetRot;
        private Vector3 targetLookAt;
        private Vector3 lookAtDir;
        private Vector3 cameraTargetPos;

        /// <summary>
        /// True while no touch is held, so the first frame of a touch adds no delta.
        /// </summary>
        private bool firstTouch = true;
        void Start()
        {
            _camera = this.gameObject.GetComponent<Camera>();
            _go = this.gameObject;
            if (_camera == null)
            {
                _camera = Camera.main;
                _go = _camera.gameObject;
            }

            Vector3 angles = this.transform.eulerAngles;
            euler.x = angles.y;
            euler.y = angles.x;

            // The pivot is hidden and excluded from saving; OnDestroy removes it together with
            // this component. It starts targetDist (10) in front of the camera.
            GameObject go = new GameObject("_FreeCameraTarget");
            go.hideFlags = HideFlags.HideAndDontSave | HideFlags.HideInInspector;
            target = go.transform;
            cameraTargetPos = _go.transform.position;
            targetRot = this.transform.rotation;
            lookAtDir = _go.transform.forward;
            target.position = cameraTargetPos + lookAtDir * targetDist;

            firstTouch = true;

            Input.multiTouchEnabled = true;
        }

        void OnDestroy()
        {
            if (target)
            {
                Destroy(target.gameObject);
            }
        }

        /// <summary>
        /// Finger positions from the previous two-touch frame; both start at zero, so the first
        /// pinch is compared against zero spacing.
        /// </summary>
        private Vector2 oPos1 = new Vector2();
        private Vector2 oPos2 = new Vector2();

        //检查双点触碰操作
        private bool isEnlarge(Vector2 oP1, Vector2 oP2, Vector2 nP1, Vector2 nP2)
        {
            //函数传入上一次触摸两点的位置与本次触摸两点的位置计算出用户的手势
            float leng1 = Mathf.Sqrt((oP1.x - oP2.x) * (oP1.x - oP2.x) + (oP1.y - oP2.y) * (oP1.y - oP2.y));
            float leng2 = Mathf.Sqrt((nP1.x - nP2.x) * (nP1.x - nP2.x) + (nP1.y - nP2.y) * (nP1.y - nP2.y));
            // True when the spacing between the two fingers grew since the last frame, that is a
            // spread gesture.
            if (leng1 < leng2)
            { return true; }
            else
            { return false; }
        }

        void Update()
        {
            if (target)
            {
                float deltaMouseX = Input.GetAxis("Mouse X");
                float deltaMouseY = Input.GetAxis("Mouse Y");

                bool rotateCamera = Input.GetMouseButton(1);
                bool moveAxis = (Input.GetMouseButton(0) && Input.GetKey(KeyCode.LeftShift));
                bool zoomCamera = Input.GetMouseButton(2);
                bool rotateScene = Input.GetMouseButton(0);

                if (Input.multiTouchEnabled)
                {
                    if (Input.touchCount > 0)
                    {
                        if (!firstTouch)
                        {
                            // Touch pixel deltas are scaled by 0.01 and added to the mouse axes,
                            // so touch and mouse share the code below.
                            deltaMouseX += Input.GetTouch(0).deltaPosition.x * 0.01f;
                            deltaMouseY += Input.GetTouch(0).deltaPosition.y * 0.01f;
                        }
                        firstTouch = false;
                    }
                    else
                    {
                        //PC键盘模式                    
                        if (firstTouch == false)
                        {
                            // When the last finger lifts, the pivot is re-placed in front of the
                            // camera's current facing, as on a right-button release.
                            lookAtDir = _go.transform.forward;
                            target.position = cameraTargetPos + lookAtDir * targetDist;
                        }
                        firstTouch = true;
                    }

                    if (Input.touchCount == 1)
                    {
                        rotateCamera = true;
                    }
                    else if (Input.touchCount == 2)
                    {
                        // flag starts at 1 (zoom in) and becomes -1 only when the second touch
                        // moved and the fingers got closer.
                        int flag = 1;
                        Vector2 nowPosition1 = Input.GetTouch(0).position;
                        Vector2 nowPosition2 = Input.GetTouch(1).position;

                        for (int i = 0; i < 2; i++)
                        {
                            Touch touch = Input.touches[i];
                            if (touch.phase == TouchPhase.Ended)
                                break;

                            if (touch.phase == TouchPhase.Moved)
                            {
                                if (i == 0)
                                {
                                    nowPosition1 = touch.position;
                                    Vector2 touchDeltaPosition = touch.deltaPosition;
                                }
                                else
                                {
                                    nowPosition2 = touch.position;
                                    Vector2 touchDeltaPosition2 = touch.deltaPosition;

                                    if (isEnlarge(this.oPos1, this.oPos2, nowPosition1, nowPosition2) == true)
                                        flag = 1;
                                    else
                                        flag = -1;
                                }
                            }
                        }
                        this.oPos1 = nowPosition1;
                        this.oPos2 = nowPosition2;
                        // With zoomSpeed 10 each two-finger frame changes targetDist by 0.5; the
                        // result is clamped further down.
                        targetDist -= flag * 0.1f * zoomSpeed * 0.5f;
                    }
                    else if (Input.touchCount > 2)
                    {
                        moveAxis = true;
                    }
                }

                // Branch order matters: Shift plus left also sets rotateScene, so panning is
                // tested first, and only one mode acts per frame. Panning grows with distance:
                // moveSpeed 10 and targetDist 10 move the pivot 0.5 units per axis unit.
                if (moveAxis)
                {
                    deltaMouseX = deltaMouseX * moveSpeed * 0.005f * targetDist;
                    deltaMouseY = deltaMouseY * moveSpeed * 0.005f * targetDist;
                    target.position -= _go.transform.up * deltaMouseY + _go.transform.right * deltaMouseX;
                }
                else if (zoomCamera)
                {
                    // Middle-drag zoom is proportional to the distance and is then clamped to at
                    // least 0.1, so the camera stays behind the pivot.
                    deltaMouseY = deltaMouseY * zoomSpeed * 0.005f * targetDist;
                    targetDist -= deltaMouseY;
                    targetDist = Mathf.Max(0.1f, targetDist);
                }
                else if (rotateCamera)
                {
                    // The overall factor is rotateSpeed * 0.02 * targetDist * 0.05; with the
                    // defaults 10 and 10 that is 0.1 degrees per axis unit, so turning gets faster
                    // farther from the pivot.
                    deltaMouseX = deltaMouseX * rotateSpeed * 0.02f * targetDist;
                    deltaMouseY = deltaMouseY * rotateSpeed * 0.02f * targetDist;

                    deltaMouseX *= 0.05f;
                    deltaMouseY *= 0.05f;

                    euler.x += deltaMouseX;
                    euler.y -= deltaMouseY;

                    targetRot = Quaternion.Euler(euler.y, euler.x, 0);
                }
                else if (rotateScene) //旋转场景
                {
                    // Each object turns about its own down axis; with rotateSpeed 10 a horizontal
                    // axis value of 1 turns it 1 degree.
                    deltaMouseX = deltaMouseX * rotateSpeed * 0.1f;
                    for (int i = 0; i < targetGameObject.Length; i++)
                    {
                        targetGameObject[i].transform.Rotate(Vector3.down * deltaMouseX);
                    }
                }
                if (Input.GetMouseButtonUp(1))
                {
                    lookAtDir = _go.transform.forward;
                    target.position = cameraTargetPos + lookAtDir * targetDist;
                }

                bool upPress = Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow);
                bool downPress = Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow);
                bool leftPress = Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow);
                bool rightPress = Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow);
                // Keys move the pivot by 0.001 * moveSpeed * targetDist per frame, which is 0.1
                // units with the defaults; Q and E move along world up rather than camera up.
                if (upPress)
                {
                    target.position += _go.transform.forward * moveSpeed * 0.001f * targetDist;
                }
                if (downPress)
                {
                    target.position -= _go.transform.forward * moveSpeed * 0.001f * targetDist;
                }
                if (leftPress)
                {
                    target.position -= _go.transform.right * moveSpeed * 0.001f * targetDist;
                }
                if (rightPress)
                {
                    target.position += _go.transform.right * moveSpeed * 0.001f * targetDist;
                }
                if (Input.GetKey(KeyCode.E))
                {
                    target.position += Vector3.up * moveSpeed * 0.001f * targetDist;
                }
                if (Input.GetKey(KeyCode.Q))
                {
                    target.position -= Vector3.up * moveSpeed * 0.001f * targetDist;
                }

                // Scroll zoom is not scaled by distance: one wheel unit with zoomSpeed 10 changes
                // targetDist by 5.
                targetDist -= Input.GetAxis("Mouse ScrollWheel") * zoomSpeed * 0.5f;

                targetDist = Mathf.Max(0.1f, targetDist);

                cameraTargetPos = target.position - lookAtDir * targetDist;
            }
        }

        void FixedUpdate()
        {
            // A fixed factor of 0.5 per physics step closes half the remaining gap each step, so
            // the smoothing depends on the fixed time step, not on the frame rate.
            _go.transform.rotation = Quaternion.Slerp(_go.transform.rotation, targetRot, rotateSmoothing);
            _go.transform.position = Vector3.Lerp(_go.transform.position, cameraTargetPos, moveSmoothing);
        }
    }
}
