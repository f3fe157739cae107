/*
 * Base for story editor items, holding an id, a uid (-1 until set) and bName, which the derived
 * items use in their GameObject names.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StoryEditorBaseItem : MonoBehaviour
{

    /// <summary>
    /// id
    /// </summary>
    public int id;
    /// <summary>
    /// 唯一id
    /// </summary>
    public int uid = -1;
    /// <summary>
    /// 名称
    /// </summary>
    public string bName = "";

    private Vector3 c_Rotation = new Vector3(0, 0, 0);
    public Vector3 C_Rotation
    {
        set
        {
            // The stored Euler angles are applied to the transform on set; get returns the stored
            // value, not the transform's current rotation.
            c_Rotation = value;
            this.gameObject.transform.rotation = Quaternion.Euler(c_Rotation);
        }
        get
        {
            return c_Rotation;
        }
    }
    public void CopyPostion()
    {

    }

    public void PastePostion()
    {

    }
    void Start()
    {
    }

    void Update()
    {
    }

}
