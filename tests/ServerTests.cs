/*
 * Runs ServerAccess's web calls end to end against a GameServer that listens on a loopback port.
 * Serve starts the server, points the game at it through GAME_SERVER_URL and resets the game
 * world. Call starts one of ServerAccess's coroutines and steps frames until it ends. Heard does
 * the same for calls that answer by invoking a named method on a Caller. Logged captures what the
 * game writes to the error stream during an action. Each test holds its server in a using block
 * and checks results through SharedStorage, on-screen labels, the server's outbox or the log.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>The web service: ServerAccess's calls against the stand-in server, hosted here on a free port.</summary>
public class ServerTests
{
	/// <summary>
	/// Receives answers from calls that are given method names as strings. Each method records its
	/// own name in heard, so Heard can tell success, failure and unverified apart.
	/// </summary>
	public class Caller : MonoBehaviour
	{
		/// <summary>
		/// Stays null until one of the three methods runs; Heard waits for it to become non-empty.
		/// </summary>
		public string heard;
		void success() { heard = "success"; }
		void failure() { heard = "failure"; }
		void unverified() { heard = "unverified"; }
	}

	/// <summary>A stand-in server on a free port with the game pointed at it, then a fresh game.</summary>
	internal static GameServer Serve()
	{
		// Binding to port 0 lets the operating system choose a free port, which is read back from
		// LocalEndpoint. The listener is stopped so GameServer can bind that port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		GameServer server = new GameServer();
		server.Start(port);
		// The trailing slash keeps the base URL ready for call names appended after it. It is set
		// before World.Fresh builds the fresh game.
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port + "/WebService.asmx/");
		World.Fresh();
		return server;
	}

	/// <summary>Runs frames until the condition holds, for at most ten seconds: web calls take real time.</summary>
	internal static void Until(Func<bool> condition)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		// Stops as soon as the condition holds or after 10000 ms. On timeout it returns without
		// failing, so the caller's next assertion is what reports an unfinished call. Each pass
		// sleeps 2 ms, then steps one frame so coroutines and pending replies advance.
		while (!condition() && clock.ElapsedMilliseconds < 10000)
		{
			Thread.Sleep(2);
			PlayerLoop.Step();
		}
	}

	/// <summary>Runs one of ServerAccess's calls to its end.</summary>
	internal static void Call(IEnumerator call)
	{
		bool done = false;
		// Wrapping the call in Then sets done only after the inner coroutine has run to its end,
		// not after its first yield.
		ServerAccess.Instance.StartCoroutine(Then(call, () => done = true));
		Until(() => done);
	}

	static IEnumerator Then(IEnumerator call, Action done)
	{
		// Yielding the inner enumerator makes the coroutine runner finish it before this one
		// resumes.
		yield return call;
		done();
	}

	/// <summary>Which of the caller's methods the call answered with.</summary>
	static string Heard(Func<Caller, IEnumerator> call)
	{
		// Each call gets a new GameObject, so a heard value left by an earlier call cannot satisfy
		// the wait below.
		Caller caller = new GameObject("caller").AddComponent<Caller>();
		Call(call(caller));
		// Keeps stepping past the coroutine's end until one of the answer methods has run.
		Until(() => !string.IsNullOrEmpty(caller.heard));
		return caller.heard;
	}

	static string Validate()
	{
		// Passes the three Caller method names as strings; Heard reports which one the token check
		// invoked.
		return Heard(caller => ServerAccess.Instance.validateUserToken(caller, "success", "failure", "unverified"));
	}

	/// <summary>What the game logs while the action runs.</summary>
	static string Logged(Action action)
	{
		// Redirects Console.Error into a StringWriter and turns Unity logging on only for the
		// action. The finally block restores both even if the action throws, so later tests log
		// nothing and write to the real stream.
		TextWriter error = Console.Error;
		StringWriter log = new StringWriter();
		Console.SetError(log);
		Debug.unityLogger.logEnabled = true;
		try { action(); }
		finally { Console.SetError(error); Debug.unityLogger.logEnabled = false; }
		return log.ToString();
	}


	/// <summary>
	/// Registering a taken name must show the taken-name notice. After a restart the username
	/// survives, but the password text must not appear in setting_data.xml. Guest, Facebook and
	/// member logins set login type 2, 1 and 0. Twitter login is checked only through its log line.
	/// A wrong password shows its notice. Finally the server is disposed and the next login must
	/// show the contact-failure notice.
	/// </summary>
	[Fact]
	public void MembersGuestsAndSocialUsersLogInAndKeepTheirToken()
	{
		using (GameServer server = Serve())
		{
			Call(ServerAccess.Instance.Register("ann", "secret"));
			Call(ServerAccess.Instance.Register("ann", "other"));
			Assert.Equal("Username is already taken", World.Label("UI Root/NotificationsBoard/Text"));
			World.Restart();
			Assert.Equal("ann", SharedStorage.Instance.getPlayerUsername());
			Assert.DoesNotContain("secret", File.ReadAllText(Path.Combine(World.SaveFolder, "setting_data.xml")));

			Call(ServerAccess.Instance.GuestLogin("guest", "g"));
			Assert.Equal(2, SharedStorage.Instance.getPlayerLoginType());
			Call(ServerAccess.Instance.FacebookUserLogin("fb", "fbtoken"));
			Assert.Equal(1, SharedStorage.Instance.getPlayerLoginType());
			Assert.Equal("fb", SharedStorage.Instance.getPlayerUsername());
			Assert.Contains("token received", Logged(() => Call(ServerAccess.Instance.TwitterUserLogin("tw", "access", "secret"))));

			Call(ServerAccess.Instance.login("ann", "wrong"));
			Assert.Equal("Wrong username or password", World.Label("UI Root/NotificationsBoard/Text"));
			Call(ServerAccess.Instance.login("ann", "secret"));
			World.Restart();
			Assert.Equal(0, ServerAccess.Instance.mLoginType);
			Assert.Equal("ann", SharedStorage.Instance.getPlayerUsername());

			// Disposing inside the using block closes the port early, so the login below cannot
			// connect. PlayerLoop.Run(6) steps six frames before it.
			server.Dispose();
			PlayerLoop.Run(6);
			Call(ServerAccess.Instance.login("ann", "secret"));
			Assert.Equal("Unable to contact LORBETO Server, try again later", World.Label("UI Root/NotificationsBoard/Text"));
		}
	}

	/// <summary>
	/// Both guest kinds are upgraded, each setting the stored name and login type. The last call
	/// upgrades the first guest again after it became a member. The stored username must stay at
	/// the Facebook name.
	/// </summary>
	[Fact]
	public void GuestsUpgradeToMemberOrFacebook()
	{
		using (GameServer server = Serve())
		{
			Call(ServerAccess.Instance.GuestLogin("guest1", "g1"));
			Call(ServerAccess.Instance.UpgradeGuestuserToFullmember("guest1", "g1", "bob", "pw"));
			Assert.Equal("bob", SharedStorage.Instance.getPlayerUsername());
			Assert.Equal(0, SharedStorage.Instance.getPlayerLoginType());

			Call(ServerAccess.Instance.GuestLogin("guest2", "g2"));
			Call(ServerAccess.Instance.UpgradeGuestuserToFacebookmember("guest2", "g2", "fb2", "fbtoken"));
			Assert.Equal("fb2", SharedStorage.Instance.getPlayerUsername());
			Assert.Equal(1, SharedStorage.Instance.getPlayerLoginType());

			Call(ServerAccess.Instance.UpgradeGuestuserToFullmember("guest1", "g1", "carl", "pw"));
			Assert.Equal("fb2", SharedStorage.Instance.getPlayerUsername());
		}
	}

	/// <summary>
	/// Two resend requests are made: the first while the registered member is logged in, the second
	/// after a guest login. The outbox must hold exactly the reset mail and one verify mail, in
	/// that order, so the guest's request sends nothing.
	/// </summary>
	[Fact]
	public void PasswordAndVerificationMailsGoToMembersOnly()
	{
		using (GameServer server = Serve())
		{
			Call(ServerAccess.Instance.Register("dan", "pw"));
			Call(ServerAccess.Instance.forget_password("dan"));
			Call(ServerAccess.Instance.ResendVerificationEmail());
			Call(ServerAccess.Instance.GuestLogin("guest", "g"));
			Call(ServerAccess.Instance.ResendVerificationEmail());
			Assert.Equal(new[] { "dan: reset your password", "dan: verify your e-mail" }, server.outbox);
		}
	}

	/// <summary>
	/// Loading before any login must show the re-login notice. After registering, slot a is given
	/// 77 minutes and a checkpoint containing &amp;, + and %. The saved file, sent to the cloud,
	/// must come back in the load log exactly as read from disk.
	/// </summary>
	[Fact]
	public void ASaveFileIsSavedToTheCloudAndLoadedBack()
	{
		using (GameServer server = Serve())
		{
			Call(ServerAccess.Instance.load("game_data_a.xml"));
			Assert.Equal("Unable to login, please re-login again", World.Label("UI Root/NotificationsBoard/Text"));
			Call(ServerAccess.Instance.Register("eve", "pw"));
			SharedStorage.Instance.loadGameSave("a");
			SharedStorage.Instance.setgamePlayTotalMinutes(77);
			SharedStorage.Instance.setCheckPoint("Fish & Chips +1 100%");
			string file = File.ReadAllText(Path.Combine(World.SaveFolder, "game_data_a.xml"));
			Assert.Contains("value=\"77\"", file);
			Call(ServerAccess.Instance.save("game_data_a.xml", file));
			Assert.Contains("file_content is " + file, Logged(() => Call(ServerAccess.Instance.load("game_data_a.xml"))));
		}
	}

	/// <summary>
	/// The receipt is refused until acceptsReceipts is set. Then the subscription and details calls
	/// log an end date. DateTimeFromServer must log today's date in the local short format, so the
	/// server's clock and culture must match the machine running the checks.
	/// </summary>
	[Fact]
	public void ASubscriptionNeedsAnAcceptedReceipt()
	{
		using (GameServer server = Serve())
		{
			Call(ServerAccess.Instance.Register("fay", "pw"));
			string token = SharedStorage.Instance.getPlayerLoginToken();
			string receipt = "{\"productId\":\"monthly\"}";
			Assert.Contains("Receipt refused", Logged(() => Call(ServerAccess.Instance.Subscribe(token, receipt))));
			server.acceptsReceipts = true;
			Assert.Contains("subscription_end_date is", Logged(() => Call(ServerAccess.Instance.Subscribe(token, receipt))));
			Assert.Contains("Subscription_end_date ", Logged(() => Call(ServerAccess.Instance.Getsubscriptiondetails(token))));
			Assert.Contains(DateTime.Now.ToShortDateString(), Logged(() => Call(ServerAccess.Instance.DateTimeFromServer())));
		}
	}

	/// <summary>
	/// With no login the token check answers failure and shows a warning. After registering it
	/// answers unverified until server.verify marks the user verified, and then it answers success.
	/// </summary>
	[Fact]
	public void TheLoginTokenIsRefusedUnverifiedOrVerified()
	{
		using (GameServer server = Serve())
		{
			Assert.Equal("failure", Validate());
			Assert.Equal("Unable to confirm your login details, restart the application and try again!", World.Label("UI Root/WarningsPopUp/MessageBox/Text"));
			Call(ServerAccess.Instance.Register("gus", "pw"));
			Assert.Equal("unverified", Validate());
			// Waits up to ten seconds for the verification mail to reach the outbox before
			// comparing it.
			Until(() => server.outbox.Count > 0);
			Assert.Equal(new[] { "gus: verify your e-mail" }, server.outbox);
			server.verify("gus");
			Assert.Equal("success", Validate());
		}
	}

	/// <summary>
	/// Restoring purchases before login shows a warning. After registering, gift_1 is claimed once;
	/// a second claim fails, and the store package name is refused as a gift. Restoring into slot a
	/// then marks gift_1 purchased and leaves the package unpurchased.
	/// </summary>
	[Fact]
	public void AGiftIsClaimedOnceAndRestoredWithThePurchasesButTheStoresPackageIsNoGift()
	{
		using (GameServer server = Serve())
		{
			Call(ServerAccess.Instance.GetUserProducts());
			Assert.Equal("Unable to restore your purchases, check your connection and try again!", World.Label("UI Root/WarningsPopUp/MessageBox/Text"));
			Call(ServerAccess.Instance.Register("hal", "pw"));
			Assert.Equal("success", Heard(caller => ServerAccess.Instance.processGift("gift_1", caller, "success", "failure")));
			Assert.Equal("failure", Heard(caller => ServerAccess.Instance.processGift("gift_1", caller, "success", "failure")));
			Assert.Equal("failure", Heard(caller => ServerAccess.Instance.processGift("oraiarift_theoracle_package", caller, "success", "failure")));
			SharedStorage.Instance.loadGameSave("a");
			Call(ServerAccess.Instance.GetUserProducts());
			Assert.True(SharedStorage.Instance.isPackagePurchased("gift_1"));
			Assert.False(SharedStorage.Instance.isPackagePurchased("oraiarift_theoracle_package"));
			Assert.Equal("Purchases restored!", World.Label("UI Root/NotificationsBoard/Text"));
		}
	}
}
