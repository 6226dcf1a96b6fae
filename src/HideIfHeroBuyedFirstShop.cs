/*
 * On each enable, hides the object if the assigned enabler reports a hero bought. Without an
 * enabler, the object stays shown.
 */
using UnityEngine;

public class HideIfHeroBuyedFirstShop : MonoBehaviour
{
    [SerializeField]
    private ShopPlayButtonEnabler enabler;

    public void OnEnable()
    {
        if (enabler)
            if (enabler.heroBuyed)
                gameObject.SetActive(false);
    }
}
