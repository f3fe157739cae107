/*
 * Actor event that forwards an effect ID, duration, offset and node name to the Lua
 * StoryEditorWindow.PlayEffect function. The effect is tied to the actor through its
 * StoryEditorActorItem uid.
 */
using UnityEngine;

namespace CinemaDirector
{
    [CutsceneItem("自定义", "特效", CutsceneItemGenre.ActorItem, CutsceneItemGenre.MecanimItem)]
    public class S_CutsceneEffectItem : CinemaActorEvent
    {
        public string EffectID;
        public float time = 1f;
        /// <summary>
        /// The offset is sent as three separate floats to match the delegate signature.
        /// </summary>
        public Vector3 offest = new Vector3();
        public string nodeName = "";

        public override void Trigger(GameObject actor)
        {
            StoryEditorActorItem actorItem;
            if (actor.GetComponentInChildren<StoryEditorActorItem>() != null)
            {
                actorItem = actor.GetComponentInChildren<StoryEditorActorItem>();
            }
            else
            {
                actorItem = actor.GetComponent<StoryEditorActorItem>();
            }
            // No StoryEditorActorItem on the actor or its descendants ends the event silently; a
            // missing Lua environment does the same.
            if (actorItem == null) return;

            if (LuaModule.GetLuaEnv() != null)
            {
                OnStoryEffectCall play = LuaModule.GetLuaEnv().Global.GetInPath<OnStoryEffectCall>("StoryEditorWindow.PlayEffect");
                if (play != null)
                {
                    play(actorItem.uid, EffectID, this.time, this.offest.x, this.offest.y, this.offest.z, this.nodeName);
                    play = null;
                }
                else
                {
                    GLogger.Error("编辑启动失败，初始化错误");
                }
            }
        }
        /// <summary>
        /// CSharpCallLua lets XLua convert the Lua function fetched by GetInPath into this delegate
        /// type.
        /// </summary>
        [XLua.CSharpCallLua]
        public delegate void OnStoryEffectCall(int uid, string effect, float time, float ox, float oy, float oz, string nodeName);
    }
}
