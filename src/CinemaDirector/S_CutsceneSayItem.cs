/*
 * Actor event that sends the content string to the Lua StoryEditorWindow.Say function. It passes
 * the uid of the StoryEditorActorItem found on the actor or its descendants.
 */
using UnityEngine;

namespace CinemaDirector
{
    [CutsceneItem("自定义", "说话气泡框", CutsceneItemGenre.ActorItem, CutsceneItemGenre.MecanimItem)]
    public class S_CutsceneSayItem : CinemaActorEvent
    {
        public string content = "";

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
            // Without that component, or without a Lua environment, nothing is sent and nothing is
            // logged.
            if (actorItem == null) return;
            if (LuaModule.GetLuaEnv() != null)
            {
                OnStorySayCall play = LuaModule.GetLuaEnv().Global.GetInPath<OnStorySayCall>("StoryEditorWindow.Say");
                if (play != null)
                {
                    play(actorItem.uid, this.content);
                    play = null;
                }
                else
                {
                    // Only a missing Say function produces this error log; the event itself
                    // carries on without throwing.
                    GLogger.Error("编辑启动失败，初始化错误");
                }
            }
        }
        [XLua.CSharpCallLua]
        public delegate void OnStorySayCall(int uid, string content);
    }
}
