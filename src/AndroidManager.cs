/*
 * Connects Unity to the current Android activity: outgoing requests become Java method calls on
 * the activity captured in init, and results come back through public methods that each take one
 * string, such as productListResponse, purchaseResponse, gcmRegisterId and fromNotification.
 * Replies that carry several values join them with the "{|}" separator, and the methods here split
 * them. A single instance is kept in a static field, which Instance creates on first use or Start
 * sets from a scene object. On Android, init must run before any other outgoing call, because
 * currentActivity is only assigned there. A purchase goes from buyProduct or
 * buyProductForTournament to the activity, then comes back through purchaseResponse into
 * buySuccess, which hands the stored tournament callback and room id to Utils.buySuccess.
 */
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;
using SimpleJSON;
using System;

public class AndroidManager : MonoBehaviour {

	private AndroidJavaClass unity;
	private AndroidJavaObject currentActivity;
	private static AndroidManager instance;
	/// <summary>
	/// The listener is static because DateCallback is a nested class with no reference to the
	/// manager, so it can only reach static fields.
	/// </summary>
	private static Action<DateTime> dateSelectedListener;
	/// <summary>
	/// Java invokes onDateSet on this proxy by name when the user confirms a date in the dialog.
	/// </summary>
	private class DateCallback : AndroidJavaProxy {
		public DateCallback() : base ("android.app.DatePickerDialog$OnDateSetListener") {}
		
		void onDateSet(AndroidJavaObject view, int year, int monthOfYear, int dayOfMonth) {
			// Android months are zero-based and DateTime months are one-based, so monthOfYear 0
			// becomes January (1). The date is stored so the next picker opens on it.
			selectedDate = new DateTime(year, monthOfYear+1, dayOfMonth);
			dateSelectedListener(selectedDate);
		}
	}
	/// <summary>
	/// Holds the last picked date, starting at the current time; showDatePicker opens the dialog on
	/// this value.
	/// </summary>
	private static System.DateTime selectedDate = System.DateTime.Now;
	/// <summary>
	/// One-shot callback: productListResponse runs it once and then clears it.
	/// </summary>
	private Action<JSONNode> getProductsCallback;
	/// <summary>
	/// The tournament callback and troomid are stored by buyProductForTournament and stay here
	/// until buySuccess copies them into the Purchase_sfs.
	/// </summary>
	private Action<int> tournamentBuySuccess;

	private int troomid;

	/// <summary>
	/// If no instance exists yet, a new GameObject is created to hold one. Start registers a
	/// scene-placed instance only when none has been set.
	/// </summary>
	public static AndroidManager Instance {
		get {
			if(instance == null)
			{
				var go = new GameObject();
				instance = go.AddComponent<AndroidManager>();
			}
			return instance;
		}
	}

	public void getUniqueID (){
		currentActivity.Call ("getUniqueID");
	}

	public void uniqueIDreceived(string uniqueID){
		Vars.Instance.androidUniqueID = uniqueID;
	}

	public void showRateUsDialog (string title, string message, string rate, string later, string cancel){
		currentActivity.Call ("showRateUsDialog", title, message, rate, later, cancel);
	}

	public void rateDialogClicked(string click){
		MainScreenManager.Instance.rateDialogClicked (click);
	}

	/// <summary>
	/// Off Android this returns early and leaves currentActivity unset, and every outgoing call
	/// below depends on it.
	/// </summary>
	public void init (){
		if (Application.platform != RuntimePlatform.Android)
						return;
		unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");


		// These three requests are answered asynchronously through gcmRegisterId or
		// gcmRegisterIdFalse, and through fromNotification.
		currentActivity.Call ("getGcmRegisterId");
		currentActivity.Call ("initBillingService", "devkey");
		currentActivity.Call ("isFromNotification");
	}

