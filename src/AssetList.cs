/*
 * On Start, writes the bytes of each assigned TextAsset to cacheRootPath, named after the asset
 * plus .bytes; an unassigned asset is skipped.
 */
using UnityEngine;
/// <summary>
/// 生成资源列表
/// </summary>
public class AssetList : MonoBehaviour
{
    public TextAsset bytes1;
    public TextAsset bytes2;
    public void Start()
    {
        HandleFile();
    }

    public void HandleFile()
    {
        if (bytes1 != null)
        {
            AppTools.Save(ApplicationConfig.cacheRootPath + "/" + bytes1.name + ".bytes", bytes1.bytes, bytes1.bytes.Length);
        }
        if (bytes2 != null)
        {
            AppTools.Save(ApplicationConfig.cacheRootPath + "/" + bytes2.name + ".bytes", bytes2.bytes, bytes2.bytes.Length);
        }
    }
}
