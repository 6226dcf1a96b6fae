/*
 * Deactivates the object at start when the map is on its first layer, layer 0.
 */
using UnityEngine;

public class HideIfFirstNode : MonoBehaviour
{
    void Start()
    {
        if (MapGlobalInfo.actualLayer == 0)
        {
            gameObject.SetActive(false);
        }
    }
}
