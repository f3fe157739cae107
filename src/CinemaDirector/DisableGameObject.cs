/*
 * Timeline event that deactivates the actor's GameObject when fired and reactivates it when
 * reversed. CacheState records each actor's activeSelf together with the method name SetActive.
 * This gives the revert system the value to restore after playback.
 */
using UnityEngine;
using System.Collections.Generic;
using CinemaDirector.Helpers;

namespace CinemaDirector
{
    [CutsceneItem("Game Object", "Disable(support)", CutsceneItemGenre.ActorItem)]
    public class DisableGameObject : CinemaActorEvent, IRevertable
    {
        [SerializeField]
        private RevertMode editorRevertMode;

        [SerializeField]
        private RevertMode runtimeRevertMode;

        public RevertInfo[] CacheState()
        {
            // Null entries from GetActors are skipped, so the returned array can be shorter than
            // the actor list.
            List<Transform> actors = new List<Transform>(GetActors());
            List<RevertInfo> infos = new List<RevertInfo>();
            foreach (Transform actor in actors)
            {
                if (actor != null)
                {
                    // activeSelf is the object's own flag, so an actor under an inactive parent is
                    // recorded as active even while hidden.
                    infos.Add(new RevertInfo(this, actor.gameObject, "SetActive", actor.gameObject.activeSelf));
                }
            }
            return infos.ToArray();
        }

        public override void Trigger(GameObject actor)
        {
            if (actor != null)
            {
                actor.SetActive(false);
            }
        }

        public override void Reverse(GameObject actor)
        {
            // Reverse always activates rather than using the cached value, so an actor that was
            // already inactive before Trigger ends up active.
            if (actor != null)
            {
                actor.SetActive(true);
            }
        }

        public RevertMode EditorRevertMode
        {
            get { return editorRevertMode; }
            set { editorRevertMode = value; }
        }

        public RevertMode RuntimeRevertMode
        {
            get { return runtimeRevertMode; }
            set { runtimeRevertMode = value; }
        }
    }
}
