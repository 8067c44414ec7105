/*
 * A dialog box that types its text one character at a time and splits long text into pages that
 * fit the label. It offers three modes: a plain message, a yes/no choice, and a story teller with
 * four options. Start finds the labels and buttons, hides every choice, shrinks the board to zero,
 * binds each button to a method by name and disables the board after two seconds. Each show method
 * resets the choices, positions the board, stores the callback object, pages the text into
 * textList and types the first page. nextText types the next page or, when none are left, slides
 * up the story options or hides the board.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextBoard : Singleton<TextBoard> {

    /// <summary>
    /// Pages still waiting to be typed; each page is removed from the list when it starts typing.
    /// </summary>
    private List<string> textList;

    private UILabel InfoCharTitle;
    private UILabel InfoTextSpace;
    private UITexture YesTexture, NoTexture;
    private UILabel YesText, NoText;
    private UITexture Option1Texture, Option2Texture, Option3Texture, Option4Texture;
    private UILabel Option1Text, Option2Text, Option3Text, Option4Text;

    /// <summary>
    /// The raw input for textSpliter, later replaced by the current page.
    /// </summary>
    private string text;
    /// <summary>
    /// The characters of the current page that are not yet typed.
    /// </summary>
    private string untypedText;
    /// <summary>
    /// Methods are called on this object by name: the yes and no functions and
    /// MessageBoardClosedCallback.
    /// </summary>
    private MonoBehaviour TriggerObject;
    private string YesFunctionName;
    private string NoFunctionName;
    /// <summary>
    /// These three positions are reassigned in Start, so values set elsewhere before Start are
    /// lost.
    /// </summary>
    public Vector3 positionWithoutOptions;
    public Vector3 positionWithOptions;
    public Vector3 positionWithTwoOptions;
    private StoryTellerStruct storyTellerData;
    private bool isStoryTellerMode;

	// Use this for initialization
	void Start () {
        InfoCharTitle = transform.FindChild("InfoCharTitle").GetComponent<UILabel>();
        InfoTextSpace = transform.FindChild("InfoTextSpace").GetComponent<UILabel>();

        YesTexture = transform.FindChild("Yes").GetComponent<UITexture>();
        YesText = YesTexture.transform.FindChild("YesText").GetComponent<UILabel>();

        NoTexture = transform.FindChild("No").GetComponent<UITexture>();
        NoText = NoTexture.transform.FindChild("NoText").GetComponent<UILabel>();

        Option1Texture = transform.FindChild("Option_1").GetComponent<UITexture>();
        Option1Text = Option1Texture.transform.FindChild("Text").GetComponent<UILabel>();

        Option2Texture = transform.FindChild("Option_2").GetComponent<UITexture>();
        Option2Text = Option2Texture.transform.FindChild("Text").GetComponent<UILabel>();

        Option3Texture = transform.FindChild("Option_3").GetComponent<UITexture>();
        Option3Text = Option3Texture.transform.FindChild("Text").GetComponent<UILabel>();

        Option4Texture = transform.FindChild("Option_4").GetComponent<UITexture>();
        Option4Text = Option4Texture.transform.FindChild("Text").GetComponent<UILabel>();

        YesTexture.gameObject.SetActive(false);
        NoTexture.gameObject.SetActive(false);
        Option1Texture.gameObject.SetActive(false);
        Option2Texture.gameObject.SetActive(false);
        Option3Texture.gameObject.SetActive(false);
        Option4Texture.gameObject.SetActive(false);

        // Starts the board at zero scale; the show methods punch it back up to full size.
        iTween.ScaleTo(gameObject, Vector3.zero, 0.01f);

        UIButton tempButton = transform.FindChild("TextBoardTexture").gameObject.transform.GetOrAddComponent<UIButton>();
        // The delegates call methods by their string names, so renaming nextText or the click
        // handlers breaks the binding. With oneShot off, each delegate stays after its first
        // click.
        EventDelegate tempEventDelegate = new EventDelegate(TextBoard.Instance, "nextText");
        tempEventDelegate.oneShot = false;
        tempButton.onClick.Add(tempEventDelegate);
        tempButton.isEnabled = true;

        tempButton = transform.FindChild("Yes").gameObject.transform.GetOrAddComponent<UIButton>();
        tempEventDelegate = new EventDelegate(TextBoard.Instance, "yesClicked");
        tempEventDelegate.oneShot = false;
        tempButton.onClick.Add(tempEventDelegate);
        tempButton.isEnabled = true;

        tempButton = transform.FindChild("No").gameObject.transform.GetOrAddComponent<UIButton>();
        tempEventDelegate = new EventDelegate(TextBoard.Instance, "NoClicked");
        tempEventDelegate.oneShot = false;
        tempButton.onClick.Add(tempEventDelegate);
        tempButton.isEnabled = true;

        tempButton = transform.FindChild("Option_1").gameObject.transform.GetOrAddComponent<UIButton>();
        tempEventDelegate = new EventDelegate(TextBoard.Instance, "optionOneClicked");
        tempEventDelegate.oneShot = false;
        tempButton.onClick.Add(tempEventDelegate);
        tempButton.isEnabled = true;

        tempButton = transform.FindChild("Option_2").gameObject.transform.GetOrAddComponent<UIButton>();
        tempEventDelegate = new EventDelegate(TextBoard.Instance, "optionTwoClicked");
        tempEventDelegate.oneShot = false;
        tempButton.onClick.Add(tempEventDelegate);
        tempButton.isEnabled = true;

		tempButton = transform.FindChild("Option_3").gameObject.transform.GetOrAddComponent<UIButton>();
        tempEventDelegate = new EventDelegate(TextBoard.Instance, "optionThreeClicked");
        tempEventDelegate.oneShot = false;
        tempButton.onClick.Add(tempEventDelegate);
        tempButton.isEnabled = true;

        tempButton = transform.FindChild("Option_4").gameObject.transform.GetOrAddComponent<UIButton>();
        tempEventDelegate = new EventDelegate(TextBoard.Instance, "optionFourClicked");
        tempEventDelegate.oneShot = false;
        tempButton.onClick.Add(tempEventDelegate);
        tempButton.isEnabled = true;

        // The show methods cancel this pending call, so a board shown within the first two seconds
        // is not switched off.
        Invoke("DisableTextBoard", 2f);

        positionWithOptions = new Vector3(0, -31, 0);
        positionWithTwoOptions = new Vector3(0, -192, 0);
        positionWithoutOptions = new Vector3(0, -345, 0);

    }

    public void DisableTextBoard()
    {
        gameObject.SetActive(false);
    }

    public void EnableTextBoard()
    {
        gameObject.SetActive(true);
    }

    public void yesClicked()
    {
        ButtonPop.popGameObjectAsButton(YesTexture.gameObject, 1.2f);
        SoundEffectsController.Instance.playSoundEffectOneShot("button");
        Debug.Log("Text Board Function: yesClicked");
        // Calls the method named YesFunctionName on the object given to showOptionsTextBoard.
        // NoClicked does the same with NoFunctionName.
        TriggerObject.Invoke(YesFunctionName, 0);
    }

    public void NoClicked()
    {
        ButtonPop.popGameObjectAsButton(NoTexture.gameObject, 1.2f);
        SoundEffectsController.Instance.playSoundEffectOneShot("button");
        Debug.Log("Text Board Function: noClicked");
        TriggerObject.Invoke(NoFunctionName, 0);
    }

    private void textSequenceAnimation() {
        // Typing one character per step; each step schedules the next until untypedText is empty. A page
        // started while another is still typing cancels its pending step, so one chain types.
        CancelInvoke("textSequenceAnimation");
        if(untypedText.Length > 0) {
            // The sound is throttled with a 0.05 allowance, so quick typing does not play it on
            // every character.
            SoundEffectsController.Instance.playSoundEffectOneShotIfAllowancePassedSinceLastPlayed("dialog_text_typing", 0.05f);
            InfoTextSpace.text += untypedText[0];
            untypedText = untypedText.Substring(1);
            if(untypedText.Length > 0) {
                // Example: for the page "Hi", the first step types "H" and schedules one more
                // step, which types "i" and schedules nothing because untypedText is empty.
                Invoke("textSequenceAnimation", 0.003f);
            }
        }
    }

    /// <summary>
    /// Bound to clicks on the board and to the action button. In story mode, once the pages run
    /// out, the board slides to positionWithOptions, touch is turned off and the cursor items
    /// refresh one second later. Touch comes back when an option is clicked.
    /// </summary>
    public void nextText() {
        Debug.Log("nextText");
        if(textList.Count > 0) {
            text = textList[0];
            untypedText = text;
            textList.RemoveAt(0);
            InfoTextSpace.text = string.Empty;
            textSequenceAnimation();
        } else if(isStoryTellerMode == true) {
            iTween.Stop(gameObject);
            iTween.easeOutExpoMovingEffect(gameObject, positionWithOptions, 0.5f);

            CursorController.Instance.Invoke("refreshCursorableItems", 1);
            InputController.Instance.isTouchEnabled = false;
        } else {
            hideTextBoard();
        }
    }

    /// <summary>
    /// The shrink takes 0.2 seconds and the disable happens at 0.5 seconds, so the animation ends
    /// before the object switches off. The close callback runs before TriggerObject is cleared, and
    /// the in-game menu returns one second later.
    /// </summary>
    public void hideTextBoard()
    {
        ActionButton.Instance.cleanUpActionButtonTarget(this);
        SoundEffectsController.Instance.playSoundEffectOneShot("menu_close");
        Invoke("DisableTextBoard", .5f);
        iTween.ScaleTo(gameObject, Vector3.zero, 0.2f);

        if(TriggerObject != null){
            TriggerObject.Invoke("MessageBoardClosedCallback", 0);
        }

        TriggerObject = null;

        NGUIManager.Instance.Invoke("showInGameMenu", 1f);
        CursorController.Instance.deactivateCurser();
    }

    /// <summary>
    /// textSpliter reads the text field, so text must be set before it is called. It always returns
    /// at least one page, so textList[0] exists.
    /// </summary>
    public void showTextBoard(string pTitle, string pText, MonoBehaviour pTriggerCallbackObject=null)
    {
        connectToActionButton();
        OnScreenInstructions.Instance.hideInstructionsLable();
        SoundEffectsController.Instance.playSoundEffectOneShot("menu_open");
        isStoryTellerMode = false;
        YesTexture.gameObject.SetActive(false);
        NoTexture.gameObject.SetActive(false);
        Option1Texture.gameObject.SetActive(false);
        Option2Texture.gameObject.SetActive(false);
        Option3Texture.gameObject.SetActive(false);
        Option4Texture.gameObject.SetActive(false);
        transform.localPosition = positionWithoutOptions;
        // Cancels any pending DisableTextBoard, such as the one from Start or from an earlier
        // hide, so the board shown here is not switched off.
        CancelInvoke("DisableTextBoard");
        EnableTextBoard();
        TriggerObject = pTriggerCallbackObject;
        InfoCharTitle.text = pTitle;
        text = pText;
        textList = textSpliter();
        text = textList[0];
        untypedText = text;
        textList.RemoveAt(0);
        InfoTextSpace.text = string.Empty;
        textSequenceAnimation();
        iTween.ScaleToPunch(gameObject, Vector3.one, 0.5f);
        NGUIManager.Instance.hideInGameMenu();
    }

    /// <summary>
    /// Shows both the Yes and No buttons. The two function names are stored here and only invoked
    /// when a button is clicked.
    /// </summary>
    public void showOptionsTextBoard(string pTitle, string pText, MonoBehaviour pTriggerObject, string pYesText, string pYesFunctionName, string pNoText, string pNoFunctionName)
    {
        connectToActionButton();
        OnScreenInstructions.Instance.hideInstructionsLable();
        SoundEffectsController.Instance.playSoundEffectOneShot("menu_open");
        isStoryTellerMode = false;
        YesTexture.gameObject.SetActive(true);
        NoTexture.gameObject.SetActive(true);
        Option1Texture.gameObject.SetActive(false);
        Option2Texture.gameObject.SetActive(false);
        Option3Texture.gameObject.SetActive(false);
        Option4Texture.gameObject.SetActive(false);
        transform.localPosition = positionWithTwoOptions;
        CancelInvoke("DisableTextBoard");
        EnableTextBoard();
        YesText.text = pYesText;
        NoText.text = pNoText;
        TriggerObject = pTriggerObject;
        YesFunctionName = pYesFunctionName;
        NoFunctionName = pNoFunctionName;
        InfoCharTitle.text = pTitle;
        text = pText;
        textList = textSpliter();
        text = textList[0];
        untypedText = text;
        textList.RemoveAt(0);
        InfoTextSpace.text = string.Empty;
        textSequenceAnimation();
        iTween.ScaleToPunch(gameObject, Vector3.one, 0.5f);
        NGUIManager.Instance.hideInGameMenu();
        CursorController.Instance.Invoke("refreshCursorableItems", 1);
    }

    /// <summary>
    /// The board first sits at positionWithoutOptions while the main dialog types. The four options
    /// come into view only after nextText runs out of pages and slides the board to
    /// positionWithOptions.
    /// </summary>
    public void showStoryTellerTextboard(StoryTellerStruct pStoryTellerData, MonoBehaviour pTriggerCallbackObject=null) {
        connectToActionButton();
        OnScreenInstructions.Instance.hideInstructionsLable();
        SoundEffectsController.Instance.playSoundEffectOneShot("menu_open");
        isStoryTellerMode = true;
        YesTexture.gameObject.SetActive(false);
        NoTexture.gameObject.SetActive(false);
        Option1Texture.gameObject.SetActive(true);
        Option2Texture.gameObject.SetActive(true);
        Option3Texture.gameObject.SetActive(true);
        Option4Texture.gameObject.SetActive(true);
        TriggerObject = pTriggerCallbackObject;
        transform.localPosition = positionWithoutOptions;
        CancelInvoke("DisableTextBoard");
        EnableTextBoard();
        InfoCharTitle.text = string.Empty;
        storyTellerData = pStoryTellerData;
        text = storyTellerData.mainDialog;
        textList = textSpliter();
        text = textList[0];
        untypedText = text;
        textList.RemoveAt(0);
        InfoTextSpace.text = string.Empty;
        textSequenceAnimation();

        // The title was cleared above and is filled here from characterBlender once typing has
        // started. The fourth option always has fixed closing text.
        InfoCharTitle.text = storyTellerData.characterBlender;
        Option1Text.text = storyTellerData.firstQ;
        Option2Text.text = storyTellerData.secondQ;
        Option3Text.text = storyTellerData.thirdQ;
        Option4Text.text = "That's all, thank you.";

        iTween.ScaleToPunch(gameObject, Vector3.one, 0.5f);
        NGUIManager.Instance.hideInGameMenu();
    }

    /// <summary>
    /// Slides the board back down and types the first answer as new pages. When those pages run
    /// out, nextText slides the options up again, so the questions repeat until option four ends
    /// the dialog. Options two and three follow the same steps with their own answers.
    /// </summary>
    public void optionOneClicked() {
        ButtonPop.popGameObjectAsButton(Option1Texture.gameObject, 1.2f);
        SoundEffectsController.Instance.playSoundEffectOneShot("button");

        iTween.Stop(gameObject);
        iTween.easeOutExpoMovingEffect(gameObject, positionWithoutOptions, 0.5f);

        text = storyTellerData.firstA;
        textList = textSpliter();
        text = textList[0];
        untypedText = text;
        textList.RemoveAt(0);
        InfoTextSpace.text = string.Empty;
        textSequenceAnimation();

        CursorController.Instance.deactivateCurser();
        InputController.Instance.isTouchEnabled = true;
    }
    public void optionTwoClicked() {
        ButtonPop.popGameObjectAsButton(Option2Texture.gameObject, 1.2f);
        SoundEffectsController.Instance.playSoundEffectOneShot("button");

        iTween.Stop(gameObject);
        iTween.easeOutExpoMovingEffect(gameObject, positionWithoutOptions, 0.5f);

        text = storyTellerData.secondA;
        textList = textSpliter();
        text = textList[0];
        untypedText = text;
        textList.RemoveAt(0);
        InfoTextSpace.text = string.Empty;
        textSequenceAnimation();

        CursorController.Instance.deactivateCurser();
        InputController.Instance.isTouchEnabled = true;
    }
	public void optionThreeClicked() {
        ButtonPop.popGameObjectAsButton(Option3Texture.gameObject, 1.2f);
        SoundEffectsController.Instance.playSoundEffectOneShot("button");
        
        iTween.Stop(gameObject);
        iTween.easeOutExpoMovingEffect(gameObject, positionWithoutOptions, 0.5f);

        text = storyTellerData.thirdA;
        textList = textSpliter();
        text = textList[0];
        untypedText = text;
        textList.RemoveAt(0);
        InfoTextSpace.text = string.Empty;
        textSequenceAnimation();

        CursorController.Instance.deactivateCurser();
        InputController.Instance.isTouchEnabled = true;

    }

    /// <summary>
    /// Restores touch and cursor state before hideTextBoard, because this path never goes through
    /// nextText's end-of-pages branch.
    /// </summary>
    public void optionFourClicked() {
        ButtonPop.popGameObjectAsButton(Option4Texture.gameObject, 1.2f);
        SoundEffectsController.Instance.playSoundEffectOneShot("button");

        CursorController.Instance.deactivateCurser();
        InputController.Instance.isTouchEnabled = true;

		hideTextBoard ();
    }

    /// <summary>
    /// Types pText as a single page, with no splitting and no change to textList.
    /// </summary>
    private void showTextAnimationWithoutSplit(string pText) {
        connectToActionButton();
        InfoTextSpace.text = string.Empty;
        untypedText = pText;
        textSequenceAnimation();
    }

    /// <summary>
    /// Greedy paging: the text is split on single spaces, and each word joins the current page if
    /// the page, the word and the padding " some extra letters" together measure shorter than the
    /// label's height. Otherwise the page ends with " ..." and the word starts a new page. The
    /// padding makes the test stricter than the page's real text. Split always returns at least one
    /// string, so the result is never empty, and empty text gives one empty page.
    /// </summary>
    private List<string> textSpliter()
    {
        List<string> tNewList = new List<string>();
        string[] tStrings = text.Split(' ');

        //Adding the first String
        tNewList.Add(tStrings[0]);

        string tOneStep = string.Empty;


        //Spliting long texts to more then one string
        for (int i = 1; i < tStrings.Length; i++)
        {
            tOneStep = " " + tStrings[i];
            string tTempString = tNewList[tNewList.Count -1] + tOneStep + " some extra letters";

            // Loads this label's font and size settings into NGUIText, which CalculatePrintedSize
            // uses for its measurement.
            this.InfoTextSpace.UpdateNGUIText();
            Vector2 size = NGUIText.CalculatePrintedSize(tTempString);


             if (size.y < this.InfoTextSpace.height)
             {
                 tNewList[tNewList.Count - 1] += " " + tStrings[i];

             }
             else
             {
                 // A single word taller than the label still gets a page of its own, because a new
                 // page is never measured before the word is added.
                 tNewList[tNewList.Count - 1] += " ...";

                 tNewList.Add(tStrings[i]);
             }
        }
        return tNewList;

    }

    private void connectToActionButton() {
        // Points the shared action button at nextText with the label "Hide". hideTextBoard
        // releases it again through cleanUpActionButtonTarget.
        ActionButton.Instance.setUpActionButtonForTarget(this, "nextText", "Hide");
    }


}
