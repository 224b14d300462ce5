// In-app purchases: the receipt and signature of the last purchase, for analytics.
public class IAPController {

	public static string s_lastPurchaseReceipt;
	public static string s_lastPurchaseSignature;
}
