/*
 * Actor event that asks the Lua StoryEditorWindow.SetAnimatorTrigger function to set an animator
 * trigger value at the given speed. The actor is identified to Lua by its StoryEditorActorItem
 * uid.
 */
using UnityEngine;

namespace CinemaDirector
{
    [CutsceneItem("自定义", "动作", CutsceneItemGenre.ActorItem, CutsceneItemGenre.MecanimItem)]
    public class S_CutsceneActionItem : CinemaActorEvent
    {
        //动作表情的类型
        public int trigger = AnimatorControl.ANIM_STATE.RUN;
        public float speed = 1f;

        public override void Trigger(GameObject actor)
        {
            StoryEditorActorItem actorItem;
            // The StoryEditorActorItem is taken from the actor or its descendants. Without one, or
            // without a Lua environment, the event does nothing.
            if (actor.GetComponentInChildren<StoryEditorActorItem>() != null)
            {
                actorItem = actor.GetComponentInChildren<StoryEditorActorItem>();
            }
            else
            {
                actorItem = actor.GetComponent<StoryEditorActorItem>();
            }
            if (actorItem == null) return;
            if (LuaModule.GetLuaEnv() != null)
            {
                OnStoryActionCall play = LuaModule.GetLuaEnv().Global.GetInPath<OnStoryActionCall>("StoryEditorWindow.SetAnimatorTrigger");
                if (play != null)
                {
                    play(actorItem.uid, trigger, speed);
                    play = null;
                }
                else
                {
                    // Reached when the Lua function path is absent, which logs an error instead of
                    // throwing.
                    GLogger.Error("编辑启动失败，初始化错误");
                }
            }
        }

        [XLua.CSharpCallLua]
        public delegate void OnStoryActionCall(int uid, int trigger, float speed);
    }
}
