using UnityEngine;

/// <summary>
/// The shopkeeper, who buys the tokens sent to it.
/// </summary>
public class ShopkeeperController : MonoBehaviour
{
    public static ShopkeeperController Instance;

    [SerializeField]
    private int tokenPrice = 1;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// A token sent here is sold for tokenPrice gold; anything else is refused.
    /// </summary>
    public bool SendObjectToShopkeeper(GameObject sent)
    {
        if (!sent.TryGetComponent(out ShopTokenDisplay _)) return false;
        ShopData.Instance.Gold += tokenPrice;
        Destroy(sent);
        return true;
    }
}
