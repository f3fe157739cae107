/*
 * Depth-first, pre-order walks of a transform and its descendants with a callback.
 * TravelNodeFirstStop stops at the first node whose callback returns true. Foreach visits every
 * node and reports whether any callback returned true. FindNode builds a name search on the first.
 */
using UnityEngine;

/// <summary>
/// Walks and searches transform hierarchies.
/// </summary>
public class TransformUtil
{
    public delegate bool ON_WALK(Transform node);

    public static bool TravelNodeFirstStop(Transform target, ON_WALK fun)
    {
        if (target == null)
        {
            return false;
        }
        if (fun(target))
        {
            return true;
        }
        for (int i = 0; i < target.childCount; i++)
        {
            if (TravelNodeFirstStop(target.GetChild(i), fun))
            {
                return true;
            }
        }
        return false;
    }

    public static bool Foreach(Transform target, ON_WALK fun)
    {
        if (target == null)
        {
            return false;
        }
        bool any = fun(target);
        for (int i = 0; i < target.childCount; i++)
        {
            // The non-short-circuit |= keeps visiting the remaining children after a callback
            // returns true.
            any |= Foreach(target.GetChild(i), fun);
        }
        return any;
    }

    public static Transform FindNode(Transform target, string name)
    {
        Transform found = null;
        // The target itself is tested first, so it is returned when it has the name. Otherwise the
        // first match in child order, depth first, wins.
        TravelNodeFirstStop(target, node =>
        {
            if (node.name == name)
            {
                found = node;
                return true;
            }
            return false;
        });
        return found;
    }
}
