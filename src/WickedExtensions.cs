/*
 * Small helpers for component lookup through parents and the owning entity, picks from
 * collections, a frame delay, JSON emptiness and parsing with a fallback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class WickedExtensions
{
    /// <summary>
    /// The component on this object or up its parents, else anywhere on the entity it is plugged
    /// into.
    /// </summary>
    public static T GetComponentPlugged<T>(this GameObject gameObject)
    {
        // Walks from this object up to the root, so the nearest holder wins.
        for (var current = gameObject.transform; current != null; current = current.parent)
        {
            if (current.TryGetComponent<T>(out var component))
                return component;
        }
        // Only then falls back to the nearest EntityController above and searches its whole
        // subtree, inactive children included; without an entity the result is default.
        var entity = gameObject.GetComponentInParent<EntityController>();
        return entity ? entity.GetComponentInChildren<T>(true) : default;
    }

    public static bool IsEmpty<T>(this IEnumerable<T> collection) => !collection.Any();

    /// <summary>
    /// A random element, or the default when there is none.
    /// </summary>
    public static T Random<T>(this IEnumerable<T> collection)
    {
        // Lists are indexed directly, and other sequences are gathered once so they are not
        // enumerated twice.
        var list = collection as IList<T> ?? collection.ToList();
        // Range with ints excludes the maximum, so the index runs from 0 to Count - 1.
        return list.Count == 0 ? default : list[UnityEngine.Random.Range(0, list.Count)];
    }

    /// <summary>
    /// An index out of range, including a negative one, gives default instead of throwing.
    /// </summary>
    public static T SafeIndex<T>(this List<T> list, int index) => index >= 0 && index < list.Count ? list[index] : default;

    /// <summary>
    /// Needs StartCoroutine to run. It waits that many frames, so with 0 the action runs at once.
    /// </summary>
    public static IEnumerator Wait1Frame(Action action, int frames = 1)
    {
        for (int i = 0; i < frames; i++)
            yield return null;
        action();
    }

    /// <summary>
    /// Null, undefined, an object or array with no children and the empty string count as empty,
    /// while 0 and false do not.
    /// </summary>
    public static bool IsNullOrEmpty(this JToken token) =>
        token == null ||
        token.Type == JTokenType.Null ||
        token.Type == JTokenType.Undefined ||
        (token.Type == JTokenType.Object && !token.HasValues) ||
        (token.Type == JTokenType.Array && !token.HasValues) ||
        (token.Type == JTokenType.String && token.ToString() == string.Empty);

    /// <summary>
    /// Text that is not a whole int, such as "1.5" or a number past the int range, gives the
    /// fallback.
    /// </summary>
    public static int ParseDeafult(this string text, int fallback) => int.TryParse(text, out var value) ? value : fallback;

    public static long ParseDeafultLong(this string text, long fallback) => long.TryParse(text, out var value) ? value : fallback;
}
