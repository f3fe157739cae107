/*
 * Timeline event that turns off, on the actor, a component of the same type as the assigned
 * Behaviour, and turns it back on when reversed. Both directions match by type only and set the
 * reflected enabled property. Actors lacking such a component are skipped.
 */
using UnityEngine;
using System.Reflection;
using CinemaSuite.Common;

namespace CinemaDirector
{
    [CutsceneItem("Game Object", "Disable Behaviour", CutsceneItemGenre.ActorItem)]
    public class DisableBehaviour : CinemaActorEvent
    {
        public Component Behaviour;

        [SerializeField]
        private RevertMode editorRevertMode;

        [SerializeField]
        private RevertMode runtimeRevertMode;

        public override void Trigger(GameObject actor)
        {
            // The match uses Behaviour's runtime type, so the actor's first component of that type
            // is affected, which need not be the Behaviour instance itself.
            Component comp = actor.GetComponent(Behaviour.GetType());
            if (comp != null)
            {
                PropertyInfo info = ReflectionHelper.GetProperty(Behaviour.GetType(), "enabled");
                info.SetValue(comp, false, null);
            }
        }

        public override void Reverse(GameObject actor)
        {
            Component comp = actor.GetComponent(Behaviour.GetType());
            if (comp != null)
            {
                PropertyInfo info = ReflectionHelper.GetProperty(Behaviour.GetType(), "enabled");
                info.SetValue(comp, true, null);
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
