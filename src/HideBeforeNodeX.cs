/*
 * Deactivates the object at start while the map's current layer is below the configured level, for
 * example hidden on layer 2 when the level is 3.
 */
using UnityEngine;

public class HideBeforeNodeX : MonoBehaviour
{
    [SerializeField]
    private int level = default;
    void Start()
    {
        if (MapGlobalInfo.actualLayer < level)
        {
            gameObject.SetActive(false);
        }
    }
}
