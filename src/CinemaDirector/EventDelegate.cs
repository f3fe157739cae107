/*
 * Declares the handler signatures for cutscene and shot notifications, each taking a sender and
 * typed event arguments.
 */
using System;
using UnityEngine;

namespace CinemaDirector
{
    // Delegate type.
    public delegate void CutsceneHandler(object sender, CutsceneEventArgs e);
    public delegate void ShotBeginsEventHandler(object sender, ShotEventArgs e);
    public delegate void ShotEndsEventHandler(object sender, ShotEventArgs e);
}
