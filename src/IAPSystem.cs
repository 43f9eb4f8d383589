using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// 內購：各關卡的 2X、4X、8X 收益加倍。Stage 1 sells double1 to double3 and stage 2 double1b to
/// double3b, all non-consumable, so a bought tier keeps its receipt.
/// </summary>
public class IAPSystem : SingletonMono<IAPSystem>, IStoreListener
{
    //所有的產品 ID
    private static readonly string[] ProductIDs = { "double1", "double2", "double3", "double1b", "double2b", "double3b" };

    //商店控制，初始化完成前是 null
    private IStoreController StoreController;

    //等待商店回覆的購買與其回呼
    private string BuyingProductID;
    private AfterBuyIAP AfterBuyIAPWaiting;

    private void Start()
    {
        // The store answers on a later frame; until then there are no prices and no receipts.
        if (this.StoreController == null)
        {
            this.InitializePurchasing();
        }
    }

    private void InitializePurchasing()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance();
        foreach (string productID in ProductIDs)
        {
            builder.AddProduct(productID, ProductType.NonConsumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return this.StoreController != null;
    }

    private Product GetProduct(string id)
    {
        if (!this.IsInitialized() || string.IsNullOrEmpty(id))
        {
            return null;
        }
        return this.StoreController.products.WithID(id);
    }

    /// <summary>
    /// True once the store holds a receipt for the product, that is, it was paid for.
    /// </summary>
    public bool ProductHasReceipt(string id)
    {
        Product product = this.GetProduct(id);
        return product != null && product.hasReceipt;
    }

    /// <summary>
    /// The store's price text, or empty before the store has answered.
    /// </summary>
    public string ProductPrice(string id)
    {
        Product product = this.GetProduct(id);
        return product != null ? product.metadata.localizedPriceString : string.Empty;
    }

    /// <summary>
    /// Asks the store to buy the product; afterBuyIAP runs once the store answers, paid or not (the
    /// caller checks the receipt). When the store cannot take the purchase it runs at once.
    /// </summary>
    public void BuyProductID(string id, AfterBuyIAP afterBuyIAP)
    {
        Product product = this.GetProduct(id);
        if (product == null || !product.availableToPurchase)
        {
            Debug.Log("IAPSystem BuyProductID " + id + " FAIL. Not initialized or not available");
            if (afterBuyIAP != null)
            {
                afterBuyIAP();
            }
            return;
        }

        Debug.Log("IAPSystem BuyProductID " + id);
        this.BuyingProductID = id;
        this.AfterBuyIAPWaiting = afterBuyIAP;
        this.StoreController.InitiatePurchase(product);
    }

    //購買結束，不論成功與否都回呼
    private void FinishBuy(string id)
    {
        if (this.BuyingProductID != id)
        {
            return;
        }
        AfterBuyIAP afterBuyIAP = this.AfterBuyIAPWaiting;
        this.BuyingProductID = null;
        this.AfterBuyIAPWaiting = null;
        if (afterBuyIAP != null)
        {
            afterBuyIAP();
        }
    }

    #region IStoreListener
    public void OnInitialized(IStoreController controller)
    {
        Debug.Log("IAPSystem OnInitialized");
        this.StoreController = controller;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("IAPSystem ProcessPurchase " + e.purchasedProduct.definition.id);
        this.FinishBuy(e.purchasedProduct.definition.id);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("IAPSystem OnPurchaseFailed " + product.definition.id + " " + reason);
        this.FinishBuy(product.definition.id);
    }
    #endregion
}
