/*
 * Singleton that, on Start, spawns four copies of the corner prefab at the corners of the combat
 * screen bounds, each linked to this object's team, plus one visuals object at the origin. A later
 * instance destroys its own GameObject in Awake and skips its setup.
 */
using UnityEngine;

public class ChampCornerManager : MonoBehaviour
{
    [SerializeField] private EntityController cornerPrefab;
    [SerializeField] private GameObject cornerVisuals;
    private static ChampCornerManager Instance;
    EntityController entity;

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        Instance = this;
        entity = gameObject.GetComponentPlugged<EntityController>();
    }
    void Start()
    {
        var screenSize = CombatSpawner.Instance.ScreenBounds;
        for (int i = 0; i < 4; i++)
        {
            // The screen bounds are the positive corner, and sign flips give the other three. For
            // example, bounds (8,5) yield (8,5), (-8,5), (8,-5) and (-8,-5).
            var placement = i switch
            {
                0 => screenSize,
                1 => new Vector2(-1,1) * screenSize,
                2 => new Vector2(1, -1) * screenSize,
                _ => new Vector2(-1, -1) * screenSize,
            };
            var newEntity = Instantiate(cornerPrefab, placement, Quaternion.identity);
            newEntity.LinkTeam(entity);
            newEntity.gameObject.SetActive(true);
        }
        Instantiate(cornerVisuals, Vector3.zero, Quaternion.identity).gameObject.SetActive(true);
    }
}
