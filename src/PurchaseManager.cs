/*
 * Sets up Unity IAP on Start with the listed packages, keeps the store controller it gets back,
 * and starts purchases by list index. A completed purchase's receipt goes to
 * SendGoodsAddressCtrl.ValidateApplePay and is reported to the store as complete at once. A failed
 * purchase is logged and shown to the user as a tip.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// iOS in-app purchase of the course packages; a bought one's receipt goes to SendGoodsAddressCtrl for checking.
/// </summary>
public class PurchaseManager : MonoBehaviour, IStoreListener
{
    public static PurchaseManager instance = null;

    /// <summary>
    /// Course packages 1 to 5 at 0 to 4 (SendGoodsAddressCtrl.ClickApplePay sells package 6 as 5).
    /// </summary>
    public List<Products> products = new List<Products>
    {
        new Products("course_package_1", (int)ProductType.NonConsumable),
        new Products("course_package_2", (int)ProductType.NonConsumable),
        new Products("course_package_3", (int)ProductType.NonConsumable),
        new Products("course_package_4", (int)ProductType.NonConsumable),
        new Products("course_package_5", (int)ProductType.NonConsumable),
    };

    IStoreController mController;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (Products product in products)
        {
            // Every product is registered as NonConsumable here, whatever type its Products entry
            // holds.
            builder.AddProduct(product.id, ProductType.NonConsumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        mController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("IAP initialize failed: " + error);
    }

    public void OnPurchaseClicked(int index)
    {
        // OnInitialized must have run first, since mController is null until then; index counts
        // into products, so 0 buys course_package_1.
        mController.InitiatePurchase(products[index].id);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        SendGoodsAddressCtrl.instance.ValidateApplePay(e.purchasedProduct.receipt);
        // Answering Complete lets the store finish the transaction; Pending would hold it open
        // until it is confirmed.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.LogError("IAP purchase failed: " + reason);
        TipServer.Create().SetMsg("购买失败");
    }
}
