using UnityEngine;

/// <summary>
/// 加密特效用(RestProject/特效文件专用)
/// </summary>
public class LoadAssetBundle : MonoBehaviour
{
    /// <summary>
    /// 打包时保存的名称
    /// </summary>
    public string url = "";
    /// <summary>
    /// 加载地址
    /// </summary>
    string loadUrl = "";
    AssetBundle ab;
    void Start()
    {
    }

    void Update()
    {
        // Loads whenever url is edited to a new value, unloading the bundle loaded before (what it
        // made stays). The asset inside the bundle must have the bundle's name.
        if (loadUrl != url)
        {
            loadUrl = url;
            if (ab != null)
            {
                ab.Unload(false);
            }
            ab = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/Android/sfx/" + url + ".ab");
            GameObject obj = Instantiate(ab.LoadAsset(url)) as GameObject;
            ShaderManager.RefreshShader(obj);
        }
    }
}
