/*
 * Names the events that can trigger behaviour, declared as combinable flags.
 */
using System;

namespace StarBoss
{
    [Flags]
    public enum EventTriggers
    {
        OnDamaged = 0,
        OnDeath = 1,
    }
}
