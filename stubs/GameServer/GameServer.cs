// Stand-in for the game's web service, the ASMX service ServerAccess posts forms to: a small HTTP
// server on 127.0.0.1 that answers each method by the last segment of the path, with its JSON
// wrapped in a <string> element as the service does. Accounts, login tokens, saved files,
// products and subscriptions live in memory; the e-mails it would send are kept in outbox. Form
// fields are decoded as an ASP.NET service decodes a posted form ('+' a space, %XX a byte). It
// accepts no purchase receipt (BuyItem, Subscribe) unless a test hosting it set acceptsReceipts,
// refuses a store's product as a gift, and a new member stays unverified until a test calls verify.
// Start: dotnet run --project stubs/GameServer -- PORT
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class GameServer : IDisposable
{
	class Account
	{
		public string name;
		public string password;
		public string kind;
		public bool verified;
		public DateTime subscriptionEnd;
		public readonly Dictionary<string, string> files = new Dictionary<string, string>();
		public readonly List<string> products = new List<string>();
	}

	readonly HttpListener listener = new HttpListener();
	readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
	readonly Dictionary<string, Account> tokens = new Dictionary<string, Account>();

	/// <summary>The products the app store sells (the portal package IAPController buys): bought with a
	/// receipt only, never claimed as a gift.</summary>
	static readonly string[] storeProducts = { "oraiarift_theoracle_package" };

	/// <summary>Set by a test only: receipts are refused unless it is true.</summary>
	public bool acceptsReceipts;
	/// <summary>The e-mails sent, as "username: subject", most recent last.</summary>
	public readonly List<string> outbox = new List<string>();

	public static void Main(string[] args)
	{
		using (GameServer server = new GameServer())
		{
			server.Start(int.Parse(args[0]));
			Console.WriteLine("Game server on http://127.0.0.1:" + args[0] + "/WebService.asmx/ until the input ends");
			while (Console.ReadLine() != null) { }
		}
	}

	public void Start(int port)
	{
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		listener.BeginGetContext(Serve, null);
	}

	public void Dispose() { listener.Close(); }

	/// <summary>For tests: the member's e-mail address is confirmed.</summary>
	public void verify(string username) { lock (accounts) accounts[username].verified = true; }

	void Serve(IAsyncResult ar)
	{
		HttpListenerContext context;
		try { context = listener.EndGetContext(ar); listener.BeginGetContext(Serve, null); }
		catch (Exception) { return; }
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach (string field in new StreamReader(context.Request.InputStream).ReadToEnd().Split('&'))
		{
			int equals = field.IndexOf('=');
			if (equals > 0) form[WebUtility.UrlDecode(field.Substring(0, equals))] = WebUtility.UrlDecode(field.Substring(equals + 1));
		}
		Dictionary<string, object> answer;
		lock (accounts) answer = Answer(context.Request.Url.Segments.Last(), form);
		string json = JsonSerializer.Serialize(answer, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
		byte[] body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<string xmlns=\"http://tempuri.org/\">" + SecurityElement.Escape(json) + "</string>");
		context.Response.ContentType = "text/xml; charset=utf-8";
		context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}

	Dictionary<string, object> Answer(string method, Dictionary<string, string> form)
	{
		Func<string, string> field = name => form.GetValueOrDefault(name, string.Empty);
		Account account = tokens.GetValueOrDefault(field("token"));
		switch (method)
		{
			case "Register":
				if (accounts.ContainsKey(field("username"))) return Failed("Username is already taken");
				return LoggedIn(Add(field("username"), field("password"), "member"));
			case "FullMemberLogin":
				return LoggedIn(Find(field("username"), field("password"), "member"));
			case "GuestLogin":
				if (!accounts.ContainsKey(field("username"))) Add(field("username"), field("password"), "guest");
				return LoggedIn(Find(field("username"), field("password"), "guest"));
			case "FacebookUserLogin":
				return LoggedIn(accounts.GetValueOrDefault("facebook:" + field("facebookUserID")) ?? Add("facebook:" + field("facebookUserID"), field("facebookToken"), "facebook"));
			case "TwitterUserLogin":
				return LoggedIn(accounts.GetValueOrDefault("twitter:" + field("TwitterUsername")) ?? Add("twitter:" + field("TwitterUsername"), field("accessSecret"), "twitter"));
			case "UpgradeGuestuserToFullmember":
				return Upgrade(Find(field("guestUsername"), field("guestPassword"), "guest"), field("newUsername"), field("newPassword"), "member");
			case "UpgradeGuestuserToFacebookmember":
				return Upgrade(Find(field("guestUsername"), field("guestPassword"), "guest"), "facebook:" + field("facebookUserID"), field("facebookToken"), "facebook");
			case "forget_password":
			case "ResendVerificationEmail":
				Account member = accounts.GetValueOrDefault(field("username"));
				if (member == null || member.kind != "member") return Failed("No member with that username");
				outbox.Add(member.name + ": " + (method == "forget_password" ? "reset your password" : "verify your e-mail"));
				return Done("summary", "E-mail sent");
			case "DateTimeFromServer":
				return Done("time", DateTime.UtcNow.ToString("o"));
		}
		if (account == null) return Failed("Unknown token, log in again");
		switch (method)
		{
			case "validateUserToken":
				return Done("verified", account.verified);
			case "save":
				account.files[field("filename")] = field("file_content");
				return Done("summary", "Saved " + field("filename"));
			case "load":
				if (!account.files.ContainsKey(field("filename"))) return Failed("file not found");
				return Done("file_content", account.files[field("filename")]);
			case "Getsubscriptiondetails":
				if (account.subscriptionEnd == default(DateTime)) return Failed("No subscription");
				return Done("Subscription_end_date", account.subscriptionEnd.ToString("o"));
			case "Subscribe":
				if (Receipt(field("recipt")) == null) return Failed("Receipt refused");
				account.subscriptionEnd = new DateTime(Math.Max(account.subscriptionEnd.Ticks, DateTime.UtcNow.Ticks), DateTimeKind.Utc).AddDays(30);
				return Done("subscription_end_date", account.subscriptionEnd.ToString("o"));
			case "BuyItem":
			case "processGift":
				string product = method == "BuyItem" ? Receipt(field("recipt")) : field("productID");
				if (product == null) return Failed("Receipt refused");
				if (method == "processGift" && account.products.Contains(product)) return Failed("Gift already claimed");
				if (method == "processGift" && storeProducts.Contains(product)) return Failed("Sold in the store, not a gift");
				account.products.Add(product);
				return Done("Product", product);
			case "GetUserProducts":
				return Done("ProductsList", account.products.Select(id => new Dictionary<string, string> { { "ProductID", id } }));
		}
		return Failed("No method " + method);
	}

	/// <summary>A new account, or the given one (a guest's, with its files and products) renamed.</summary>
	Account Add(string name, string password, string kind, Account account = null)
	{
		account = account ?? new Account();
		account.name = name;
		account.password = password;
		account.kind = kind;
		account.verified = kind == "facebook" || kind == "twitter";
		accounts[name] = account;
		return account;
	}

	/// <summary>The account of that kind with that password, or null.</summary>
	Account Find(string name, string password, string kind)
	{
		Account account = accounts.GetValueOrDefault(name);
		return account != null && account.kind == kind && account.password == password ? account : null;
	}

	Dictionary<string, object> LoggedIn(Account account)
	{
		if (account == null) return Failed("Wrong username or password");
		string token = Guid.NewGuid().ToString("N");
		tokens[token] = account;
		return Done("token", token);
	}

	Dictionary<string, object> Upgrade(Account guest, string name, string password, string kind)
	{
		if (guest == null) return Failed("Wrong guest username or password");
		if (accounts.ContainsKey(name)) return Failed("Username is already taken");
		accounts.Remove(guest.name);
		return LoggedIn(Add(name, password, kind, guest));
	}

	/// <summary>The product a store receipt is for, when receipts are accepted and it reads as one.</summary>
	string Receipt(string base64)
	{
		if (!acceptsReceipts) return null;
		try
		{
			using (JsonDocument receipt = JsonDocument.Parse(Convert.FromBase64String(base64)))
				return receipt.RootElement.GetProperty("productId").GetString();
		}
		catch (Exception) { return null; }
	}

	static Dictionary<string, object> Done(string key, object value)
	{
		return new Dictionary<string, object> { { "status", true }, { key, value } };
	}

	static Dictionary<string, object> Failed(string error)
	{
		return new Dictionary<string, object> { { "status", false }, { "error", error } };
	}
}
