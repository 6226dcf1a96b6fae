using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A lightning link drawn from a start through its targets, as long as it lasts.
/// </summary>
public class LinkFXEffect : MonoBehaviour
{
    [SerializeField] private float lifetime = 0.3f;

    private readonly List<Transform> points = new List<Transform>();
    private float endTime;

    public IReadOnlyList<Transform> Points => points;

    public void CreateLink(Transform start, List<Transform> targets)
    {
        points.Add(start);
        points.AddRange(targets);
        endTime = Time.time + lifetime;
    }

    public void EndLink() => points.Clear();

    private void Update()
    {
        if (points.Count > 0 && Time.time >= endTime) EndLink();
    }
}
