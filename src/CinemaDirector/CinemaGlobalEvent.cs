/*
 * Base for actor-free timeline events; Reverse does nothing unless overridden.
 */
namespace CinemaDirector
{
    public abstract class CinemaGlobalEvent : TimelineItem
    {
        public abstract void Trigger();

        public virtual void Reverse()
        {
        }
    }
}
