/*
 * Offers three VIP subscriptions and starts their store purchases. setUp with null only binds the
 * buttons and shows the popup, leaving the price labels unchanged. Otherwise it scans
 * Vars.Instance.products for active, non-offer "vip" entries with ids 10, 11 and 12. Each label
 * gets the price of the store product whose id is "vip_" + id + "_0". On Android the prices come
 * from the JSON argument, on iOS from Vars.Instance.StoreProducts.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using UnityEngine.Purchasing;

public class Popup_Vip : MonoBehaviour
{
	public Button btn_vip1;
	public Button btn_vip6;
	public Button btn_vip12;
	public Text lbl_price1;
	public Text lbl_price6;
	public Text lbl_price12;

	public void setUp(JSONNode products)
	{
		if (products == null) {
			btn_vip1.onClick.RemoveAllListeners();
			btn_vip1.onClick.AddListener(new UnityEngine.Events.UnityAction(this.buy1Month));
			btn_vip6.onClick.RemoveAllListeners();
			btn_vip6.onClick.AddListener(new UnityEngine.Events.UnityAction(this.buy6Month));
			btn_vip12.onClick.RemoveAllListeners();
			btn_vip12.onClick.AddListener(new UnityEngine.Events.UnityAction(this.buy12Month));
			GetComponent<Popup>().show();
		} else {

			if (Utils.isAndroid()) {
				for (int i = 0; i < Vars.Instance.products.Count; i++) {
					var product = Vars.Instance.products[i];
					// For id "10" the built store id is "vip_10_0", the same id buy1Month buys, so
					// the label and the button refer to one product.
					if (product["isoffer"] == "0" && product["grup"] == "vip" && product["status"] == "1" && product["id"] == "10") {
						// If several entries match, the last price wins; if none matches, the
						// label keeps its earlier text.
						for (int j = 0; j < products.Count; j++) {
							var p = products[j];
							if (p["productId"] == "vip_"+product["id"]+"_0") {
								lbl_price1.text = p["price"];
							}
						}
					}
					if (product["isoffer"] == "0" && product["grup"] == "vip" && product["status"] == "1" && product["id"] == "11") {
						for (int j = 0; j < products.Count; j++) {
							var p = products[j];
							if (p["productId"] == "vip_"+product["id"]+"_0") {
								lbl_price6.text = p["price"];
							}
						}
					}
					if (product["isoffer"] == "0" && product["grup"] == "vip" && product["status"] == "1" && product["id"] == "12") {
						for (int j = 0; j < products.Count; j++) {
							var p = products[j];
							if (p["productId"] == "vip_"+product["id"]+"_0") {
								lbl_price12.text = p["price"];
							}
						}
					}
				}
			}
			if (Utils.isIos()) {
				for (int i = 0; i < Vars.Instance.products.Count; i++) {
					var product = Vars.Instance.products[i];
					if (product["isoffer"] == "0" && product["grup"] == "vip" && product["status"] == "1" && product["id"] == "10") {
						// The iOS branch never reads the JSON argument; it uses the store's
						// localized price strings.
						for (int j = 0; j < Vars.Instance.StoreProducts.all.Length; j++) {
							Product p = Vars.Instance.StoreProducts.all[j];
							if (p.definition.id == ("vip_"+product["id"]+"_0")) {
								lbl_price1.text = p.metadata.localizedPriceString;
							}
						}
					}
					if (product["isoffer"] == "0" && product["grup"] == "vip" && product["status"] == "1" && product["id"] == "11") {
						for (int j = 0; j < Vars.Instance.StoreProducts.all.Length; j++) {
							Product p = Vars.Instance.StoreProducts.all[j];
							if (p.definition.id == ("vip_"+product["id"]+"_0")) {
								lbl_price6.text = p.metadata.localizedPriceString;
							}
						}
					}
					if (product["isoffer"] == "0" && product["grup"] == "vip" && product["status"] == "1" && product["id"] == "12") {
						for (int j = 0; j < Vars.Instance.StoreProducts.all.Length; j++) {
							Product p = Vars.Instance.StoreProducts.all[j];
							if (p.definition.id == ("vip_"+product["id"]+"_0")) {
								lbl_price12.text = p.metadata.localizedPriceString;
							}
						}
					}
				}
			}


			// Clearing before adding leaves exactly one handler per button, however often setUp
			// runs.
			btn_vip1.onClick.RemoveAllListeners();
			btn_vip1.onClick.AddListener(new UnityEngine.Events.UnityAction(this.buy1Month));
			btn_vip6.onClick.RemoveAllListeners();
			btn_vip6.onClick.AddListener(new UnityEngine.Events.UnityAction(this.buy6Month));
			btn_vip12.onClick.RemoveAllListeners();
			btn_vip12.onClick.AddListener(new UnityEngine.Events.UnityAction(this.buy12Month));
			GetComponent<Popup>().show();
		}
	}

	/// <summary>
	/// Android purchases go through AndroidManager and iOS purchases through the purchaser held in
	/// Vars; on any other platform the click does nothing.
	/// </summary>
	void buy1Month()
	{
		if (Application.platform == RuntimePlatform.Android) {
			AndroidManager.Instance.buyProduct("vip_10_0");
		}

		if (Utils.isIos()) {
			Vars.Instance.purchaser.BuyProductID("vip_10_0");
		}
	}

	void buy6Month()
	{
		if (Application.platform == RuntimePlatform.Android) {
			AndroidManager.Instance.buyProduct("vip_11_0");
		}

		if (Utils.isIos()) {
			Vars.Instance.purchaser.BuyProductID("vip_11_0");
		}
	}

	void buy12Month()
	{
		if (Application.platform == RuntimePlatform.Android) {
			AndroidManager.Instance.buyProduct("vip_12_0");
		}

		if (Utils.isIos()) {
			Vars.Instance.purchaser.BuyProductID("vip_12_0");
		}
	}
}
