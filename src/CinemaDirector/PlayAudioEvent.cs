/*
 * Timeline action that plays a clip through the actor's AudioSource, adding one when missing, and
 * keeps playback aligned with the cutscene clock. Pause records whether sound was playing, so
 * Resume reseeks and restarts only in that case.
 */
using UnityEngine;

namespace CinemaDirector
{
    [CutsceneItem("Audio Source", "Play Audio", CutsceneItemGenre.ActorItem)]
    public class PlayAudioEvent : CinemaActorAction
    {
        public AudioClip audioClip;
        public bool loop = false;

        /// <summary>
        /// Set by Pause and read by Resume, so Resume needs a preceding Pause to see a current
        /// value.
        /// </summary>
        private bool wasPlaying = false;

        public void Update()
        {
            // A looping or unset clip gives a duration of -1. Otherwise the action lasts exactly
            // the clip length, e.g. 4.2 for a 4.2-second clip.
            if(!loop && audioClip)
            {
                Duration = audioClip.length;
            }
            else
            {
                Duration = -1;
            }
        }

        public override void Trigger(GameObject Actor)
        {
            AudioSource aSource = Actor.GetComponent<AudioSource>();
            if(!aSource)
            {
                aSource = Actor.AddComponent<AudioSource>();
                aSource.playOnAwake = false;
            }

            if(aSource.clip != audioClip)
            {
                aSource.clip = audioClip;
            }
            
            aSource.time = 0;
            aSource.loop = loop;
            aSource.Play();
        }

        public override void UpdateTime(GameObject Actor, float runningTime, float deltaTime)
        {
            AudioSource aSource = Actor.GetComponent<AudioSource>();
            if(!aSource)
            {
                aSource = Actor.AddComponent<AudioSource>();
                aSource.playOnAwake = false;
            }

            if(aSource.clip != audioClip)
            {
                aSource.clip = audioClip;
            }

            // A source that is still playing is left alone; only a stopped one is reseeked to
            // runningTime and restarted.
            if(aSource.isPlaying)
                return;

            aSource.time = runningTime;
            aSource.Play();
        }

        public override void Resume(GameObject Actor)
        {
            AudioSource aSource = Actor.GetComponent<AudioSource>();

            if(!aSource)
                return;

            // Cutscene time minus fire time gives the clip offset: resuming at 5.5 s for an action
            // fired at 2 s seeks to 3.5 s.
            aSource.time = Cutscene.RunningTime - Firetime;

            if(wasPlaying)
                aSource.Play();
        }

    	public override void Pause(GameObject Actor)
        {
            AudioSource aSource = Actor.GetComponent<AudioSource>();

            wasPlaying = false;
            if(aSource && aSource.isPlaying)
                wasPlaying = true;

            if(aSource)
                aSource.Pause();
        }

        public override void End(GameObject Actor)
        {
            AudioSource aSource = Actor.GetComponent<AudioSource>();

            if(aSource)
                aSource.Stop();
        }
    }
}
