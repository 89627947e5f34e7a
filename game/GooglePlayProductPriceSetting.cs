/*
 * Supplies the currency code and tax-inclusive price reported for a Google Play product, from
 * tables in this class rather than from the store. GetLocaleSettingIndex maps a language to a
 * column index, which selects both the currency and the price within each product's row. A
 * product's row is found by the key that GameConstants derives from its productId.
 */
using UnityEngine;

//AppsFlyerへ送信する税込金額を管理
public class GooglePlayProductPriceSetting
{
	
	/// <summary>
	/// Every language maps to Jp, the only index, so the currency and price lookups always use
	/// column 0.
	/// </summary>
	static LocaleSettingIndex GetLocaleSettingIndex(LanguageType lang) {
		LocaleSettingIndex index = LocaleSettingIndex.Jp;
		if (lang == LanguageType.JAPANESE)  { index = LocaleSettingIndex.Jp; } 
		
		return index;
	}

	public static string GetCurrencyCode(LanguageType lang) {
		int index = (int)GetLocaleSettingIndex(lang);
		return CurrencyCode[index];
	}

	/// <summary>
	/// Returns 0 when no row matches the product's key; a key of "stone500" gives itemPrices[0],
	/// which is 540.0.
	/// </summary>
	public static double GetProductPrice(string productId, LanguageType lang) {
		double price = 0;
		int index = (int)GetLocaleSettingIndex(lang);
		foreach (var info in productPriceInfo) {
			string productIdKey = GameConstants.GetProductIdKeyByProductId(productId);

			if (info.productIdKey == productIdKey) {
				price = info.itemPrices[index];
				break;
			}
		}
		return price;
	}

	//通貨コード
	static string[] CurrencyCode = new string[] {
		"JPY"
	};

	class ProductPriceInfo {
		public string   productIdKey;
		/// <summary>
		/// One price per LocaleSettingIndex value, indexed by that value.
		/// </summary>
		public double[] itemPrices;
		public ProductPriceInfo(string pidKey, double[] prices) {
			productIdKey = pidKey;
			itemPrices = prices;
		}
	}

	enum LocaleSettingIndex {
		Jp = 0,
	}

	//税込単価
	static ProductPriceInfo[] productPriceInfo = new ProductPriceInfo[] {
		new ProductPriceInfo("normal300", new double[]{ 														  315.0 }),
		new ProductPriceInfo("normal500", new double[]{ 														  525.0 }),
		new ProductPriceInfo("normal700", new double[]{ 														  735.0 }),

		new ProductPriceInfo("stone100", new double[]{ 															  108.0 }),
		new ProductPriceInfo("stone500", new double[]{ 															  540.0 }),
		new ProductPriceInfo("stone1000", new double[]{ 														 1080.0 }),
		new ProductPriceInfo("stone2000", new double[]{ 														 2160.0 }),
		new ProductPriceInfo("stone5000", new double[]{ 														 5400.0 }),
		new ProductPriceInfo("stone10000", new double[]{ 														10800.0 }),

		new ProductPriceInfo("extraloginbonus", new double[]{ 													  720.0 }),
	};

}
