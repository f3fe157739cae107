/*
 * Camera item for the story editor; it renames its GameObject to Camera_ plus bName every frame
 * and carries two camera playback flags.
 */
using UnityEngine;

public class StoryEditorCameraItem : StoryEditorBaseItem
{
    /// <summary>
    /// 是否使用的场景镜头
    /// </summary>
    public bool isSceneCamera = false;
    /// <summary>
    /// 直接播取关键帧
    /// </summary>
    public bool isUseCR = false;

    void Start()
    {
    }

    void Update()
    {
        this.gameObject.name = string.Format("Camera_{0}", bName);
    }
}