	/// <summary>
	/// message is a JSON object with string fields. The flags are true only for the exact text
	/// "true". The redirect flag needs more than one character, so "a" gives false and "shop" gives
	/// true.
	/// </summary>
	public void fromNotification(string message){
		JSONNode data = JSON.Parse (message);
		string cameFromNotification = data ["cameFromNotification"];
		string notificationMessage = data ["notificationMessage"];
		string notificationBonus = data ["notificationBonus"];
		string notificationRedirect = data ["notificationRedirect"];

		Vars.Instance.CameFromNotification = cameFromNotification == "true";
		Vars.Instance.NotificationBonus = notificationBonus == "true";
		Vars.Instance.NotificationMessage = notificationMessage;
		Vars.Instance.NotificationRedirect = notificationRedirect;

		if (notificationRedirect != null && notificationRedirect.Length > 1) {
			Vars.Instance.redirectFromNotification = true;
		} else {
			Vars.Instance.redirectFromNotification = false;
		}
	}

	public void showDatePicker(Action<DateTime> listener){
		dateSelectedListener = listener;
		// The dialog is built on the Android UI thread. The month is converted back to zero-based,
		// so for example December, stored as 12, is passed as 11.
		currentActivity.Call ("runOnUiThread", new AndroidJavaRunnable (() => {
			new AndroidJavaObject("android.app.DatePickerDialog", 
			                      currentActivity, 
			                      new DateCallback(),
			                      selectedDate.Year, selectedDate.Month-1, selectedDate.Day
			                      ).Call ("show");
		}));
	}

	// Use this for initialization
	void Start () {
		if(instance == null)
			instance = this;
	}

	/// <summary>
	/// json is "base64{|}objectName". LoadImage decodes the image bytes and resizes the 1x1 texture
	/// to the image's size. A centre-pivot sprite at 100 pixels per unit is then set on the Image
	/// of the object found by that name.
	/// </summary>
	public void imagePicked(string json){
		string response64 = json.Split(new string[]{"{|}"}, System.StringSplitOptions.None)[0];
		string name = json.Split(new string[]{"{|}"}, System.StringSplitOptions.None)[1];

		byte[] bytes = System.Convert.FromBase64String(response64);
		Texture2D tex = new Texture2D(1, 1); //width and height values will be replaced during upload
		tex.LoadImage(bytes);
		Rect r = new Rect (0, 0, tex.width, tex.height);
		GameObject.Find (name).GetComponent<Image>().sprite = Sprite.Create (tex, r, new Vector2 (0.5f, 0.5f), 100);
		GameObject.Find (name).GetComponent<Image>().overrideSprite = Sprite.Create (tex, r, new Vector2 (0.5f, 0.5f), 100);

		Vars.Instance.lastEncoded = response64;
	}

	void pictureSend(){
		Utils.pictureSend ();
	}

	public void pickImage(string imagename){
		
		currentActivity.Call ("pickImage", imagename);
	}

	public void setPrefs( string key, string value )
	{
		currentActivity.Call ("setPrefs", key, value);
	}

	public void setAlarmPrefs (string alarmPrefs)
	{
		currentActivity.Call ("setAlarmPrefs", alarmPrefs);
	}

	public void setAlarm( string alarm, string msg, string type, int id, string lobby)
	{
		// The id is sent as a string, like every other argument of this call.
		currentActivity.Call ("setAlarm", alarm, msg, type, id.ToString (), lobby);
	}

	public void setDailyAlarm(){
		currentActivity.Call ("setDailyAlarm", string.Empty );
	}

	public void reportConversion (string value){
		currentActivity.Call ("reportConversion", value);
	}

	public void getProducts(string skus ,Action<JSONNode> callback){
		getProductsCallback = callback;
		currentActivity.Call ("getProducts", skus);
	}

	public void openMarket(){
		currentActivity.Call ("openMarket");
	}

	/// <summary>
	/// Before the store call, a "paymentStart" event with the product id and user name is sent to
	/// the server, and buyProductClicked is set.
	/// </summary>
	public void buyProduct(string id){

		//analytics
		SFSObject sfso = new SFSObject ();
		sfso.PutUtfString ("checklog", Utils.getVersion());
		sfso.PutUtfString ("logname", "paymentStart");
		sfso.PutUtfString ("u", GameManager.Instance.sfs.MySelf.Name);
		sfso.PutUtfString ("details", id);
		Utils.sendExtRequest ("setUserVar", sfso);
		Vars.Instance.buyProductClicked = true;

		currentActivity.Call ("buyProduct", id, false);
	}

