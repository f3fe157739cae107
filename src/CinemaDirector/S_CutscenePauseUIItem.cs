/*
 * Global event that shows an interactive UI through Lua and, when pauseID is non-zero, pauses the
 * first Cutscene found in the scene. If overTime is also non-zero, Update counts elapsed frame
 * time and resumes that cutscene once more than overTime seconds pass.
 */
using UnityEngine;

namespace CinemaDirector
{
    [CutsceneItem("自定义", "交互UI", CutsceneItemGenre.GlobalItem)]
    public class S_CutscenePauseUIItem : CinemaGlobalEvent
    {
    	public string uiName;
    	public int pauseID;
    	public string activeCondition;
        public int overTime;

        private bool hasOverTime = false;
        private float curTime;

        public override void Trigger()
        {
            if(LuaModule.GetLuaEnv() != null)
            {
                if(pauseID != 0)
                {
                    Cutscene[] cutscenes = GameObject.FindObjectsOfType<Cutscene>();
                    if (cutscenes == null || cutscenes.Length == 0) return;
                    Cutscene cs = cutscenes[0];
                    cs.Pause();

                    if(overTime != 0)
                    {
                        curTime = 0;
                        hasOverTime = true;
                    }
                }
                OnPauseUICall call = LuaModule.GetLuaEnv ().Global.GetInPath<OnPauseUICall> ("StoryEditorWindow.PauseUICall");
                if (call != null) {
                    // The Lua call runs even when pauseID is 0, so the UI appears without pausing.
                    call (uiName, pauseID);
                    call = null;
                } else {
                    GLogger.Error ("编辑启动失败，初始化错误");
                }
            }
        }

        void Update()
        {
            // Time.deltaTime is scaled time, so the timeout stretches with Time.timeScale. For
            // example, overTime 3 resumes on the first frame after more than 3 seconds accumulate.
            float dt = Time.deltaTime;
            if(hasOverTime)
            {
                curTime += dt;
                if(curTime > overTime)
                {
                    Cutscene[] cutscenes = GameObject.FindObjectsOfType<Cutscene>();
                    // With no cutscene present hasOverTime stays set, so the check repeats each
                    // frame.
                    if (cutscenes == null || cutscenes.Length == 0) return;

                    Cutscene cs = cutscenes[0];
                    cs.Play();
                    hasOverTime = false;
                }
            }
        }

        [XLua.CSharpCallLua]
        public delegate void OnPauseUICall(string uiName, int pauseID);
    }
}
