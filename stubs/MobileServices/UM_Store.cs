// Stand-in for the mobile store (billing) service. Purchases answer unpaid; only a test's own
// AnswerPaidForTest(true) makes them answer paid.
using System;
using System.Collections.Generic;

public static class UM_Store {
    static readonly Dictionary<string, UM_InAppProduct> products = new Dictionary<string, UM_InAppProduct>();
    static bool answerPaid;

    public static void AddProduct(string productId, string priceText, float price, string currencyCode) {
        products[productId] = new UM_InAppProduct { id = productId, LocalizedPrice = priceText, ActualPriceValue = price, CurrencyCode = currencyCode };
    }

    public static string GetPrice(string productId) {
        UM_InAppProduct product;
        return products.TryGetValue(productId, out product) ? product.LocalizedPrice : "";
    }

    public static void Purchase(string productId, Action<UM_PurchaseResult> done) {
        UM_InAppProduct product;
        if (!products.TryGetValue(productId, out product)) product = new UM_InAppProduct { id = productId };
        var result = new UM_PurchaseResult { isSuccess = answerPaid, product = product };
        if (answerPaid) result.Google_PurchaseInfo = new GP_Purchase { OriginalJson = "{\"productId\":\"" + productId + "\"}", Signature = "test" };
        done(result);
    }

    public static void AnswerPaidForTest(bool paid) {
        answerPaid = paid;
    }

    public static void Reset() {
        products.Clear();
        answerPaid = false;
    }
}

public class UM_PurchaseResult {
    public bool isSuccess;
    public UM_InAppProduct product;
    public GP_Purchase Google_PurchaseInfo;
}

public class UM_InAppProduct {
    public string id = "";
    public string LocalizedPrice = "";
    public string CurrencyCode = "";
    public float ActualPriceValue;
}

public class GP_Purchase {
    public string OriginalJson = "";
    public string Signature = "";
}
