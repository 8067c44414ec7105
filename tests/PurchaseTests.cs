/*
 * Each test starts a GameServer in a using block and loads slot A into SkyFang, where a pair of
 * portals is tied to story event (6, 1). It then uses the first portal, which starts buying the
 * package that event requires. Use switches touch off first and waits until the purchase flow
 * turns it back on or the package is recorded, so every attempt ends in a known state. The result
 * depends on what the server and store were set to before: no login, an unverified account, or a
 * verified account with a paid purchase.
 */
using UnityEngine;
using Xunit;

/// <summary>Buying the package a teleport portal needs, with the stand-in server and store.</summary>
public class PurchaseTests
{

	/// <summary>
	/// The product name comes from the prerequisite of event (6, 1), the same event the portals are
	/// tied to.
	/// </summary>
	static string Package() { return EventList.Instance.getEventPreRequest(6, 1).productName; }

	/// <summary>Slot A's game continued at the story event whose portals need the package, in a zone
	/// holding a pair of portals; the first portal.</summary>
	static TeleportationPortalTrigger StartAtPortals()
	{
		// Registered before the save is loaded, so the portals are built when SkyFang loads from
		// the save slot.
		PlayerLoop.RegisterScene("SkyFang", () => Zone.TeleportPortals(6, 1, Vector3.zero, new Vector3(20, 0, 0)));
		SharedStorage.Instance.loadGameSave("a");
		SharedStorage.Instance.setPlayerName(1);
		SharedStorage.Instance.setgamePlayTotalMinutes(10);
		World.MoveStoryTo(6, 1);
		World.Do("wait 1");
		World.Do("click UI Root/GameLogo/SaveSlotA");
		World.Do("wait 4");
		Assert.Equal("SkyFang", Application.loadedLevelName);
		return GameObject.Find("Portals/Portal0").GetComponent<TeleportationPortalTrigger>();
	}

	/// <summary>The portal is used with touch off; the purchase runs until touch is back or the package is kept.</summary>
	static void Use(TeleportationPortalTrigger portal)
	{
		// Touch is switched off before the purchase so that it coming back on marks the end of a
		// flow that did not buy.
		InputController.Instance.isTouchEnabled = false;
		portal.Execute();
		Assert.Equal("In App Purchase processing, please wait, do not close the game or internet connection!", World.Label("UI Root/WaitBlackScreen/Text"));
		ServerTests.Until(() => InputController.Instance.isTouchEnabled || SharedStorage.Instance.isPackagePurchased(Package()));
	}

	[Fact]
	public void TheStoreAnswersUnpaidSoThePurchaseFailsAndTouchComesBack()
	{
		using (GameServer server = ServerTests.Serve())
		{
			TeleportationPortalTrigger portal = StartAtPortals();
			ServerTests.Call(ServerAccess.Instance.FacebookUserLogin("fb", "fbtoken"));
			// The account is logged in and receipts would be accepted, but no payment is set for
			// the store, so the purchase fails.
			server.acceptsReceipts = true;
			Use(portal);
			Assert.True(InputController.Instance.isTouchEnabled);
			Assert.Equal("Purchasing failed!", World.Label("UI Root/WarningsPopUp/MessageBox/Text"));
			Assert.False(SharedStorage.Instance.isPackagePurchased(Package()));
			// Six seconds later the wait screen is gone.
			World.Do("wait 6");
			Assert.Null(GameObject.Find("UI Root/WaitBlackScreen"));
		}
	}

	[Fact]
	public void ThePackageIsSoldToAVerifiedAccountWhenPaidAndTheReceiptIsAccepted()
	{
		using (GameServer server = ServerTests.Serve())
		{
			TeleportationPortalTrigger portal = StartAtPortals();
			server.acceptsReceipts = true;
			// Without any login, the first attempt shows two warnings one after the other, each
			// closed by clicking the popup.
			InAppStore.PayNextPurchaseForTest();
			Use(portal);
			Assert.Equal("Unable to confirm your login details, restart the application and try again!", World.Label("UI Root/WarningsPopUp/MessageBox/Text"));
			World.Do("click UI Root/WarningsPopUp");
			World.Do("wait 1");
			Assert.Equal("Unable to authnticate with server, restart game and try again!", World.Label("UI Root/WarningsPopUp/MessageBox/Text"));
			World.Do("click UI Root/WarningsPopUp");
			World.Do("wait 1");

			// A registered account that is not yet verified is asked to verify its email and gets
			// no package.
			ServerTests.Call(ServerAccess.Instance.Register("ann", "pw"));
			Use(portal);
			Assert.StartsWith("For your security, and not to lose your purchases, we need to verify your email", World.Label("UI Root/WarningsPopUp/MessageBox/Text"));
			Assert.False(SharedStorage.Instance.isPackagePurchased(Package()));
			World.Do("click UI Root/WarningsPopUp");

			// Once the account is verified, the same purchase records the package, and then the
			// portal's own board opens.
			server.verify("ann");
			Use(portal);
			Assert.True(SharedStorage.Instance.isPackagePurchased(Package()));
			// Queued behind "Success, processing!" unless the receipt check took longer than it shows.
			ServerTests.Until(() => GameObject.Find("UI Root/NotificationsBoard") != null && World.Label("UI Root/NotificationsBoard/Text") == "Purchasing success!");
			Assert.Equal("Purchasing success!", World.Label("UI Root/NotificationsBoard/Text"));
			World.Do("wait 6");
			Assert.Equal("Teleport portal", World.Label("UI Root/TextBoard/InfoCharTitle"));
			Assert.Equal("Do you want to teleport?", World.Label("UI Root/TextBoard/InfoTextSpace"));
			Assert.Null(GameObject.Find("UI Root/WaitBlackScreen"));
		}
	}
}
