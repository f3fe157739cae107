// Replacement for CinemaDirector's stock transform items, written from their callers: Set Parent, Set Position and the actor position curve clip.
using System.Collections.Generic;
using UnityEngine;

namespace CinemaDirector
{
    [CutsceneItem("Transform", "Set Parent", CutsceneItemGenre.ActorItem)]
    public class SetParent : CinemaActorEvent
    {
        public GameObject parent;

        public override void Trigger(GameObject actor)
        {
            if (actor != null && parent != null)
            {
                actor.transform.SetParent(parent.transform);
            }
        }
    }

    [CutsceneItem("Transform", "Set Position", CutsceneItemGenre.ActorItem)]
    public class SetPositionEvent : CinemaActorEvent
    {
        public Vector3 Position;

        public override void Trigger(GameObject actor)
        {
            if (actor != null)
            {
                actor.transform.position = Position;
            }
        }
    }

    // The clip moves its actor along Positions, spread evenly over its Duration, linear between points.
    [CutsceneItem("Curve Clip", "Actor Curve Clip", CutsceneItemGenre.CurveClipItem)]
    public class CinemaActorClipCurve : CinemaActorAction
    {
        /// <summary>
        /// In this stub the clip keeps only a list of points, while CinemaDirector's curve clip
        /// keeps animation curves for the members it drives; for example, with 3 points, Duration 2
        /// and time 1, Sample gives at = 1, i = 1 and returns Positions[1].
        /// </summary>
        public List<Vector3> Positions = new List<Vector3>();

        public GameObject Actor
        {
            get
            {
                List<Transform> actors = GetActors();
                return actors.Count > 0 ? actors[0].gameObject : null;
            }
        }

        public void UpdateOffest(Vector3 offset)
        {
            for (int i = 0; i < Positions.Count; i++)
            {
                Positions[i] += offset;
            }
        }

        public Vector3 Sample(float time)
        {
            if (Positions.Count == 0)
            {
                return Vector3.zero;
            }
            float at = Duration > 0 ? Mathf.Clamp01(time / Duration) * (Positions.Count - 1) : Positions.Count - 1;
            int i = Mathf.Min((int)at, Positions.Count - 2);
            return i < 0 ? Positions[0] : Vector3.Lerp(Positions[i], Positions[i + 1], at - i);
        }

        public override void Trigger(GameObject actor)
        {
            UpdateTime(actor, 0, 0);
        }

        public override void UpdateTime(GameObject actor, float runningTime, float deltaTime)
        {
            if (Positions.Count > 0)
            {
                actor.transform.position = Sample(runningTime);
            }
        }

        public override void End(GameObject actor)
        {
            UpdateTime(actor, Duration, 0);
        }
    }
}
