// Replacement for CinemaDirector's Cutscene, written from its callers: plays its child timeline items by RunningTime from where it stands (events fire once, actions get Trigger/UpdateTime/End), pauses, resumes and stops.
using System;
using System.Collections.Generic;
using System.Linq;
using CinemaDirector.Helpers;
using UnityEngine;

namespace CinemaDirector
{
    public class CutsceneEventArgs : EventArgs
    {
    }

    public class ShotEventArgs : EventArgs
    {
    }

    public class Cutscene : MonoBehaviour
    {
        enum State { Inactive, Playing, Paused }

        [SerializeField]
        private float duration = 30f;
        private State state;
        private List<TimelineItem> items = new List<TimelineItem>();
        private List<RevertInfo> reverts = new List<RevertInfo>();

        public float Duration
        {
            get { return duration; }
            set { duration = value; }
        }

        public float RunningTime { get; set; }

        public bool IsPlaying
        {
            get { return state == State.Playing; }
        }

        public void Play()
        {
            if (state == State.Paused)
            {
                state = State.Playing;
                ForRunning((a, actor) => a.Resume(actor));
                return;
            }
            if (state == State.Playing)
            {
                return;
            }
            items = GetComponentsInChildren<TimelineItem>(true).OrderBy(i => i.Firetime).ToList();
            reverts.Clear();
            foreach (TimelineItem item in items)
            {
                item.playState = 0;
                item.Cutscene = this;
                if (item is IRevertable r && r.RuntimeRevertMode == RevertMode.Revert)
                {
                    reverts.AddRange(r.CacheState() ?? new RevertInfo[0]);
                }
            }
            if (RunningTime >= duration)
            {
                RunningTime = 0;
            }
            state = State.Playing;
            Advance(0);
        }

        public void Pause()
        {
            if (state == State.Playing)
            {
                state = State.Paused;
                ForRunning((a, actor) => a.Pause(actor));
            }
        }

        public void Stop()
        {
            if (state == State.Inactive)
            {
                return;
            }
            state = State.Inactive;
            ForRunning((a, actor) => a.End(actor));
            RunningTime = 0;
            foreach (RevertInfo info in reverts)
            {
                info.Revert();
            }
            reverts.Clear();
        }

        void Update()
        {
            if (state == State.Playing)
            {
                Advance(Time.deltaTime);
            }
        }

        // An action entered part-way (RunningTime set past its Firetime) gets no Trigger: UpdateTime starts it.
        void Advance(float deltaTime)
        {
            float previous = RunningTime;
            RunningTime = Math.Min(RunningTime + deltaTime, duration);
            foreach (TimelineItem item in items.ToArray())
            {
                if (item == null || item.playState == 2 || RunningTime < item.Firetime)
                {
                    continue;
                }
                if (item is CinemaActorEvent actorEvent)
                {
                    item.playState = 2;
                    foreach (Transform actor in actorEvent.GetActors())
                    {
                        actorEvent.Trigger(actor.gameObject);
                    }
                }
                else if (item is CinemaGlobalEvent globalEvent)
                {
                    item.playState = 2;
                    globalEvent.Trigger();
                }
                else if (item is CinemaActorAction action)
                {
                    List<Transform> actors = action.GetActors();
                    if (item.playState == 0)
                    {
                        item.playState = 1;
                        if (previous <= action.Firetime)
                        {
                            actors.ForEach(actor => action.Trigger(actor.gameObject));
                        }
                    }
                    if (action.Duration < 0 || RunningTime < action.EndTime)
                    {
                        actors.ForEach(actor => action.UpdateTime(actor.gameObject, RunningTime - action.Firetime, deltaTime));
                    }
                    else
                    {
                        item.playState = 2;
                        actors.ForEach(actor => action.End(actor.gameObject));
                    }
                }
            }
            if (state == State.Playing && RunningTime >= duration)
            {
                state = State.Inactive;
                ForRunning((a, actor) => a.End(actor));
            }
        }

        void ForRunning(Action<CinemaActorAction, GameObject> call)
        {
            foreach (TimelineItem item in items)
            {
                if (item is CinemaActorAction action && action != null && item.playState == 1)
                {
                    if (state == State.Inactive)
                    {
                        item.playState = 2;
                    }
                    action.GetActors().ForEach(actor => call(action, actor.gameObject));
                }
            }
        }
    }
}
