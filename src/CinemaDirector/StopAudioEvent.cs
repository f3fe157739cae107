/*
 * Stops whatever the actor's AudioSource is playing when fired. Actors without an AudioSource, or
 * a null actor, are ignored.
 */
using UnityEngine;

namespace CinemaDirector
{
    [CutsceneItem("Audio Source", "Stop Audio", CutsceneItemGenre.ActorItem)]
    public class StopAudioEvent : CinemaActorEvent
    {

        public override void Trigger(GameObject actor)
        {
            if (actor != null)
            {
                AudioSource aSource = actor.GetComponent<AudioSource>();
                if (!aSource)
                    return;
                aSource.Stop();
            }
        }

    }
}
