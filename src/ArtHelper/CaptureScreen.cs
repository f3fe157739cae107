/*
 * Takes a screenshot whenever C is pressed during play, writing a timestamped PNG one folder above
 * the Assets folder and logging where it went.
 */
using UnityEngine;
namespace ArtHelper
{
    /// <summary>
    /// 截图工具
    /// </summary>
    public class CaptureScreen : MonoBehaviour
    {
        /// <summary>
        /// 超级采样
        /// </summary>
        [Range(1, 5)]
        public int superSzie = 1;

        void Start()
        {
            Debug.Log("按下C键进行截图！");
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.C))
            {
                CaptureTexture();
            }
        }

        /// <summary>
        /// 保存为PNG
        /// </summary>
        void CaptureTexture()
        {
            string fileName = System.DateTime.Now.ToString("yyyy-M-d_HH-mm-ss") + ".png";
            // superSzie is passed as the supersize factor, so 2 renders the capture at twice the
            // screen width and height.
            Application.CaptureScreenshot(Application.dataPath + "/../" + fileName, superSzie);
            Debug.Log("截图成功，图片存放在:" + Application.dataPath.Replace("/Assets", "/") + fileName);
        }
    }
}
