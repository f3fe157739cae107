/*
 * Position marker that renames its GameObject to Pos_ plus bName every frame.
 */
using UnityEngine;

public class StoryEditorPosItem : StoryEditorBaseItem
{
    void Start()
    {
    }

    void Update()
    {
        this.gameObject.name = string.Format("Pos_{0}", bName);
    }
}
