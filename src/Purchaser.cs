using UnityEngine;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour
{
    public static Purchaser Instance;

    /// <summary>
    /// The shop's items, by their number in the shop.
    /// </summary>
    public ShopItem[] shopItems;

    void Awake()
    {
        Instance = this;
    }

    public void BuyShopItem(int number)
    {
        ShopItem item = shopItems[number];
        // Only a paid answer from the store gives the money.
        if (Store.Buy(item.productId))
        {
            Constants.Instance.ChangeMoney(item.money);
        }
    }

    [System.Serializable]
    public class ShopItem
    {
        public string productId;
        public int money;
    }
}
