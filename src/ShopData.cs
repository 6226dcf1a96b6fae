using UnityEngine;

/// <summary>
/// The run's shop: the gold at hand and what rerolls have cost.
/// </summary>
public class ShopData : MonoBehaviour
{
    public static ShopData Instance;

    [SerializeField] private int startingGold = 10;

    public int Gold;
    public int RerollGoldSpent;
    public int RerollTimes;

    private void Awake()
    {
        if (Instance)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
        SetUp();
    }

    public void SetUp()
    {
        Gold = startingGold;
        RerollGoldSpent = 0;
        RerollTimes = 0;
    }
}
