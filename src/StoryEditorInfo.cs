using UnityEngine;

/// <summary>
/// Per-cutscene settings kept on a scene object. The fields only carry data and have no behaviour
/// here.
/// </summary>
public class StoryEditorInfo : MonoBehaviour
{
    /// <summary>
    /// 整体剧情id
    /// </summary>
    public int id;
    /// <summary>
    /// 对应所在场景
    /// </summary>
    public int scene;
    /// <summary>
    /// 对应的音效id
    /// </summary>
    public string music;
    /// <summary>
    /// 剧情体播放时激活事件
    /// </summary>
    public string start_event;
    /// <summary>
    /// 剧情体结束时激活的事件
    /// </summary>
    public string end_event;
    /// <summary>
    /// 剧情播放结束切换的场景ID
    /// </summary>
    public int end_scene;
    /// <summary>
    /// 剧情条件
    /// </summary>
    public string trigger;
    /// <summary>
    /// 剧情是否激活
    /// </summary>
    public bool isActive = true;

}
