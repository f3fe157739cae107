// Replacement for CinemaDirector's timeline items, written from their callers: items, actions, actor events/actions, the actor tracks they read their actors from, and the item attribute.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CinemaDirector
{
    public abstract class TimelineItem : MonoBehaviour
    {
        [SerializeField]
        private float firetime;
        internal int playState;
        private Cutscene cutscene;

        public float Firetime
        {
            get { return firetime; }
            set { firetime = value; }
        }

        public Cutscene Cutscene
        {
            get
            {
                for (Transform t = transform; cutscene == null && t != null; t = t.parent)
                {
                    cutscene = t.GetComponent<Cutscene>();
                }
                return cutscene;
            }
            internal set { cutscene = value; }
        }

        internal List<Transform> TrackActors()
        {
            List<Transform> actors = new List<Transform>();
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                IActorTrack single = t.GetComponent<IActorTrack>();
                if (single != null)
                {
                    actors.Add(single.Actor);
                    break;
                }
            }
            actors.RemoveAll(a => a == null);
            return actors;
        }
    }

    public abstract class TimelineAction : TimelineItem
    {
        [SerializeField]
        private float duration;

        public float Duration
        {
            get { return duration; }
            set { duration = value; }
        }

        public float EndTime
        {
            get { return Firetime + duration; }
        }
    }

    public abstract class CinemaActorEvent : TimelineItem
    {
        public abstract void Trigger(GameObject actor);

        public virtual void Reverse(GameObject actor)
        {
        }

        public List<Transform> GetActors()
        {
            return TrackActors();
        }
    }

    public abstract class CinemaActorAction : TimelineAction
    {
        public abstract void Trigger(GameObject actor);

        public virtual void UpdateTime(GameObject actor, float runningTime, float deltaTime)
        {
        }

        public abstract void End(GameObject actor);

        public virtual void Pause(GameObject actor)
        {
        }

        public virtual void Resume(GameObject actor)
        {
        }

        public List<Transform> GetActors()
        {
            return TrackActors();
        }
    }

    public class ActorTrackGroup : MonoBehaviour, IActorTrack
    {
        [SerializeField]
        private Transform actor;

        public Transform Actor
        {
            get { return actor; }
            set { actor = value; }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CutsceneItemAttribute : Attribute
    {
        /// <summary>
        /// The arguments are dropped in this stub, so the attribute carries no category, label or
        /// genres, unlike CinemaDirector's attribute, which keeps them for its editor.
        /// </summary>
        public CutsceneItemAttribute(string category, string label, params CutsceneItemGenre[] genres)
        {
        }
    }
}
