/// <summary>
/// Holds one store purchase: product type, signature and the raw purchase JSON. The three-argument
/// constructor parses that JSON into ReceiptData, and productId reads its "productId" field. After
/// the parameterless constructor ReceiptData is null, so productId can only be read once
/// ReceiptData has been set.
/// </summary>
public class PurchaseObject
{
	public string itemType { get; set; }	// Product type for the purchase.
	public string signature { get; set; }
	public string jsonPurchaseInfo { get; set; } // Purchase Order Info from the transaction history.
	public JSONObject ReceiptData { get; set; }

	public string productId
	{
		get
		{
			return ReceiptData.GetField("productId").str;
		}
	}

	public PurchaseObject() {
		itemType = null;
		signature = null;
		jsonPurchaseInfo = null;
		ReceiptData = null;
	}

	public PurchaseObject(string _itemType, string _signature, string _jsonPurchaseInfo) {
		itemType = _itemType;
		signature = _signature;
		jsonPurchaseInfo = _jsonPurchaseInfo;
		ReceiptData = new JSONObject(jsonPurchaseInfo);
	}

	public override string ToString() {
		return "PurchaseObject (itemType=" + itemType + " signature=" + signature + " jsonPurchaseInfo=" + jsonPurchaseInfo 
			+ ")";
	}

}
