using UnityEngine;

public class Offers : MonoBehaviour
{
    public static Offers Instance;

    /// <summary>
    /// The shop item number that the big offer sells.
    /// </summary>
    public int bigOfferShopItem;

    void Awake()
    {
        Instance = this;
    }

    public void BuyBigOffer()
    {
        Purchaser.Instance.BuyShopItem(bigOfferShopItem);
    }
}
