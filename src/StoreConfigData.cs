/*
 * Holds one store product's id, name and no-ads flag, and turns them into JSON records for an
 * in-app-purchase entry and a matching item entry. Both records use the product id as their own id
 * and as the link between them.
 */
using LitJson;
using TabTale;

public class StoreConfigData
{
	public GameProductID productID;

	public string id;

	public string name;

	public bool noAdsIap;

	public string keyName; 

	
	public StoreConfigData(string _id, string _name, bool _IsNOAds = false)
	{
		id = _id;
		name = _name;
		noAdsIap = _IsNOAds;
	}

	public string GetDBIAPData()
	{
		IAPConfigData iapConfig = new IAPConfigData ();
		
		iapConfig.id = id;
		iapConfig.iapId = id;
		iapConfig.name = name;
		iapConfig.description = string.Empty;
		iapConfig.store = string.Empty;
		iapConfig.consumable = false;
		iapConfig.noAdsIap = noAdsIap;

		return JsonMapper.ToJson (iapConfig);
	}

	public string GetDBItemData()
	{
		ItemConfigData itemConfig = new ItemConfigData ();

		itemConfig.id = id;
		itemConfig.name = name;
		itemConfig.iapConfigId = id;
		itemConfig.category = "Store_Product";

		return JsonMapper.ToJson (itemConfig);
	}
}
