/*
 * Actor placed in the story editor: it holds the look, gear and role-selection settings for one
 * actor, can copy them onto another actor item, and keeps its GameObject named Actor_ plus bName.
 * A child sphere named point serves as a drag handle: ResetPoint puts it on the actor, and
 * UpdatePoint moves the actor by the handle's offset and shifts the cutscene's position events,
 * actor curves and the other actor and camera items by the same amount.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// 演员道具
public class StoryEditorActorItem : StoryEditorBaseItem
{
    public int sex = 1;// 性别，1：男，2：女
    public int carrer = 1; // 职业，1：战士，2：法师，3：道士
    /// <summary>
    /// 演员名称
    /// </summary>
    public string actorName = "";
    /// <summary>
    /// 资源ID
    /// </summary>
    public string resID = "";
    // 武器
    public int weapon = 0;
    // 盔甲
    public int cloth = 0;
    // 护肩
    public int guard = 0;
    // 时装武器
    public int fashion_weapon = 0;
    // 时装盔甲
    public int fashion_cloth = 0;
    // 时装护肩
    public int fashion_guard = 0;
    // 披风
    public int wing = 0;
    // 坐骑
    public int horse = 0;
    /// <summary>
    /// 是否是主角（如果是主角自动加载当前玩家对应的资源ID）
    /// </summary>
    public bool isMainRole = false;
    /// <summary>
    /// 随机使用主角性别对应的资源ID
    /// </summary>
    public bool isSex = false;
    /// <summary>
    /// 随机使用主角职业对应的资源ID
    /// </summary>
    public bool isJob = false;
    /// <summary>
    /// 随机使用配偶的男方资源
    /// </summary>
    public bool isMarryMan = false;
    /// <summary>
    /// 随机使用配偶的女方资源
    /// </summary>
    public bool isMarryWomen = false;
    /// <summary>
    /// 激活条件
    /// </summary>
    public string activeCondition = "";

    /// <summary>
    /// 角色类型
    /// </summary>
    public ActorType actorType;
    /// <summary>
    /// 设置动作trigger的速度（为了设置走路速度）
    /// </summary>
    private float c_trigger_speed;
    public float C_trigger_speed
    {
        get
        {
            return c_trigger_speed;
        }
        set
        {
            // The value is always stored; it reaches the Animator's speed float only when an
            // Animator is found, first through GetComponentInChildren, then on this object.
            c_trigger_speed = value;
            Animator ani;
            if (this.gameObject.GetComponentInChildren<Animator>() != null)
            {
                ani = this.gameObject.GetComponentInChildren<Animator>();
            }
            else
            {
                ani = this.gameObject.GetComponent<Animator>();
            }
            if (ani == null)
                return;
            ani.SetFloat("speed", c_trigger_speed);
        }
    }

    /// <summary>
    /// 克隆自己
    /// </summary>
    /// <returns></returns>
    public StoryEditorActorItem Clone(StoryEditorActorItem clone)
    {
        // Copies into the given instance and returns it; uid is copied too, so both items share a
        // uid, and fields not listed, such as c_trigger_speed, keep the clone's own values.
        clone.uid = this.uid;
        clone.id = this.id;
        clone.isMainRole = this.isMainRole;
        clone.isSex = this.isSex;
        clone.isJob = this.isJob;
        clone.isMarryMan = this.isMarryMan;
        clone.isMarryWomen = this.isMarryWomen;
        clone.activeCondition = this.activeCondition;
        clone.actorType = this.actorType;
        clone.gameObject.transform.position = this.gameObject.transform.position;
        clone.gameObject.transform.rotation = this.gameObject.transform.rotation;
        clone.gameObject.transform.localScale = this.gameObject.transform.localScale;
        clone.actorName = actorName;
        clone.bName = bName;
        clone.sex = sex;
        clone.carrer = carrer;
        clone.resID = resID;
        clone.weapon = weapon;
        clone.cloth = cloth;
        clone.guard = guard;
        clone.fashion_weapon = fashion_weapon;
        clone.fashion_cloth = fashion_cloth;
        clone.fashion_guard = fashion_guard;
        clone.wing = wing;
        clone.horse = horse;
        return clone;
    }

    public void ResetPoint()
    {
        Transform point = this.gameObject.transform.Find("point");
        if (point == null)
        {
            // A new handle is a sphere primitive at half scale, parented to the actor and placed
            // at its position.
            point = GameObject.CreatePrimitive(PrimitiveType.Sphere).transform;
            point.gameObject.name = "point";
            point.SetParent(this.gameObject.transform);
            point.transform.position = this.gameObject.transform.position;
            point.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }
        else
        {
            point.transform.position = this.gameObject.transform.position;
        }
    }

    public void UpdatePoint()
    {
        Transform point = this.gameObject.transform.Find("point");
        if (point == null)
        {
            return;
        }
        // Offset is the handle's world position minus the actor's: a handle at (3,0,2) with the
        // actor at (1,0,0) gives (2,0,2), and every shift below uses it.
        Vector3 offset = point.gameObject.transform.position - this.gameObject.transform.position;
        // 修改角色
        this.gameObject.transform.position = this.gameObject.transform.position + offset;
        // 修改父节点
        CinemaDirector.Cutscene[] cutscenes = GameObject.FindObjectsOfType<CinemaDirector.Cutscene>();
        // Without a Cutscene in the scene only the actor moves.
        if (cutscenes == null || cutscenes.Length == 0)
        {
            return;
        }
        CinemaDirector.Cutscene curCutscene = cutscenes[0];
        CinemaDirector.SetParent[] sets = GameObject.FindObjectsOfType<CinemaDirector.SetParent>();
        // Uids of actors and cameras attached by a SetParent event; these are left out of the
        // curve, actor and camera shifts below. Each such actor is expected to carry an actor or
        // camera item.
        List<int> parentedUids = new List<int>();
        for (int i = 0; i < sets.Length; i++)
        {
            List<Transform> setActors = sets[i].GetActors();
            for (int j = 0; j < setActors.Count; j++)
            {
                // The actor item is looked up first, then the camera item; both derive from
                // StoryEditorBaseItem, so either supplies a uid.
                StoryEditorBaseItem item = setActors[j].gameObject.GetComponent<StoryEditorActorItem>();
                if (item == null)
                {
                    item = setActors[j].gameObject.GetComponent<StoryEditorCameraItem>();
                }
                parentedUids.Add(item.uid);
            }
        }
        // 移动镜头位置
        CinemaDirector.SetPositionEvent[] positionEvents = GameObject.FindObjectsOfType<CinemaDirector.SetPositionEvent>();
        for (int i = 0; i < positionEvents.Length; i++)
        {
            // Every SetPositionEvent in the scene is shifted, with no uid check.
            positionEvents[i].Position = positionEvents[i].Position + offset;
        }
        // 剧情里面改变其他演员的位置
        CinemaDirector.CinemaActorClipCurve[] curves = GameObject.FindObjectsOfType<CinemaDirector.CinemaActorClipCurve>();
        for (int i = 0; i < curves.Length; i++)
        {
            StoryEditorBaseItem item = curves[i].Actor.gameObject.GetComponent<StoryEditorActorItem>();
            if (item == null)
            {
                item = curves[i].Actor.gameObject.GetComponent<StoryEditorCameraItem>();
            }
            if (parentedUids.IndexOf(item.uid) == -1)
            {
                curves[i].UpdateOffest(offset);
            }
        }
        // 界面上拖动的演员
        StoryEditorActorItem[] actorItems = GameObject.FindObjectsOfType<StoryEditorActorItem>();
        for (int i = 0; i < actorItems.Length; i++)
        {
            // This actor is skipped because it was already moved above.
            if (actorItems[i] != this && parentedUids.IndexOf(actorItems[i].uid) == -1)
            {
                actorItems[i].gameObject.transform.position = actorItems[i].gameObject.transform.position + offset;
            }
        }
        // 界面上拖动的镜头
        StoryEditorCameraItem[] cameraItems = GameObject.FindObjectsOfType<StoryEditorCameraItem>();
        for (int i = 0; i < cameraItems.Length; i++)
        {
            if (parentedUids.IndexOf(cameraItems[i].uid) == -1)
            {
                cameraItems[i].gameObject.transform.position = cameraItems[i].gameObject.transform.position + offset;
            }
        }
    }

    public void LoadSkin()
    {
    }

    void Update()
    {
        // The name is rewritten every frame, so renaming the GameObject by hand does not stick;
        // change bName instead.
        this.gameObject.name = string.Format("Actor_{0}", bName);
    }
}
