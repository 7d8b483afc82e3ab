/*
 * Picks a random ground point within a radius: a random horizontal offset inside a circle, then
 * the height is set to the solid surface height there.
 */
using System;
using UnityEngine;

namespace StarBoss.Helpers
{
    public static class LocationHelper
    {
        public static Vector3 GetRandomLocationAroundPointWithinRadius(Vector3 point, float radius)
        {
            var randomCircle = UnityEngine.Random.insideUnitCircle * radius;
            var position = point + new Vector3(randomCircle.x, 0f, randomCircle.y);
            var height = ZoneSystem.instance.GetSolidHeight(position);
            position.y = height;
            return position;
        }
    }
}
