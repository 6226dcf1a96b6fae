/*
 * Finds live entities within a radius of a point, filtered by kind and team. All three queries
 * share one filter chain and differ only in which kinds they take and in the form of their result.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Radius queries over the live entities. With ally false they return entities not on the team,
/// with ally true those on it; team -1 takes every team.
/// </summary>
public static class TargetSelectionHelper
{
    /// <summary>
    /// Scans every EntityController in the scene on each call. Normal entities pass when units is
    /// set, and every other type when skills is set. Entities without Health count as alive.
    /// Distance is measured in 2D, so z is ignored, and the radius itself is included. For example,
    /// team 2 with ally false keeps every team but 2.
    /// </summary>
    private static IEnumerable<EntityController> InRadius(Vector3 position, float radius, int team, bool ally, bool units, bool skills) =>
        Object.FindObjectsOfType<EntityController>()
            .Where(x => x.Type == EntityType.Normal ? units : skills)
            .Where(x => team == -1 || (x.Team == team) == ally)
            .Where(x => !x.TryGetComponent(out Health health) || !health.IsDead)
            .Where(x => Vector2.Distance(x.transform.position, position) <= radius);

    public static bool GetClosestUnitInRadius(Vector3 position, float radius, out EntityController target, int team, bool ally = false)
    {
        // Takes the nearest entity by 2D distance, and ties keep the scan order. When nothing is
        // in range, target is null and the result is false.
        target = InRadius(position, radius, team, ally, true, false)
            .OrderBy(x => Vector2.Distance(x.transform.position, position)).FirstOrDefault();
        return target;
    }

    public static bool GetAllUnitsInRadius(Vector3 position, float radius, out List<EntityController> targets, int team, bool ally = false, bool includeSkills = false)
    {
        // includeSkills adds the non-Normal entities to the units.
        targets = InRadius(position, radius, team, ally, true, includeSkills).ToList();
        return targets.Count > 0;
    }

    public static bool GetAllSkillsInRadius(Vector3 position, float radius, out List<EntityController> targets, int team, bool ally = false)
    {
        targets = InRadius(position, radius, team, ally, false, true).ToList();
        return targets.Count > 0;
    }
}
