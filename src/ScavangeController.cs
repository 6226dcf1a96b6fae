/*
 * Keeps one static instance: later copies destroy their GameObject, and the kept one moves to the
 * scene root.
 */
using UnityEngine;

public class ScavangeController : MonoBehaviour
{
    public static ScavangeController Instance;

    private void Awake()
    {
        if (Instance)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        transform.SetParent(null);
    }
}
