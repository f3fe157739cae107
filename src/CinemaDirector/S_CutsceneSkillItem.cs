/*
 * Actor event that asks the Lua StoryEditorWindow.UseSkill function to cast SkillID from the
 * actor, passing targetUID as the target.
 */
using UnityEngine;

namespace CinemaDirector
{
    [CutsceneItem("自定义", "技能", CutsceneItemGenre.ActorItem, CutsceneItemGenre.MecanimItem)]
    public class S_CutsceneSkillItem : CinemaActorEvent
    {
        public int SkillID;                         //技能ID
        /// <summary>
        /// Passed unchanged to Lua; this class does not check it against any actor.
        /// </summary>
        public int targetUID;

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
            // The uid comes from a StoryEditorActorItem on the actor or a descendant. If none
            // exists or no Lua environment is available, the skill is not requested.
            if (actorItem == null) return;

            if (LuaModule.GetLuaEnv() != null)
            {
                OnStorySkillCall play = LuaModule.GetLuaEnv().Global.GetInPath<OnStorySkillCall>("StoryEditorWindow.UseSkill");
                if (play != null)
                {
                    play(actorItem.uid, SkillID, targetUID);
                    play = null;
                }
                else
                {
                    GLogger.Error("编辑启动失败，初始化错误");
                }
            }
        }
        [XLua.CSharpCallLua]
        public delegate void OnStorySkillCall(int uid, int skillID, int targetUID);
    }
}
