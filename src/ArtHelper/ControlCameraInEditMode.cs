/*
 * Runs in edit mode and exposes camera distance, clip planes, a movement direction, a height
 * offset and a view angle in the inspector; SetGameObjectY places this object on whatever collider
 * lies below it.
 */
using UnityEngine;
namespace ArtHelper
{
    /// <summary>
    /// 在编辑模式的下控制摄像机的运动
    /// </summary>
    [ExecuteInEditMode]
    public class ControlCameraInEditMode : MonoBehaviour
    {
        /// <summary>
        ///摄像机距离一半的距离
        /// </summary>
        [Range(8f, 15f)]
        public float dist = 13.5f;

        /// <summary>
        /// 摄像机近截面位置
        /// </summary>
        public float nearClipPlane = 0.5f;

        /// <summary>
        /// 远截面位置
        /// </summary>
        public float farClipPlane = 100;

        /// <summary>
        /// 角色的移动方向
        /// </summary>
        public Vector3 posDir = new Vector3(1, 1, 0f);

        /// <summary>
        /// 角色的高度偏移
        /// </summary>
        public Vector3 humOffset = new Vector3(0, 1, 0);

        /// <summary>
        /// 摄像机选择的角度
        /// </summary>
        [Range(0, 360)]
        public float angle = 0;

        private Camera _camera;
        private Ray ray;
        private RaycastHit raycastHit;

        void Awake()
        {
        }

        void Start()
        {
        }

        void Update()
        {
        }

        /// <summary>
        /// 根据主角脚本的位置来设定摄像机的Y坐标
        /// </summary>
        void SetGameObjectY()
        {
            var heroBasePos =transform.position;
            // The ray starts 10 units above the object so that ground slightly higher than its
            // current position is still found.
            heroBasePos.y += 10;
            ray = new Ray(heroBasePos, Vector3.down);
            // With a 12 unit range the ray reaches 2 units below the object: at y 5 it covers y 15
            // down to 3, and a miss leaves the position unchanged.
            if (Physics.Raycast(ray, out raycastHit, 12f))
            {
                var heroPos = transform.position;
                transform.position = new Vector3(heroPos.x, raycastHit.point.y, heroPos.z);
            }
        }
    }
}
