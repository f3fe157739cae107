/*
 * Interfaces exposing the actor transform or transforms that a track drives, plus an internal
 * optimization contract.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CinemaDirector
{
    public interface IActorTrack
    {
        Transform Actor { get; }
    }

    public interface IMultiActorTrack
    {
        List<Transform> Actors { get; }
    }

    internal interface IOptimizable
    {
        bool CanOptimize { get; set; }
        void Optimize();
    }
}