	public void buyProductForTournament(string id, Action<int> action, int troomid){
		tournamentBuySuccess = action;
		this.troomid = troomid;
		Vars.Instance.buyProductClicked = true;
		currentActivity.Call ("buyProduct", id, false);
	}

	public void productListResponse(string response){
		// The callback runs once and is then dropped, so a later response with no new getProducts
		// call is parsed and ignored.
		JSONNode Obj = JSONNode.Parse (response);
		if (getProductsCallback != null) {
			getProductsCallback (Obj);
			getProductsCallback = null;
		}
	}

	public void productListError(string response){
		Debug.Log ("PRODUCT LIST ERROR: " + response);

		PopupManager.closePops ();
	}

	public void purchaseCancelled(string msg){
		PopupManager.closeLoading ();
	}

	/// <summary>
	/// pd is "purchaseJson{|}signature". The JSON is parsed into Purchase_android, and both the raw
	/// JSON and the signature are kept on the object for the server.
	/// </summary>
	public void purchaseResponse (string pd){	
		string [ ] splitStr = pd.Split(new string[]{ "{|}" }, System.StringSplitOptions.None);
		Utils.Log ("PURCHASE: " + splitStr[0]);
		Utils.Log ("PURCHASE: " + splitStr[1]);

		Purchase_android purchase = JsonUtility.FromJson<Purchase_android>(splitStr[0]);
		purchase.signature = splitStr [1];
		purchase.purchaseData = splitStr [0];

		buySuccess (purchase);
	}

	/// <summary>
	/// productId and p both carry purchase.id. After the hand-off, a conversion is reported with
	/// that id.
	/// </summary>
	void buySuccess(Purchase_android purchase){
		Utils.buySuccess (
			new Purchase_sfs{
			version = Utils.getVersion(),
			productId = purchase.id, request_id = purchase.orderId, p = purchase.id, o = purchase.purchaseData, s= purchase.signature,
			tournamentBuySuccess = tournamentBuySuccess,
			troomid = troomid
		});
		reportConversion (purchase.id.ToString ());
	}


	/// <summary>
	/// push carries two or three "{|}"-separated parts, the third optional. It goes to the board if
	/// the board is initialized, otherwise to the main screen if that is active, and otherwise it
	/// is dropped.
	/// </summary>
	public void pushNotificationReceived(string push){
		string [ ] splitStr = push.Split(new string[]{ "{|}" }, System.StringSplitOptions.None);

		if (Vars.Instance.board_initialized) {
			BoardScreenManager.Instance.pushNotificationReceived (splitStr [0], splitStr [1], splitStr.Length > 2 ? splitStr [2] : null);
		} else if(MainScreenManager.Instance.isActiveAndEnabled) {
			MainScreenManager.Instance.pushNotificationReceived (splitStr [0], splitStr [1], splitStr.Length > 2 ? splitStr [2] : null);
		} 
	}

	/// <summary>
	/// Stores the id without sending it, whereas gcmRegisterId also sends it to the server.
	/// </summary>
	public void gcmRegisterIdFalse (string regId){
		Vars.Instance.pushRegisterId = regId;
	}

	public void gcmRegisterId(string regId){

		Utils.Log ("REGID: " + regId);

		Vars.Instance.pushRegisterId = regId;
		Utils.sendPushRegisterId ();
	}

	public void Message(string msg){
		PopupManager.popup_message (msg, MainScreenManager.Instance.gameObject);
	}

	public void shareApplication()
	{
		// Passes a fixed share title, a share text and the chooser prompt shown by Android.
		currentActivity.Call ("shareApplication", "Dorvitec Backgammon", "Download and Play Backgammon: http://www.backgammon-game.example/get/", "How do you want to share?");
	}
}
