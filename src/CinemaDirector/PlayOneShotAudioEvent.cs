/*
 * Fires the clip once through the actor's existing AudioSource at VolumeScale; with no source
 * nothing plays and nothing is added.
 */
using UnityEngine;

namespace CinemaDirector
{
    [CutsceneItem("Audio Source", "Play One Shot", CutsceneItemGenre.ActorItem)]
    public class PlayOneShotAudioEvent : CinemaActorEvent
    {
        public AudioClip Clip;
        /// <summary>
        /// Multiplier on the source volume; 1 leaves it unchanged.
        /// </summary>
        public float VolumeScale = 1;

        public override void Trigger(GameObject actor)
        {
            if (actor != null)
            {
                AudioSource aSource = actor.GetComponent<AudioSource>();
                if (!aSource)
                    return;
                aSource.PlayOneShot(Clip, VolumeScale);
            }
        }
    }
}
