/*
 * Groups the data classes for store results: a fetched product list, and a purchase launch result
 * whose Validation holds the recorded Purchase. Products reuse CloudBuilder_Objects.StoreProduct,
 * and both results carry the same _error and _httpcode pair as the other result classes. Each
 * ToString builds a labelled one-line debug text that includes any nested objects.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace TELVOVIO.ClanOfTheCloud
{
  public class CloudBuilder_StoreObjects
  {
    //FetchProductInformationResult
    public class FetchProductInformationResult
    {
      public CloudBuilder_Objects.StoreProduct[] products;
      public ObscuredInt _error;    // _error : 0 = GB_NONE, 1 = GB_NETWORK, 2 = GB_INCOHERENCE, 3 = GB_INTERNAL
      public ObscuredInt _httpcode;

      public override string ToString()
      {
        string _str = "Store_FetchProductInformationResult >> ";
        // With products present, the text gives the count and then each product. For example, two
        // products give "2 products found, Product[0] {…}, Product[1] {…}, _error: …", while a
        // null array goes straight to _error.
        if (products != null)
        {
          _str += products.Length + " products found";
          for (int i = 0; i < products.Length; i++)
          {
            _str += ", Product[" + i + "] {" + products[i] + "}";
          }
          _str += ", ";
        }
        _str += "_error: " + _error;
        _str += ", _httpcode: " + _httpcode;
        return _str;
      }
    };

    //LaunchPurchaseResult
    public class LaunchPurchaseResult
    {
      public ObscuredInt _error;    // _error : 0 = GB_NONE, 1 = GB_NETWORK, 2 = GB_INCOHERENCE, 3 = GB_INTERNAL
      public ObscuredInt _httpcode;
      public Validation validation;

      public override string ToString()
      {
        string _str = "Store_LaunchPurchaseResult >> ";
        _str += "_error: " + _error;
        _str += ", _httpcode: " + _httpcode;
        _str += ", validation: " + validation;
        return _str;
      }
    };

    public class Validation
    {
      public Purchase purchase;
      public ObscuredInt ok;
      public ObscuredInt repeated;

      public override string ToString()
      {
        string _str = "Store_Validation >> ";
        _str += "purchase: " + purchase;
        _str += ", ok: " + ok;
        _str += ", repeated: " + repeated;
        return _str;
      }
    };

    public class Purchase
    {
      public ObscuredString store;
      public ObscuredString dateTime;
      public ObscuredString currency;
      public ObscuredString productId;
      public ObscuredString storeTransactionId;
      public ObscuredFloat price;

      public override string ToString()
      {
        string _str = "Store_Purchase >> ";
        _str += "store: " + store;
        _str += ", dateTime: " + dateTime;
        _str += ", currency: " + currency;
        _str += ", productId: " + productId;
        _str += ", storeTransactionId: " + storeTransactionId;
        _str += ", price: " + price;
        return _str;
      }
    };
  }
}
