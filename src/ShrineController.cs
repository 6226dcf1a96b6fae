using UnityEngine;

/// <summary>
/// The shop's shrine, which takes the tokens offered to it while it is there.
/// </summary>
public class ShrineController : MonoBehaviour
{
    public static ShrineController Instance;

    public static bool IsShrineActive;

    private void Awake()
    {
        Instance = this;
    }

    private void OnEnable()
    {
        IsShrineActive = true;
    }

    private void OnDisable()
    {
        IsShrineActive = false;
    }

    /// <summary>
    /// A token offered here is taken; anything else is refused.
    /// </summary>
    public bool FilterDragInteraction(GameObject offered)
    {
        if (!offered.TryGetComponent(out ShopTokenDisplay _)) return false;
        Destroy(offered);
        return true;
    }
}
