/*
 * Global event that forwards a UI effect ID, its duration and a delay to the Lua
 * StoryEditorWindow.PlayUIEffect function.
 */
using UnityEngine;

namespace CinemaDirector
{
    [CutsceneItem("自定义", "UI特效", CutsceneItemGenre.GlobalItem)]
    public class S_CutsceneUIEffectItem : CinemaGlobalEvent
    {
    	public string EffectID;
        public float time = 1f;                               //持续时间
        /// <summary>
        /// Passed to Lua as is; this class does not wait for it.
        /// </summary>
        public float delay;

    	public override void Trigger()
        {
            // With no Lua environment the event does nothing; a missing function logs an error
            // instead.
            if (LuaModule.GetLuaEnv() != null)
            {
                OnStoryUIEffectCall play = LuaModule.GetLuaEnv().Global.GetInPath<OnStoryUIEffectCall>("StoryEditorWindow.PlayUIEffect");
                if (play != null)
                {
                    play(EffectID, this.time, this.delay);
                    play = null;
                }
                else
                {
                    GLogger.Error("编辑启动失败，初始化错误");
                }
            }
        }

        [XLua.CSharpCallLua]
        public delegate void OnStoryUIEffectCall(string effect, float time, float delay);
    }
}
