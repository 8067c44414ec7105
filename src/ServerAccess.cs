/*
 * Wraps each server web-service call as a coroutine. Each call POSTs UTF-8 key=value pairs joined
 * by & to serverUrl plus a method name, then waits for the WWW request. It unwraps the XML string
 * element the service returns, parses that text as JSON and branches on its status flag.
 * Login-type calls store the returned token in loginToken and mLoginType and persist them through
 * SharedStorage. Later calls such as load, save, BuyItem and GetUserProducts send that token.
 * Start reloads both values from SharedStorage, and results reach the game through singleton
 * controllers, notifications or Invoke callbacks by method name.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System;
using System.Text;
using System.Xml;
using UnityEngine;
using SimpleJSON;

public class ServerAccess : Singleton<ServerAccess>
{
    /// <summary>
    //login methods
    /// </summary>

    public enum loginType
    {
        /// <summary>
        /// The underlying values (memeber 0, facebook 1, guest 2) are what mLoginType holds and
        /// what is passed to SharedStorage, so reordering them changes the meaning of saved values.
        /// </summary>
        memeber, facebook, guest
    };
    /// <summary>
    /// Held as an int rather than loginType, so comparisons cast the enum, as in
    /// (int)loginType.memeber.
    /// </summary>
    public int mLoginType;

    private bool isUserVerfied;

    // GAME_SERVER_URL, when set, points the game at another server, such as the stand-in.
    private string serverUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://gameserver.example/WebService.asmx/";

    /// <summary>
    /// Empty until Start loads it or a login call succeeds; any call sending it before then sends
    /// an empty token.
    /// </summary>
    private string loginToken = string.Empty;

    void Start()
    {
        // Reads back the token and login type saved by the last setUserCredintials call, so calls
        // made after Start reuse them without a new login.
        loginToken = Singleton<SharedStorage>.Instance.getPlayerLoginToken();
        mLoginType = Singleton<SharedStorage>.Instance.getPlayerLoginType();
    }



    //fulll user login methode=========================================
    public IEnumerator login(string username, string password)
	{
        string URL = serverUrl + "FullMemberLogin";
        string data = "username=" + username + "&password=" + password;
        byte[] postDataBytes = System.Text.Encoding.UTF8.GetBytes(data);


        Debug.Log("Calling web service");
        WWW urlRequest = new WWW(URL, postDataBytes);
		// The coroutine resumes here once the request finishes, whether it succeeded or failed;
		// error is empty only on success.
		yield return urlRequest;

        // There are two failure paths: a transport error shows a fixed connection message, while a
        // reachable server with a false status shows its own error text.
        if (string.IsNullOrEmpty(urlRequest.error))
        {
            // The service wraps its JSON payload in an XML string element, so it is unwrapped
            // before parsing.
            string jsonResult = extractWebResults(urlRequest.text);
            Debug.Log("Result is " + jsonResult);


            JSONNode result = JSON.Parse(jsonResult);
            Debug.Log("Status is " + result["status"]);

            if (result["status"].AsBool)
            {
                Debug.Log("Token received");
                loginToken = (string)result["token"];
                mLoginType = (int)loginType.memeber;
                // Persists username, password, token and login type together, which Start reads
                // back on the next run.
                Singleton<SharedStorage>.Instance.setUserCredintials(username, password, loginToken, mLoginType);
            }

            else
            {
                Debug.Log("Error ," + result["error"]);
                Singleton<NotificationsManager>.Instance.showNotificationMessage((string)result["error"]);
            }
        }
        else
        {
            Debug.Log("Found issue with connection, error is " + urlRequest.error);
            // This message is fixed, unlike the server error above, which is shown verbatim.
            Singleton<NotificationsManager>.Instance.showNotificationMessage("Unable to contact LORBETO Server, try again later");
        }
    }


    /// <summary>
    /// Same request and response handling as login, against the Register method.
    /// </summary>
    public IEnumerator Register(string username, string password)
    {
        string URL = serverUrl + "Register";
        string data = "username=" + username + "&password=" + password;
        byte[] postDataBytes = System.Text.Encoding.UTF8.GetBytes(data);


        Debug.Log("Calling web service");
        WWW urlRequest = new WWW(URL, postDataBytes);
        yield return urlRequest;

        if (string.IsNullOrEmpty(urlRequest.error))
        {
            string jsonResult = extractWebResults(urlRequest.text);
            Debug.Log("Result is " + jsonResult);

            JSONNode result = JSON.Parse(jsonResult);
            Debug.Log("Status is " + result["status"]);

            if (result["status"].AsBool)
            {
                Debug.Log("Token received");
                // A successful registration returns a token directly, so the player is logged in
                // as a member without a separate login call.
                loginToken = (string)result["token"];
                mLoginType = (int)loginType.memeber;

                Singleton<SharedStorage>.Instance.setUserCredintials(username, password, loginToken, mLoginType);
                
            }
            else
            {
                Debug.Log("Error ," + result["error"]);

                Singleton<NotificationsManager>.Instance.showNotificationMessage((string)result["error"]);
            }
        }
        else
        {
            Debug.Log("Found issue with connection, error is " + urlRequest.error);
            Singleton<NotificationsManager>.Instance.showNotificationMessage("Unable to contact LORBETO Server, try again later");
        }
    }

    /// <summary>
    /// Same flow as login but records the guest login type; on either kind of failure it only logs
    /// and shows no notification.
    /// </summary>
    public IEnumerator GuestLogin(string username, string password)
    {
        string URL = serverUrl + "GuestLogin";
        string data = "username=" + username + "&password=" + password;
        byte[] postDataBytes = System.Text.Encoding.UTF8.GetBytes(data);


        Debug.Log("Calling web service");
        WWW urlRequest = new WWW(URL, postDataBytes);
        yield return urlRequest;

        if (string.IsNullOrEmpty(urlRequest.error))
        {
            string jsonResult = extractWebResults(urlRequest.text);
            Debug.Log("Result is " + jsonResult);

            JSONNode result = JSON.Parse(jsonResult);
            Debug.Log("Status is " + result["status"]);

            if (result["status"].AsBool)
            {
                Debug.Log("Token received");
                loginToken = (string)result["token"];
                mLoginType = (int)loginType.guest;

                Singleton<SharedStorage>.Instance.setUserCredintials(username, password, loginToken, mLoginType);
            }
            else
            {
                Debug.Log("Error ," + result["error"]);
            }
        }
        else
        {
            Debug.Log("Found issue with connection, error is " + urlRequest.error);
        }
    }
    /// <summary>
    /// Sends only the username; success just logs the server's summary and stores nothing, and only
    /// the connection-error path notifies the player.
    /// </summary>
    public IEnumerator forget_password(string username)
    {
        string URL = serverUrl + "forget_password";
        string data = "username=" + username;
        byte[] postDataBytes = System.Text.Encoding.UTF8.GetBytes(data);


        Debug.Log("Calling web service");
        WWW urlRequest = new WWW(URL, postDataBytes);
        yield return urlRequest;

        if (string.IsNullOrEmpty(urlRequest.error))
        {
            string jsonResult = extractWebResults(urlRequest.text);
            Debug.Log("Result is " + jsonResult);

            JSONNode result = JSON.Parse(jsonResult);
            Debug.Log("Status is " + result["status"]);

            if (result["status"].AsBool)
            {
                Debug.Log("summary " + result["summary"]);
            }
            else
            {
                Debug.Log("Error ," + result["error"]);
            }
        }
        else
        {
            Debug.Log("Found issue with connection, error is " + urlRequest.error);
            Singleton<NotificationsManager>.Instance.showNotificationMessage("Unable to contact LORBETO Server, try again later");
        }
    }

    //load file
	public IEnumerator load(string filename)
    {
        // Authenticates with the stored loginToken; on success file_content is only logged, not
        // handed to any caller.
        string URL = serverUrl + "load";
        string data = "token=" + loginToken  + "&filename=" + filename;
        Debug.Log("Calling load methode with filename = " + filename);

        byte[] postDataBytes = System.Text.Encoding.UTF8.GetBytes(data);

        Debug.Log("Calling web service");
        WWW urlRequest = new WWW(URL, postDataBytes);
        yield return urlRequest;

        if (string.IsNullOrEmpty(urlRequest.error))
        {
            string jsonResult = extractWebResults(urlRequest.text);
            Debug.Log("Result is " + jsonResult);

            JSONNode result = JSON.Parse(jsonResult);
            Debug.Log("Status is " + result["status"]);

            if (result["status"].AsBool)
            {
                Debug.Log("file_content is " + result["file_content"]);
            }
            else
            {
                Debug.Log("Error ," + result["error"]);

                // A missing file stays silent; any other server error is treated as a rejected
                // token, and the player is asked to log in again.
                if (!result["error"].ToString().Contains("file not found"))
                {
                    Singleton<NotificationsManager>.Instance.showNotificationMessage("Unable to login, please re-login again");
                }

            }
        }
        else
        {
            Debug.Log("Found issue with connection, error is " + urlRequest.error);
            Singleton<NotificationsManager>.Instance.showNotificationMessage("Unable to contact LORBETO Server, try again later");
        }
    }

    //save file
    public IEnumerator save(string filename, string file_content)
    {
        string URL = serverUrl + "save";
        // Only file_content is URL-encoded, so characters such as & or = inside saved data do not
        // split the body into extra fields; token and filename are sent as they are.
        string data = "token=" + loginToken + "&filename=" + filename + "&file_content=" + System.Net.WebUtility.UrlEncode(file_content);
        byte[] postDataBytes = System.Text.Encoding.UTF8.GetBytes(data);


        Debug.Log("Calling web service");
        WWW urlRequest = new WWW(URL, postDataBytes);
        yield return urlRequest;

        if (string.IsNullOrEmpty(urlRequest.error))
        {
            string jsonResult = extractWebResults(urlRequest.text);
            Debug.Log("Result is " + jsonResult);

            JSONNode result = JSON.Parse(jsonResult);
            Debug.Log("Status is " + result["status"]);

            if (result["status"].AsBool)
            {
                Debug.Log("summary " + result["summary"]);
            }
            else
            {
                Debug.Log("Error ," + result["error"]);
            }
        }
        else
        {
            // Unlike load, neither kind of failed save reaches the player; only the log records
            // it.
            Debug.Log("Found issue with connection, error is " + urlRequest.error);
        }
    }

    /// <summary>
    /// Takes the token as an argument instead of using loginToken.
    /// </summary>
    public IEnumerator Getsubscriptiondetails(string token)
    {
        string URL = serverUrl + "Getsubscriptiondetails";
        string data = "token=" + token;
        byte[] postDataBytes = System.Text.Encoding.UTF8.GetBytes(data);


        Debug.Log("Calling web service");
        WWW urlRequest = new WWW(URL, postDataBytes);
        yield return urlRequest;

        if (string.IsNullOrEmpty(urlRequest.error))
        {
            string jsonResult = extractWebResults(urlRequest.text);
            Debug.Log("Result is " + jsonResult);

            JSONNode result = JSON.Parse(jsonResult);
            Debug.Log("Status is " + result["status"]);

            if (result["status"].AsBool)
            {
                // DateTime.Parse throws if the field is missing or not a date, and an exception
                // inside a coroutine stops it here; the parsed value is only logged.
                var check = DateTime.Parse((string)result["Subscription_end_date"]);
                Debug.Log("Subscription_end_date " + check);
            }
            else
            {
                Debug.Log("Error ," + result["error"]);
            }
        }
        else
        {
            Debug.Log("Found issue with connection, error is " + urlRequest.error);
            Singleton<NotificationsManager>.Instance.showNotificationMessage("Unable to contact LORBETO Server, try again later");
        }
    }

    public IEnumerator Subscribe(string token,string recipt)
    {
        string URL = serverUrl + "Subscribe";
        // The receipt is sent as Base64 of its UTF-8 bytes rather than as raw text.
        string data = "token=" + token + "&recipt=" + Base64Encode(recipt);
        byte[] postDataBytes = System.Text.Encoding.UTF8.GetBytes(data);


        Debug.Log("Calling web service");
        WWW urlRequest = new WWW(URL, postDataBytes);
        yield return urlRequest;

        if (string.IsNullOrEmpty(urlRequest.error))
        {
            string jsonResult = extractWebResults(urlRequest.text);
            Debug.Log("Result is " + jsonResult);

            JSONNode result = JSON.Parse(jsonResult);
            Debug.Log("Status is " + result["status"]);

            if (result["status"].AsBool)
            {
                // Only logs the new end date; nothing is stored or reported to the game.
                Debug.Log("subscription_end_date is " + result["subscription_end_date"]);
            }
            else
            {
                Debug.Log("Error ," + result["error"]);
            }
        }
        else
        {
            Debug.Log("Found issue with connection, error is " + urlRequest.error);
            Singleton<NotificationsManager>.Instance.showNotificationMessage("Unable to contact LORBETO Server, try again later");
        }
    }

    /// <summary>
    /// Validates a purchase receipt with the server; each of the three outcomes (true status, false
    /// status, connection error) calls IAPController once.
    /// </summary>
    public IEnumerator BuyItem(string recipt)
    {
        string URL = serverUrl + "BuyItem";
        // Uses the stored loginToken, unlike Subscribe, which takes the token as a parameter.
        string data = "token=" + loginToken + "&recipt="  + Base64Encode(recipt);
        byte[] postDataBytes = System.Text.Encoding.UTF8.GetBytes(data);


        Debug.Log("Calling web service");
        WWW urlRequest = new WWW(URL, postDataBytes);
        yield return urlRequest;

        if (string.IsNullOrEmpty(urlRequest.error))
        {
            string jsonResult = extractWebResults(urlRequest.text);
            Debug.Log("Result is " + jsonResult);

            JSONNode result = JSON.Parse(jsonResult);
            Debug.Log("Status is " + result["status"]);

            if (result["status"].AsBool)
            {
                Debug.Log("Product is " + result["Product"]);
                // The receipt passed back is the original string, not the Base64 form that was
                // sent.
                Singleton<IAPController>.Instance.inAppPurchaseValidationSuccess(recipt);
            }
            else
            {
                Debug.Log("Error ," + result["error"]);

                Singleton<IAPController>.Instance.inAppPurchaseValidationFailed(recipt);
            }
        }
        else
        {
            Debug.Log("Found issue with connection, error is " + urlRequest.error);
            Singleton<IAPController>.Instance.inAppPurchaseValidationFailed(recipt);
            Singleton<NotificationsManager>.Instance.showNotificationMessage("Unable to contact LORBETO Server, try again later");
        }
    }

    /// <summary>
    /// Example: "ab" is the bytes 0x61 0x62, which encode to "YWI="; the trailing = pads the last
    /// incomplete group of three bytes.
    /// </summary>
    public static string Base64Encode(string plainText)
    {
        var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
        return System.Convert.ToBase64String(plainTextBytes);
    }
    /// <summary>
    /// Inverse of Base64Encode; FromBase64String throws FormatException on input that is not valid
    /// Base64.
    /// </summary>
    public static string Base64Decode(string encodedString)
    {
        var base64EncodedBytes = System.Convert.FromBase64String(encodedString);
        return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
    }
    /// <summary>
    /// Logs in with the Facebook user ID and access token. On success these two values fill the
    /// username and password slots in SharedStorage, and the facebook login type marks what they
    /// are.
    /// </summary>
    public IEnumerator FacebookUserLogin(string facebookUser, string facebookToken)
    {
        string URL = serverUrl + "FacebookUserLogin";
        string data = "facebookUserID=" + facebookUser + "&facebookToken="  + facebookToken;
        byte[] postDataBytes = System.Text.Encoding.UTF8.GetBytes(data);


        Debug.Log("Calling web service");
        WWW urlRequest = new WWW(URL, postDataBytes);
        yield return urlRequest;

        if (string.IsNullOrEmpty(urlRequest.error))
        {
            string jsonResult = extractWebResults(urlRequest.text);
            Debug.Log("Result is " + jsonResult);

            JSONNode result = JSON.Parse(jsonResult);
            Debug.Log("Status is " + result["status"]);

            if (result["status"].AsBool)
            {
                Debug.Log("token received");
                loginToken = (string)result["token"];
                mLoginType = (int)loginType.facebook;
                Singleton<SharedStorage>.Instance.setUserCredintials(facebookUser, facebookToken, loginToken, mLoginType);
            }
            else
            {
                Debug.Log("Error ," + result["error"]);
                
                Singleton<NotificationsManager>.Instance.showNotificationMessage((string)result["error"]);
            }
        }
        else
        {
            Debug.Log("Found issue with connection, error is " + urlRequest.error);
            Singleton<NotificationsManager>.Instance.showNotificationMessage("Unable to contact LORBETO Server, try again later");
        }
    }

    public IEnumerator TwitterUserLogin(string TwitterUsername, string accessToken, string accessSecret)
    {
        string URL = serverUrl + "TwitterUserLogin";
        string data = "TwitterUsername=" + TwitterUsername + "&accessToken=" + accessToken + "&accessSecret=" + accessSecret;
        byte[] postDataBytes = System.Text.Encoding.UTF8.GetBytes(data);


        Debug.Log("Calling web service");
        WWW urlRequest = new WWW(URL, postDataBytes);
        yield return urlRequest;

        if (string.IsNullOrEmpty(urlRequest.error))
        {
            string jsonResult = extractWebResults(urlRequest.text);
            Debug.Log("Result is " + jsonResult);

            JSONNode result = JSON.Parse(jsonResult);
            Debug.Log("Status is " + result["status"]);

            if (result["status"].AsBool)
            {
                Debug.Log("token received");
            }
            else
            {
                Debug.Log("Error ," + result["error"]);
            }
        }
        else
        {
            Debug.Log("Found issue with connection, error is " + urlRequest.error);
            Singleton<NotificationsManager>.Instance.showNotificationMessage("Unable to contact LORBETO Server, try again later");
        }
    }

    public IEnumerator DateTimeFromServer()
    {
        string URL = serverUrl + "DateTimeFromServer";

        Debug.Log("Calling web service");

        string data = "a";
        byte[] postDataBytes = System.Text.Encoding.UTF8.GetBytes(data);
        WWW urlRequest = new WWW(URL, postDataBytes);
        yield return urlRequest;

        if (string.IsNullOrEmpty(urlRequest.error))
        {
            string jsonResult = extractWebResults(urlRequest.text);
            Debug.Log("Result is " + jsonResult);

            JSONNode result = JSON.Parse(jsonResult);

            // There is no status check here: the time field is parsed directly, and DateTime.Parse
            // throws if it is missing, which stops the coroutine.
            var check = DateTime.Parse((string)result["time"]);
            Debug.Log(check);
        }
        else
        {
            Debug.Log("Found issue with connection, error is " + urlRequest.error);
            Singleton<NotificationsManager>.Instance.showNotificationMessage("Unable to contact LORBETO Server, try again later");
        }
    }

    public IEnumerator GetUserProducts()
    {
        string URL = serverUrl + "GetUserProducts";
        string data = "token=" + loginToken;
        byte[] postDataBytes = System.Text.Encoding.UTF8.GetBytes(data);


        Debug.Log("Calling web service");
        WWW urlRequest = new WWW(URL, postDataBytes);
        yield return urlRequest;

        if (string.IsNullOrEmpty(urlRequest.error))
        {
            string jsonResult = extractWebResults(urlRequest.text);
            Debug.Log("Result is " + jsonResult);

            JSONNode result = JSON.Parse(jsonResult);
            Debug.Log("Status is " + result["status"]);

            if (result["status"].AsBool)
            {
                JSONNode products = result["ProductsList"];
                Debug.Log("Array count is " + products.Count);

                List<string> productsList = new List<string>();
                // Collects the ProductID of each entry in ProductsList; e.g.
                // [{"ProductID":"a"},{"ProductID":"b"}] yields the list ["a","b"].
                for (int i = 0; i < products.Count; i++)
                {
                    productsList.Add((string)(products[i])["ProductID"]);
                    Debug.Log("Product " + (string)(products[i])["ProductID"]);
                }
                // Each outcome reports to GameController: success with the list, or failure for a
                // false status or a connection error.
                Singleton<GameController>.Instance.userProductsSuccess(productsList);
            }
            else
            {
                Singleton<GameController>.Instance.userProductsFailed();
                Debug.Log("Error ," + result["error"]);
            }
        }
        else
        {
            Singleton<GameController>.Instance.userProductsFailed();
            Debug.Log("Found issue with connection, error is " + urlRequest.error);
            
        }
    }

    /// <summary>
    /// Checks loginToken with the server and answers by invoking, with zero delay, one of three
    /// method names on callbackObject. onSuccessMethode is invoked for a verified account and
    /// onSuccessNotValidatedAccountMethode for a valid but unverified one. onFailedMethode is
    /// invoked for a rejected token or a connection error. The names must match methods on
    /// callbackObject, since MonoBehaviour.Invoke looks them up by string.
    /// </summary>
    public IEnumerator validateUserToken(MonoBehaviour callbackObject, string onSuccessMethode, string onFailedMethode,string onSuccessNotValidatedAccountMethode)
    {
        string URL = serverUrl + "validateUserToken";
        string data = "token=" + loginToken;
        byte[] postDataBytes = System.Text.Encoding.UTF8.GetBytes(data);


        Debug.Log("Calling web service");
        WWW urlRequest = new WWW(URL, postDataBytes);
        yield return urlRequest;

        if (string.IsNullOrEmpty(urlRequest.error)) 
        {
            string jsonResult = extractWebResults(urlRequest.text);
            Debug.Log("Result is " + jsonResult);

            JSONNode result = JSON.Parse(jsonResult);
            Debug.Log("Status is " + result["status"]);

            if (result["status"].AsBool)
            {
				
                // This is the only place isUserVerfied is written; it keeps the last result after
                // the coroutine ends.
                isUserVerfied = result["verified"].AsBool;

                if (isUserVerfied)
                {
					Debug.Log("User verfied");
					callbackObject.Invoke(onSuccessMethode, 0);
                }
                else
                {
					// An unverified account also starts ResendVerificationEmail in its own
					// coroutine; that method only sends for member logins, so for guest or
					// Facebook logins no request is made.
					StartCoroutine(Singleton<ServerAccess>.Instance.ResendVerificationEmail());
					callbackObject.Invoke(onSuccessNotValidatedAccountMethode, 0);
                }
            }
            else
            {
                // Only a false status shows this warning; a connection error calls onFailedMethode
                // without any message.
                Singleton<WarningsPopup>.Instance.showWarningMessageBoard("Unable to confirm your login details, restart the application and try again!");
				
				callbackObject.Invoke(onFailedMethode, 0);
            }
        }
        else
        {
			
			callbackObject.Invoke(onFailedMethode, 0);
            Debug.Log("Found issue with connection, error is " + urlRequest.error);
        }
    }

    /// <summary>
    /// Converts the guest account into a Facebook-linked one; on success the stored credentials
    /// become the Facebook ID and token with the facebook login type, and failures are only logged.
    /// </summary>
    public  IEnumerator UpgradeGuestuserToFacebookmember(string guestUsername, string guestPassword, string facebookUserID, string facebookToken){
		string URL = serverUrl + "UpgradeGuestuserToFacebookmember";
		string data = "guestUsername=" + guestUsername + "&guestPassword=" + guestPassword+ "&facebookUserID=" + facebookUserID+ "&facebookToken=" + facebookToken ;
		byte[] postDataBytes = System.Text.Encoding.UTF8.GetBytes(data);


		Debug.Log("Calling web service");
		WWW urlRequest = new WWW(URL, postDataBytes);
		yield return urlRequest;

		if (string.IsNullOrEmpty(urlRequest.error))
		{
			string jsonResult = extractWebResults(urlRequest.text);
			Debug.Log("Result is " + jsonResult);

			JSONNode result = JSON.Parse(jsonResult);
			Debug.Log("Status is " + result["status"]);

			if (result["status"].AsBool)
			{
				Debug.Log("Token received");
				loginToken = (string)result["token"];
				mLoginType = (int)loginType.facebook;
				// The Facebook ID and token take the username and password slots, as in
				// FacebookUserLogin.
				Singleton<SharedStorage>.Instance.setUserCredintials(facebookUserID, facebookToken, loginToken, mLoginType);
			}
			else
			{
				Debug.Log("Error ," + result["error"]);
			}
		}
		else
		{
			Debug.Log("Found issue with connection, error is " + urlRequest.error);
		}
	}

	/// <summary>
	/// Converts a guest account to a member account; on success the new username and password
	/// replace the guest ones in SharedStorage along with the new token.
	/// </summary>
	public IEnumerator UpgradeGuestuserToFullmember(string guestUsername, string guestPassword, string newUsername, string newPassword){
		string URL = serverUrl + "UpgradeGuestuserToFullmember";
		string data = "guestUsername=" + guestUsername + "&guestPassword=" + guestPassword + "&newUsername=" + newUsername + "&newPassword=" + newPassword ;
		byte[] postDataBytes = System.Text.Encoding.UTF8.GetBytes(data);


		Debug.Log("Calling web service");
		WWW urlRequest = new WWW(URL, postDataBytes);
		yield return urlRequest;

		if (string.IsNullOrEmpty(urlRequest.error))
		{
			string jsonResult = extractWebResults(urlRequest.text);
			Debug.Log("Result is " + jsonResult);

			JSONNode result = JSON.Parse(jsonResult);
			Debug.Log("Status is " + result["status"]);

			if (result["status"].AsBool)
			{
				Debug.Log("Token received");
				loginToken = (string)result["token"];
				mLoginType = (int)loginType.memeber;

				Singleton<SharedStorage>.Instance.setUserCredintials(newUsername, newPassword, loginToken, mLoginType);
			}
			else
			{
				Debug.Log("Error ," + result["error"]);
			}
		}
		else
		{
			Debug.Log("Found issue with connection, error is " + urlRequest.error);
		}
	}

    //resend
	public IEnumerator ResendVerificationEmail()
	{
        //can only handle member user, if this is gues user call should fail,
        // the server simple search for user and send mail to the user with suplied id
		if (mLoginType == ((int)loginType.memeber))
		{ 
            // For any other login type the coroutine ends at once without a request.
            string URL = serverUrl + "ResendVerificationEmail";
            // The username comes from SharedStorage rather than a parameter, so it is whatever the
            // last setUserCredintials call stored.
            string data = "username=" + Singleton<SharedStorage>.Instance.getPlayerUsername();
            byte[] postDataBytes = System.Text.Encoding.UTF8.GetBytes(data);


			Debug.Log("Calling web service");
			WWW urlRequest = new WWW(URL, postDataBytes);
			yield return urlRequest;

			if (string.IsNullOrEmpty(urlRequest.error))
			{
				string jsonResult = extractWebResults(urlRequest.text);
				Debug.Log("Result is " + jsonResult);

				JSONNode result = JSON.Parse(jsonResult);
				// The result is only logged; no caller learns whether the mail was sent.
				Debug.Log("Status is " + result["status"]);
			}
			else
			{
				Debug.Log("Found issue with connection, error is " + urlRequest.error);
			}
		}
	}

    /// <summary>
    /// Claims a gift product using loginToken and reports through pMOObj.Invoke with zero delay:
    /// pOnSuccess on a true status, pOnFailed on a false status or a connection error.
    /// </summary>
    public IEnumerator processGift(string productID, MonoBehaviour pMOObj, string pOnSuccess, string pOnFailed){
		string URL = serverUrl + "processGift";
        string data = "token=" + loginToken + "&productID=" + productID;
		byte[] postDataBytes = System.Text.Encoding.UTF8.GetBytes(data);


		Debug.Log("Calling web service");
        WWW urlRequest = new WWW(URL, postDataBytes);
		yield return urlRequest;

        if (string.IsNullOrEmpty(urlRequest.error))
        {
            string jsonResult = extractWebResults(urlRequest.text);
            Debug.Log("Result is " + jsonResult);

            JSONNode result = JSON.Parse(jsonResult);
            Debug.Log("Status is " + result["status"]);

            if (result["status"].AsBool)
            {
                pMOObj.Invoke(pOnSuccess, 0);

                Debug.Log("Product is " + result["Product"]);
            }
            else
            {
                pMOObj.Invoke(pOnFailed, 0);
                Debug.Log("Error ," + result["error"]);
            }
        }
        else
        {
            pMOObj.Invoke(pOnFailed, 0);
            Debug.Log("Found issue with connection, error is " + urlRequest.error);
        }
    }

    /// <summary>
    /// The response body is XML whose root element is string, and its text is the JSON payload;
    /// e.g. &lt;string&gt;{"status":true}&lt;/string&gt; yields {"status":true}. LoadXml throws
    /// XmlException on a body that is not XML. A different root element makes the indexer return
    /// null, so InnerText throws. Either exception stops the calling coroutine.
    /// </summary>
    string extractWebResults(string text)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(text);
        return xmlDoc["string"].InnerText;
    }
}
