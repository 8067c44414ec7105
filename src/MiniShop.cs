/*
 * Runs an in-world shop that moves the camera from item to item and shows each item on a shared
 * text board with buy, next or tweet buttons. Execute starts at the first item, showItem moves the
 * camera, and refresrhCurrentItemText fills the board a second later. The tweet path chains plugin
 * init, authentication and posting through event handlers that each remove themselves, and a
 * successful post then tries to buy the item at half price. currentItem is the state every step
 * shares.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiniShop : MonoBehaviour 
{
	
	/// <summary>
	/// Index into both cameraTransforms and itemsList; nextClicked wraps it back to 0 past the last
	/// camera.
	/// </summary>
	private int currentItem = 0;
	private List<Transform> cameraTransforms = new List<Transform>() ;
	private List<MiniShopItem> itemsList = new List<MiniShopItem>() ;

	void Start () 
	{
		// Children are added in hierarchy order, and currentItem uses the same index for both
		// lists, so the i-th Cameras child must frame the i-th Items child.
		Transform cameras = transform.FindChild("Cameras");
		foreach (Transform camera in cameras)
		{
			cameraTransforms.Add(camera);
		}
	
		Transform items = transform.FindChild("Items");
		foreach (Transform item in items)
		{
			itemsList.Add(item.GetComponent<MiniShopItem>());
		}
	}

	public void Execute()
	{
		Singleton<InputController>.Instance.selectedPlayer.lookAtObject(transform);
		currentItem = 0;
		showItem(currentItem);
	}

	private void showItem(int pItemID)
	{
		Singleton<CameraController>.Instance.pointToPermenant(cameraTransforms[pItemID].position,  
		                                                      cameraTransforms[pItemID].eulerAngles);
		
		// Cancelling first means rapid Next clicks fill the board only for the last item, once the
		// camera has had a second to move.
		CancelInvoke("refresrhCurrentItemText");
		Invoke("refresrhCurrentItemText", 1);
	}

	private void refresrhCurrentItemText()
	{
		// Items over 300 gold get a half-price tweet offer unless their buy label mentions stock,
		// as "Out of stock" does; cheaper items and unavailable upgrades get a plain Next button.
		// For example, an unbought HP_Upgrade_2 at 700 shows "Tweet (350 Gold)".
		if ( itemsList[currentItem].getItemPrice() > 300 )
		{
			if ( itemsList[currentItem].getBuyText().ToLower().Contains("stock") )
			{
				// The button handlers are passed by method name together with this component, so
				// renaming buyClicked, nextClicked or tweetClicked breaks the buttons.
				Singleton<TextBoard>.Instance.showOptionsTextBoard( itemsList[currentItem].getTitle(), 
				                                                    itemsList[currentItem].getText(), 
				                                                    this, 
				                                                    itemsList[currentItem].getBuyText(), 
				                                                    "buyClicked", 
				                                                    "Next", 
				                                                    "nextClicked");
			}
			else
			{
				string textMessage = itemsList[currentItem].getText() + " Tweet heroes from your world to save Oraia, get the upgrade for only half the gold!";
				// Integer division halves the price, so 1200 shows as 600.
				string btn2Text = "Tweet (" + (itemsList[currentItem].getItemPrice()/2).ToString() + " Gold)" ;
				Singleton<TextBoard>.Instance.showOptionsTextBoard( itemsList[currentItem].getTitle(),
				                                                    textMessage,
				                                                    this, 
				                                                    itemsList[currentItem].getBuyText(), 
				                                                    "buyClicked", 
				                                                    btn2Text, 
				                                                    "tweetClicked");
			}
		}
		else
		{
			Singleton<TextBoard>.Instance.showOptionsTextBoard( itemsList[currentItem].getTitle(),
			                                                    itemsList[currentItem].getText(), 
			                                                    this, 
			                                                    itemsList[currentItem].getBuyText(), 
			                                                    "buyClicked", 
			                                                    "Next", 
			                                                    "nextClicked");
		}

	}

	private void buyClicked()
	{
		Debug.Log("Buy clicked");
		// MiniShopItem.buyClicked returns nothing, so a change in gold is the only sign here that
		// the purchase went through.
		int goldWhenClickedBuy = Singleton<SharedStorage>.Instance.getCurrentGold();
		
		itemsList[currentItem].buyClicked(1);
		
		if ( Singleton<SharedStorage>.Instance.getCurrentGold() != goldWhenClickedBuy )
		{
			// upgrade purchased
			if ( itemsList[currentItem].getItemPrice() > 200 )
			{
				// Every upgrade costs more than 200 and every refill 100, so upgrades hand over to
				// the upgrading character state while refills move on to the next item.
				Singleton<TextBoard>.Instance.hideTextBoard();
				Singleton<InputController>.Instance.selectedPlayer.ChangeCharacterState(Singleton<InputController>.Instance.selectedPlayer.GetComponent<CharacterStateUpgrading>());
			}
			else
			{
				nextClicked();
			}
		}		
	}

	private void nextClicked()
	{
		// Wraps by cameraTransforms.Count: with 4 cameras, Next from index 3 returns to 0.
		currentItem++;
		if ( currentItem >=  cameraTransforms.Count )
			currentItem = 0;
		showItem(currentItem);
	}

	private void MessageBoardClosedCallback()
	{
		// Cancelling the pending refresh keeps the board from reopening after it has closed.
		CancelInvoke("refresrhCurrentItemText");
		Singleton<CameraController>.Instance.pointBackToMainFollowObject();
	}
	
	static public string getTweetText()
	{
		string tweetText = "You have the power to stop the #RiftDwellers and to save Oraia! #OraiaRift by @GameStudioHandle http://www.game-site.example  https://www.youtube.com/watch?v=XXXXXXXXXXX";
		return tweetText;
	}

	private void shareOraiaRiftOnTwitter()
	{
		Debug.Log("shareOraiaRiftOnTwitter called");
		SA_Singleton <SPTwitter>.Instance.OnPostingCompleteAction += OnPost;
		SA_Singleton <SPTwitter>.Instance.Post(getTweetText());
	}

	private void twitterPostSucceded()
	{
		Debug.Log("twitterPostSucceded");
		int goldWhenClickedBuy = Singleton<SharedStorage>.Instance.getCurrentGold();
		
		itemsList[currentItem].buyClicked(0.5f);
		
		if ( Singleton<SharedStorage>.Instance.getCurrentGold() != goldWhenClickedBuy )
		{
			// upgrade purchased
			if ( itemsList[currentItem].getItemPrice() > 200 )
			{
				Singleton<TextBoard>.Instance.hideTextBoard();
				Singleton<InputController>.Instance.selectedPlayer.ChangeCharacterState(Singleton<InputController>.Instance.selectedPlayer.GetComponent<CharacterStateUpgrading>());
			}
			else
			{
				nextClicked();
			}
		}
	}
	
	private void twitterFailed(string pPopUpMessage)
	{
		Singleton<WarningsPopup>.Instance.showWarningMessageBoard(pPopUpMessage);
	}

	private void tweetClicked()
	{
		Debug.Log("Tweet Clicked");
		// Checks half the price before starting the Twitter flow, so an item of 700 needs at least
		// 350 gold; MiniShopItem.buyClicked checks again after the post.
		if ( Singleton<SharedStorage>.Instance.getCurrentGold() >= itemsList[currentItem].getItemPrice()*0.5f )
		{
			showTweetBox();
		}
		else
		{
			Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("error");
			Singleton<NotificationsManager>.Instance.showNotificationMessage("Insufficient gold");
		}
	}

	public void showTweetBox()
	{
		Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("button");

		// An already initialised plugin gets a synthetic success result, so OnInit runs the same
		// path it would after a real init.
		if (SA_Singleton<SPTwitter>.Instance.IsInited)
		{
			TWResult res = new TWResult(true, string.Empty);
			OnInit(res);
		}
		else
		{
			SA_Singleton < SPTwitter >.Instance.OnTwitterInitedAction +=  OnInit;
			SA_Singleton < SPTwitter >.Instance.Init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");
		}
	}

	//--------------------------------------
	// SOCIAL PUGLIN CALLBACKS
	//--------------------------------------


	private void OnInit(TWResult res) {
		// Removing the handler does nothing when OnInit was called directly, and after a real init
		// it stops the handler from firing on a later one.
		SA_Singleton < SPTwitter >.Instance.OnTwitterInitedAction -= OnInit;
		
		Debug.Log("Twitter OnInit IsSucceeded = " + res.IsSucceeded);
		if(!res.IsSucceeded) {
			twitterFailed("Unable to initialize twitter plugin!");
			return;
		}
		
		if (SA_Singleton <SPTwitter>.instance.IsAuthed) {
			shareOraiaRiftOnTwitter();
		} else {
			SA_Singleton < SPTwitter >.Instance.OnAuthCompleteAction +=  OnAuth;
			SA_Singleton <SPTwitter>.instance.AuthenticateUser();
		}
		
	}
	
	private void OnAuth(TWResult res) {
		SA_Singleton < SPTwitter >.Instance.OnAuthCompleteAction -= OnAuth;
		
		Debug.Log("Twitter OnAuth IsSucceeded = " + res.IsSucceeded);
		if(!res.IsSucceeded) {
			twitterFailed("Unable to authorize your twitter account!");
			return;
		}
		
		shareOraiaRiftOnTwitter();
	}
	
	private void OnPost(TWResult res) {
		SA_Singleton < SPTwitter >.Instance.OnPostingCompleteAction -= OnPost;
		
		// Only a successful post leads to a charge; a failure shows a warning and leaves the gold
		// and the item untouched.
		if(res.IsSucceeded) {
			Debug.Log("Congrats, you just postet something to twitter");
			twitterPostSucceded();
		} else {
			Debug.Log("Opps, post failed, something was wrong");
			twitterFailed("Opps, post failed, something was wrong!");
		}
	}

}
