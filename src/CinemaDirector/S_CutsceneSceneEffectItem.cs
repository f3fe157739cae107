/*
 * Global event that sends a scene effect's ID, duration, position and direction to the Lua
 * StoryEditorWindow.PlaySceneEffect function as separate floats. A child sphere named point serves
 * as an editing handle. ResetPoint places it at the stored offset, and UpdatePoint copies its
 * world position and local rotation back into offest and dir.
 */
using UnityEngine;

namespace CinemaDirector
{
    [CutsceneItem("自定义", "场景特效", CutsceneItemGenre.GlobalItem)]
    public class S_CutsceneSceneEffectItem : CinemaGlobalEvent
    {
        public string EffectID;
        public float time = 1f;                               //持续时间
        public Vector3 offest = new Vector3();                //位置偏移,初始默认值为0
        /// <summary>
        /// Holds Euler angles in degrees, as copied from the handle's localEulerAngles.
        /// </summary>
        public Vector3 dir = new Vector3(); 

    	public override void Trigger()
        {
            if (LuaModule.GetLuaEnv() != null)
            {
                OnStorySceneEffectCall play = LuaModule.GetLuaEnv().Global.GetInPath<OnStorySceneEffectCall>("StoryEditorWindow.PlaySceneEffect");
                if (play != null)
                {
                    play(EffectID, this.time, this.offest.x, this.offest.y, this.offest.z, this.dir.x, this.dir.y, this.dir.z);
                    play = null;
                }
                else
                {
                    GLogger.Error("编辑启动失败，初始化错误");
                }
            }
        }

        [XLua.CSharpCallLua]
        public delegate void OnStorySceneEffectCall(string effect, float time, float ox, float oy, float oz, float dx, float dy, float dz);

        public void ResetPoint()
        {
            Transform point = gameObject.transform.Find("point");
            if (point == null)
            {
                point = GameObject.CreatePrimitive(PrimitiveType.Sphere).transform;
                point.gameObject.name = "point";
                // worldPositionStays is true and the position is then set in world space, so
                // offest is a world position, not one relative to this object.
                point.SetParent(gameObject.transform, true);
                point.transform.position = offest;
                point.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
            }
            else
            {
                point.transform.position = offest;
            }
        }

        public void UpdatePoint()
        {
            Transform point = gameObject.transform.Find("point");
            if (point == null)
            {
                return;
            }
            offest = point.gameObject.transform.position;
            // ResetPoint moves the handle but never rotates it, so dir only changes through this
            // copy.
            dir = point.gameObject.transform.localEulerAngles;
        }
    }
}
