/*
 * Runs one in-app purchase at a time for a calling MonoBehaviour: it shows a wait screen, has the
 * server validate the user token, buys through InAppStore, then has the server check the receipt.
 * Each step reports back through method names passed as strings, so these callback methods must
 * keep their names. Each failure and the final validation result hide the wait screen and then
 * call onInAppSuccess or onInAppFailed on the stored caller.
 */
using UnityEngine;


public class IAPController : Singleton<IAPController> {

	private string currentiAPShopItemID;
	/// <summary>
	/// Caller that receives the final result. It is set by processInAppPurchase, so that method
	/// must run before any callback here.
	/// </summary>
	private MonoBehaviour mMBObj;

	// Use this for initialization
	void Start () {
		Debug.Log("Start IAPController");
	}

	public void processInAppPurchase(string productID, MonoBehaviour pMBObj)
	{
		mMBObj = pMBObj;
		Singleton<WaitBlackScreen>.Instance.showWaitScreen("In App Purchase processing, please wait, do not close the game or internet connection!");
		// The three strings name methods of this class that the validation coroutine calls back
		// for valid, failed and not-verified users.
		StartCoroutine(Singleton<ServerAccess>.Instance.validateUserToken(this, "userTokenValidated", "userTokenValidatationFailed", "userTokenValidatationSuccessButUserNotValidated"));
		currentiAPShopItemID = productID;
		Debug.Log("ProcessInAppPurchaseCalled productID " + productID);
	}

	void userTokenValidated()
	{
		Debug.Log("User token validated, proceed with iAP purchase");
		InAppStore.Purchase(currentiAPShopItemID, gameObject);
	}
	
	void userTokenValidatationFailed()
	{
		Singleton<WaitBlackScreen>.Instance.hideWaitScreen();
		Singleton<WarningsPopup>.Instance.showWarningMessageBoard("Unable to authnticate with server, restart game and try again!");
		Debug.Log("User token validattion failed, proceed with iAP purchase");
		callBackFailed();
	}
	
	void userTokenValidatationSuccessButUserNotValidated()
	{
		Singleton<WaitBlackScreen>.Instance.hideWaitScreen();
		// One login type value gets the message asking to upgrade the account. Every other type
		// gets the message about verifying the email address.
		if(Singleton<ServerAccess>.Instance.mLoginType == 2)
		{
			Singleton<WarningsPopup>.Instance.showWarningMessageBoard("For your security, and not to lose your purchases, Guest users are not allowed to make purchases, please upgrade your account with Facebook or E-Mail from the game profile menu!");
		}
		else
		{
			Singleton<WarningsPopup>.Instance.showWarningMessageBoard("For your security, and not to lose your purchases, we need to verify your email address so we can reach to you in case you lose your password, Please check your email Inbox or Spam folder! We have resent to you a new email!");
		}
		Debug.Log("User token validattion failed, Unable to authnticate with server, your email address have not been verified, proceed with iAP purchase");
		callBackFailed();
	}

	void inAppPurchaseFailed(string recipt)
	{
		Singleton<WaitBlackScreen>.Instance.hideWaitScreen();
		Singleton<WarningsPopup>.Instance.showWarningMessageBoard("Purchasing failed!");
		Debug.Log("inAppPurchaseFailed, recipt is " + recipt);
		this.callBackFailed();
	}
	public void inAppPurchaseSuccess(string recipt)
	{
		Singleton<NotificationsManager>.Instance.showNotificationMessage("Success, processing!");
		Debug.Log("inAppPurchaseSuccess, recipt is " + recipt);
		// The wait screen is not hidden here, so it stays up while BuyItem checks the receipt. It
		// is hidden by the two validation result methods below.
		StartCoroutine(Singleton<ServerAccess>.Instance.BuyItem(recipt));
	}
	public void inAppPurchaseValidationSuccess(string recipt)
	{
		Singleton<WaitBlackScreen>.Instance.hideWaitScreen();
		Singleton<NotificationsManager>.Instance.showNotificationMessage("Purchasing success!");
		this.callBackSuccess();
	}
	public void inAppPurchaseValidationFailed(string recipt)
	{
		Singleton<WaitBlackScreen>.Instance.hideWaitScreen();
		Singleton<WarningsPopup>.Instance.showWarningMessageBoard("Error: Restart the game and use restore purchase from the game menu!");
		this.callBackFailed();
	}

	public void inAppProductNotFound(string empty)
	{
		Singleton<WaitBlackScreen>.Instance.hideWaitScreen();
		Singleton<WarningsPopup>.Instance.showWarningMessageBoard("Unable to find product for in app purchase!");
		Debug.Log("inAppProductNotFound");
		this.callBackFailed();
	}

	void callBackSuccess()
	{	
		// Invoke with zero delay calls the named method by name, so the caller must define
		// onInAppSuccess. The same holds for onInAppFailed below.
		mMBObj.Invoke("onInAppSuccess", 0);
	}

	void callBackFailed()
	{

		mMBObj.Invoke("onInAppFailed", 0);
	}
}
