/*
 * Keeps game progress and settings in two XML documents under the application's persistent data
 * folder: one file per save slot, named from xmlFileName plus the slot name, and one shared
 * setting_data.xml. Start loads or creates the settings document. loadGameSave must run before any
 * save-slot accessor, because those accessors read and write through rootnode and
 * GameSaveFilePath. Simple values live in child elements of the data root, keyed by name, with the
 * value in a value attribute. getDataAttr adds a missing element holding the default, and
 * setDataAttr writes the value and then saves the whole file. Hero order, summoner slots and
 * battle items use their own nested elements, each with several attributes.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System;
using System.Globalization;

/// <summary>
/// Holds both XML documents in memory for the session. Public getters read from memory, while
/// setters and several getters also rewrite the matching file on disk.
/// </summary>
public class SharedStorage : Singleton<SharedStorage> {

	/// <summary>
	/// These suffixes and key names are joined with ids and caller strings to form XML element
	/// names, so every composed key must be a valid element name.
	/// </summary>
	const string TutrialState= "_tutrial_state";
    const string HeroPurchasedState = "_purchased_state";
	const string GiftObtainedState = "_obtained_state";
	const string playerNameKey = "player_name";
    const string level_extension = "_level";
    const string purchased_extension = "_purchased";	
	const string hp_extension = "_Hp";
	const string mp_extension = "_Mp";	
	const string xp_extension = "_Xp";
    const string lvl_extension = "_Lvl";
	const string goldAmountKey = "current_gold_amount";
    const string rollState = "roll_state";
    const string spellItemKey = "spell_item_";
	const string checkPointKey = "check_point_key";
	const string checkPointPOSKey = "check_point_pos_3";
	const string gamePlayTotalMinutes = "total_gameplay_minutes_key";
    const string gamePlayOnlineTotal = "total_online_games_key";
    const string gamePlayOnlineTotalWins = "total_online_game_wins_key";
    const string gamePlayOfflineTotal = "total_offline_games_key";
    const string gamePlayOfflineTotalWins = "total_offline_game_wins_key";
    const string gamePlayTotalKilledEnemies = "total_enemies_killed_key";
    const string gamePlayTotalAchivementsCompleted = "total_completed_achivements_key";
    const string gamePlayTotalHerosAcquired = "total_heros_acquired_key";
    const string gamePlayTotalDistance = "total_distance_key";

    const string graphicsQualitySetting = "graphics_quality_setting";
	const string gameMusicKey = "game_music_volume";
	const string gameSoundKey = "game_sound_volume";

    /// <summary>
    /// Public prefix for slot files; slot name "2" gives game_data_2.xml.
    /// </summary>
    public const string xmlFileName = "game_data_";
	const string gameEventKey = "game_event_key";
	const string gameSubEventKey = "game_sub_event_key";

    /// <summary>
    /// Scratch reference reused by getDataAttr and setDataAttr. It holds the element of the last
    /// key touched and carries no meaning between calls.
    /// </summary>
    XmlElement mynode;
    /// <summary>
    /// Root data element of the active save slot; it stays null until loadGameSave or
    /// loadFileFromText runs.
    /// </summary>
    XmlElement rootnode;
    string GameSaveFilePath;

    /// <summary>
    /// Settings counterparts of mynode and rootnode, used only by getSettingDataAttr and
    /// setSettingDataAttr.
    /// </summary>
    XmlElement mynodeSetting;
    XmlElement rootnodeSetting;
    string GameSettingSaveFilePath;

    /// <summary>
    /// Two separate documents, so switching save slots never touches settings or stored
    /// credentials.
    /// </summary>
    XmlDocument xmldoc = new XmlDocument();
    XmlDocument xmlSettingDoc = new XmlDocument();

    /// <summary>
    /// Slot file name built by loadGameSave or resetSaveFile, for example game_data_A.xml.
    /// </summary>
    public string selectedSaveFileName;

    protected SharedStorage () {}

    void Start()
    {
        // The settings path does not depend on any save slot, so settings load once here and
        // survive slot changes.
        GameSettingSaveFilePath = Application.persistentDataPath + "/" + "setting_data.xml";
        Debug.Log("Application savefile path is " + GameSettingSaveFilePath);
        // A null resolver stops the parser from fetching external DTDs or entities that the file
        // references.
        xmlSettingDoc.XmlResolver = null;
        // A missing file, or one of five characters or fewer, is treated as empty. Load is
        // skipped, because it would throw on empty content, and a fresh root is built instead.
        if (System.IO.File.Exists(GameSettingSaveFilePath) && System.IO.File.ReadAllText(GameSettingSaveFilePath).Length > 5)
        {
            xmlSettingDoc.Load(GameSettingSaveFilePath);
        }
        // The indexer returns the first child element named data, or null when the document is
        // empty.
        rootnodeSetting = xmlSettingDoc["data"];
        if (rootnodeSetting == null)
        {
            rootnodeSetting = xmlSettingDoc.CreateNode(XmlNodeType.Element, "data", null) as XmlElement;
            xmlSettingDoc.AppendChild(rootnodeSetting);
        }
    }

    /// <summary>
    /// Switches the active slot. It clears the in-memory save, points GameSaveFilePath at
    /// game_data_&lt;slot&gt;.xml, and loads that file or starts an empty data root. Every later
    /// Save call in the slot accessors writes to the path set here.
    /// </summary>
    public void loadGameSave(string gameSlotName)
    {
		// RemoveAll drops the previous slot's nodes, so a slot with no usable file starts empty
		// instead of inheriting them.
		xmldoc.RemoveAll();
		xmldoc.XmlResolver = null;
		selectedSaveFileName=xmlFileName + gameSlotName + ".xml";
		GameSaveFilePath = Application.persistentDataPath + "/" + selectedSaveFileName;
		Debug.Log("Application savefile path is "+GameSaveFilePath);
		if (System.IO.File.Exists(GameSaveFilePath) && System.IO.File.ReadAllText(GameSaveFilePath).Length > 5)
		{
			xmldoc.Load (GameSaveFilePath);
		} 
		// Same root handling as Start: use the loaded data element or create and append one.
		rootnode=xmldoc ["data"];
		if (rootnode==null)
		{
			rootnode=xmldoc.CreateNode(XmlNodeType.Element, "data", null) as XmlElement;
			xmldoc.AppendChild(rootnode);
		}
    }


    /// <summary>
    /// Deletes the slot's file when it exists. It also sets GameSaveFilePath and
    /// selectedSaveFileName to that slot. Only the file is removed; xmldoc and rootnode keep
    /// whatever was loaded before.
    /// </summary>
    public void resetSaveFile(string gameSlotName)
    {
        selectedSaveFileName = xmlFileName + gameSlotName + ".xml";
        GameSaveFilePath = Application.persistentDataPath + "/" + selectedSaveFileName;
        Debug.Log("Application savefile path is " + GameSaveFilePath);

        if (System.IO.File.Exists(GameSaveFilePath))
        {
            bool canWrite;
            // OpenWrite probes write access. The using block disposes the stream before Delete, so
            // the file is not held open when it is removed.
            using (System.IO.FileStream stream = System.IO.File.OpenWrite(GameSaveFilePath))
            {
                canWrite = stream.CanWrite;
            }

            if(canWrite)
            {
                System.IO.File.Delete(GameSaveFilePath);
            }
            else
            {
                // Shown instead of deleting when the opened stream reports it cannot write.
                Singleton<WarningsPopup>.Instance.showWarningMessageBoard("Unable to delete file");
            }
        }
    }

	/// <summary>
	/// Replaces the active save with the given XML text, ensures a data root and writes the result
	/// to GameSaveFilePath. A slot must already be selected by loadGameSave or resetSaveFile.
	/// Malformed text makes LoadXml throw before anything is saved.
	/// </summary>
	public void loadFileFromText(string fileText)
    {
        xmldoc.XmlResolver = null;
        xmldoc.LoadXml(fileText);
        rootnode = xmldoc["data"];
        if (rootnode == null)
        {
            rootnode = xmldoc.CreateNode(XmlNodeType.Element, "data", null) as XmlElement;
            xmldoc.AppendChild(rootnode);
        }
        xmldoc.Save(GameSaveFilePath);

    }

    /// <summary>
    /// Returns the whole active save as one XML string. loadFileFromText accepts the same form, so
    /// the two methods carry a slot out and back in.
    /// </summary>
    public string getFileXML()
    {
        return xmldoc.OuterXml;
    }

    #region XML File Functions

    /// <summary>
    /// Reads the value attribute of the element named key under the data root. A missing element is
    /// created holding defaultVal, so the default is returned and becomes part of the document. It
    /// reaches disk only on the next save of the slot.
    /// </summary>
    string getDataAttr(string key, string defaultVal)
    {
        mynode = rootnode[key];

        if (mynode == null)
        {
            mynode = xmldoc.CreateNode(XmlNodeType.Element, key, null) as XmlElement;
            rootnode.AppendChild(mynode);
            mynode.SetAttribute("value", defaultVal);
        }

        return mynode.GetAttribute("value");
    }

    /// <summary>
    /// Creates the element if needed, stores val and saves the whole slot file, so each setter call
    /// costs a full file write.
    /// </summary>
    void setDataAttr(string key, string val)
    {
        mynode = rootnode[key];

        if (mynode == null)
        {
            mynode = xmldoc.CreateNode(XmlNodeType.Element, key, null) as XmlElement;
            rootnode.AppendChild(mynode);
        }

        mynode.SetAttribute("value", val);
        xmldoc.Save(GameSaveFilePath);

    }

    #endregion

    //Player Name 
    public void setPlayerName(int playerName)
    {
		// Stored as text; getPlayerName parses it back as an int.
		setDataAttr(playerNameKey, playerName.ToString() );
    }
    
    public int getPlayerName()
    {
		// Returns -1 until a value is stored.
		return int.Parse( getDataAttr(playerNameKey, "-1") );
    }

    /// <summary>
    /// Credentials go to the settings file rather than the slot, so they survive slot switches. The
    /// password entry is written as an empty string regardless of the password argument, so
    /// getPlayerPassword returns empty after this call.
    /// </summary>
    public void setUserCredintials(string username, string password, string token, int loginType)
    {
        setSettingDataAttr("player_username", username);
        setSettingDataAttr("player_password", string.Empty);
        setSettingDataAttr("player_logintoken", token);
        setSettingDataAttr("player_logintype", loginType.ToString());
    }
    
    public string getPlayerUsername()
    {
        return getSettingDataAttr("player_username", string.Empty);
    }

    public string getPlayerPassword()
    {
        return getSettingDataAttr("player_password", string.Empty);
    }

    public string getPlayerLoginToken()
    {
        return getSettingDataAttr("player_logintoken", string.Empty);
    }

    public int getPlayerLoginType()
    {
        // Login type is parsed as an int and is 0 until set.
        return int.Parse(getSettingDataAttr("player_logintype", "0"));
    }

    public void setPlayerLevel(int playerID, int level)
    {
        // Player id 3 gives the key player_3_level.
        setDataAttr("player_" + playerID+ level_extension, level.ToString());
    }
    
    public int getPlayerLevel(int playerID)
    {
        // A player level reads 1 until one is stored.
        return int.Parse(  getDataAttr("player_" + playerID+ level_extension, "1") );
    }
    
    //Tutorial
	public bool isTutrialCompleted(string tutName)
	{
		bool defaultVal = false;
		// bool.ToString gives False, which bool.Parse accepts back, so an unset tutorial reads
		// false. Tutorial name intro uses the key intro_tutrial_state.
		return bool.Parse(  getDataAttr(tutName+TutrialState, defaultVal.ToString()) );
	}
	
	public void setTutorialCompleted(string tutName,bool val = true)
	{
		setDataAttr(tutName+TutrialState,val.ToString());
	}

    public bool isUpgradePurchased(string upgradeName)
    {
        bool defaultVal = false;
        // Upgrade name shield uses the key shield_upgrade_item, which is false until set.
        return bool.Parse(getDataAttr(upgradeName + "_upgrade_item", defaultVal.ToString()));
    }

    public void setUpgradePurchased(string upgradeName, bool val = true)
    {
        setDataAttr(upgradeName + "_upgrade_item", val.ToString());
    }

	public void setSpellItem(int spellSlot, int spellID)
	{
		// Slot 0 uses spell_item_0; the value is the spell id as text.
		setDataAttr(spellItemKey+spellSlot.ToString(), spellID.ToString());
	}
	
	public int getSpellAtSlot(int slotNumber)
	{
		int notSet = -1;
		// An empty slot reads -1.
		return int.Parse ( getDataAttr(spellItemKey+slotNumber.ToString(),notSet.ToString()) );
	}


	public bool isHeroPurchased(int playerID)
	{
        bool defaultVal = false;
        // Hero 1 defaults to purchased and every other id to not purchased, until a value is
        // stored for that id.
        if (playerID == 1)
        {
            defaultVal = true;
        }
         
		return bool.Parse(  getDataAttr("player_" + playerID+ purchased_extension, defaultVal.ToString()) );
	}

	public void setHeroToPurchased(int playerID, bool val=true)
	{
		setDataAttr("player_" + playerID+ purchased_extension, val.ToString());
	}

    public bool isPackagePurchased(string packageID)
    {
        bool defaultVal = false;
        // Package id gold uses the key package_gold_purchased.
        return bool.Parse(getDataAttr("package_" + packageID + purchased_extension, defaultVal.ToString()));
    }

    public void setPackagePurchased(string packageID, bool val = true)
    {
        setDataAttr("package_" + packageID + purchased_extension, val.ToString());
    }
    
    //Player HP
    public float getHeroHP(int playerID)
    {
		// Per-hero HP key, for example player_2_Hp, defaulting to 100. The value is written and
		// parsed with the current culture, unlike the checkpoint position.
		return float.Parse( getDataAttr("player_" + playerID+ hp_extension, "100") );
    }
    
    public void setHeroHP(int playerID, float pHP)
    {
		setDataAttr("player_" + playerID+ hp_extension, pHP.ToString());
    }

	//Player MP
	public float getHeroMP(int playerID)
	{
		// Per-hero MP, default 100, stored the same way as HP.
		return float.Parse( getDataAttr("player_" + playerID+ mp_extension, "100") );
	}
		    
	public void setHeroMP(int playerID, float pMP)
	{
		setDataAttr("player_" + playerID+ mp_extension, pMP.ToString());
	}

	//Player XP
	public float getHeroXP(int playerID)
	{
		// Per-hero XP starts at 0.
		return float.Parse( getDataAttr("player_" + playerID+ xp_extension, "0") );
	}
		    
	public void setHeroXP(int playerID, float pXP)
	{
		setDataAttr("player_" + playerID+ xp_extension, pXP.ToString());
	}

    //Player LVL
    public int getHeroLevel(int playerID)
    {
        // Uses the _Lvl suffix, a separate entry from getPlayerLevel's _level suffix, so the two
        // levels are stored independently.
        return int.Parse(getDataAttr("player_" + playerID + lvl_extension, "1"));
    }

    public void setHeroLevel(int playerID, int pLevel)
    {
        setDataAttr("player_" + playerID + lvl_extension, pLevel.ToString());
    }

	// gift chance IDs
	public bool isGiftObtained(int giftID)
	{
		// Gift id 4 uses gift_4_obtained_state. It reads False until setGiftToObtained writes
		// True, and nothing here writes False back.
		return bool.Parse(  getDataAttr("gift_" + giftID+ GiftObtainedState, "False") );
	}
	
	public void setGiftToObtained(int giftID)
	{
		setDataAttr("gift_" + giftID+ GiftObtainedState, "True");
	}
    
    //Player HP
	public float getPlayerHP()
	{
		// Slot-wide HP under player_Hp, separate from the per-hero player_<id>_Hp entries. It
		// reads 999999 until set.
		return float.Parse( getDataAttr("player_Hp", "999999") );
	}
	
	public void setPlayerHP(float pHP)
	{
		setDataAttr("player_Hp", pHP.ToString());
	}
	
	//Player MP
	public float getPlayerMP()
	{
		// Slot-wide MP under player_Mp, with the same 999999 default.
		return float.Parse( getDataAttr("player_Mp", "999999") );
	}
	
	public void setPlayerMP(float pMP)
	{
		setDataAttr("player_Mp", pMP.ToString());
	}
    
    public int getCurrentRollState()
    {
        // Roll state is an int that reads 0 until set.
        return int.Parse(getDataAttr(rollState, "0"));
    }
    
    public void setCurrentRollState(int state)
    {
        setDataAttr(rollState, state.ToString());
    }
	
	//Gold Amount
	public int getCurrentGold()
	{
		// Gold reads 0 until set.
		return int.Parse( getDataAttr(goldAmountKey, "0") );
	}
	
	public void increaseGoldBy(int amount)
	{
		// Read, modify, write: the stored total is parsed, the amount is added and the sum is
		// saved. A negative amount lowers the total.
		int total= getCurrentGold() + amount;
		setDataAttr(goldAmountKey, total.ToString());
	}
	
	public void decreaseGoldBy(float amount)
	{
		// FloorToInt rounds down, so 12.7 removes 12 gold.
		decreaseGoldBy(Mathf.FloorToInt(amount));
	}
	
	public void decreaseGoldBy(int amount)
	{
		
		int total= getCurrentGold() - amount;
		setDataAttr(goldAmountKey, total.ToString());
	}

    public void setCombatZoneLastPlayMinute(string combatZoneKey, int p_minute)
    {
        // The caller's key is used directly as the element name.
        setDataAttr(combatZoneKey, p_minute.ToString());
    }

    public int getCombatZoneLastPlayMinute(string combatZoneKey)
    {
        // Returns -4000, and stores it, when the zone key has no entry.
        return int.Parse(getDataAttr(combatZoneKey, "-4000"));
    }
    //disable a chestBox
    public void setChestBoxDisable(string chestBoxKey)
    {
        // Writes False; no method here writes True back to the key.
        setDataAttr(chestBoxKey, "False");
    }
    
    public bool isChestBoxEnabled(string chestBoxKey)
    {
        // A chest key that was never disabled reads true.
        return bool.Parse(getDataAttr(chestBoxKey, "True"));
    }
    
    public bool isItemEnabled(string itemKey)
    {
        // Reads any key with a True default, so a key disabled through setChestBoxDisable reads
        // false here too.
        return bool.Parse(getDataAttr(itemKey, "True"));
    }

	public void setCheckPoint(string checkPoint)
	{
		setDataAttr(checkPointKey,checkPoint);
	}

	public string getCheckPoint()
	{
		// getFirstCheckPoint runs on every call, even when a checkpoint is stored, because the
		// default argument is evaluated first. Only an unset key stores its result.
		return getDataAttr(checkPointKey,Singleton<GameController>.Instance.getFirstCheckPoint()).ToString();
	}

	public void setCheckPointPOS(Vector3 checkPointPOS)
	{
		// InvariantCulture keeps a dot as the decimal separator, so the commas between components
		// stay unambiguous: (1.5, 2, -3) is stored as 1.5,2,-3.
		string checkPointString = checkPointPOS.x.ToString(CultureInfo.InvariantCulture)+","+checkPointPOS.y.ToString(CultureInfo.InvariantCulture)+","+checkPointPOS.z.ToString(CultureInfo.InvariantCulture);
		setDataAttr(checkPointPOSKey,checkPointString);
	}

	public bool isCheckPointPosRecorded()
	{
		// Checks the element directly, because getDataAttr would create it and make the position
		// look recorded.
		if(rootnode[checkPointPOSKey]==null)
		{
			return false;
		}
		
		return true;
	}

	public Vector3 getCheckPointPOS()
	{
		// Returns the origin without creating the element, so isCheckPointPosRecorded stays false.
		if(rootnode[checkPointPOSKey]==null)
		{
			return new Vector3(0f,0f,0f);
		}

		string posString = getDataAttr(checkPointPOSKey,"0,0,0");
		// Text written by setCheckPointPOS splits into exactly three parts, and each part is
		// parsed with InvariantCulture to match.
		string[] splittedString = posString.Split (',');
		return new Vector3(float.Parse(splittedString[0], CultureInfo.InvariantCulture),float.Parse(splittedString[1], CultureInfo.InvariantCulture),float.Parse(splittedString[2], CultureInfo.InvariantCulture)); 
	}

	/// <summary>
	/// Stores both stage numbers, then cancels any pending gameEventUpdated call and schedules a
	/// new one 0.2 seconds later. Several calls in quick succession therefore produce a single
	/// callback after the last call.
	/// </summary>
	public void setCurrentEvent(EventStage eventNumber)
	{
		setDataAttr(gameEventKey,eventNumber.eventStageNumber.ToString());
		setDataAttr(gameSubEventKey,eventNumber.subEventStageNumber.ToString());
		Singleton<GameController>.Instance.CancelInvoke("gameEventUpdated");
		Singleton<GameController>.Instance.Invoke("gameEventUpdated",0.2f);
	}

	public EventStage getCurrentEvent()
	{
		EventStage currentEvent = new EventStage();
		// Clamped to 1 through the event count plus 1. With 5 events, a stored 9 reads as 6 and a
		// stored 0 reads as 1.
		currentEvent.eventStageNumber = Mathf.Clamp( int.Parse( getDataAttr(gameEventKey,"1") ),1,  Singleton<EventList>.Instance.getEventsCount() +1 );
		// The sub-stage is clamped to 0 through 2. The stored values themselves are not changed by
		// clamping.
		currentEvent.subEventStageNumber = Mathf.Clamp( int.Parse( getDataAttr(gameSubEventKey,"0") ),0,2);
		return currentEvent;
	}

    /// <summary>
    /// Lifetime statistics. Each pair stores an int under its own key and reads 0 until set.
    /// Callers pass the new total; nothing is accumulated here.
    /// </summary>
    public void setgamePlayTotalMinutes(int totalMinutes)
    {
        setDataAttr(gamePlayTotalMinutes, totalMinutes.ToString());
    }

    public int getgamePlayTotalMinutes()
    {
        return int.Parse(getDataAttr(gamePlayTotalMinutes, "0"));
    }

    public void setgamePlayOnlineTotal(int totalGames)
    {
        setDataAttr(gamePlayOnlineTotal, totalGames.ToString());
    }

    public int getgamePlayOnlineTotal()
    {
        return int.Parse(getDataAttr(gamePlayOnlineTotal, "0"));
    }

    public void setgamePlayOnlineTotalWins(int totalWins)
    {
        setDataAttr(gamePlayOnlineTotalWins, totalWins.ToString());
    }

    public int getgamePlayOnlineTotalWins()
    {
        return int.Parse(getDataAttr(gamePlayOnlineTotalWins, "0"));
    }

    public void setgamePlayOfflineTotal(int totalGames)
    {
        setDataAttr(gamePlayOfflineTotal, totalGames.ToString());
    }

    public int getgamePlayOfflineTotal()
    {
        return int.Parse(getDataAttr(gamePlayOfflineTotal, "0"));
    }

    public void setgamePlayOfflineTotalWins(int totalWins)
    {
        setDataAttr(gamePlayOfflineTotalWins, totalWins.ToString());
    }

    public int getgamePlayOfflineTotalWins()
    {
        return int.Parse(getDataAttr(gamePlayOfflineTotalWins, "0"));
    }


    public void setgamePlayTotalKilledEnemies(int totalKilledEnemies)
    {
        setDataAttr(gamePlayTotalKilledEnemies, totalKilledEnemies.ToString());
    }

    public int getgamePlayTotalKilledEnemies()
    {
        return int.Parse(getDataAttr(gamePlayTotalKilledEnemies, "0"));
    }

    public void setgamePlayTotalAchivementsCompleted(int totalAchivementsCompleted)
    {
        setDataAttr(gamePlayTotalAchivementsCompleted, totalAchivementsCompleted.ToString());
    }

    public int getgamePlayTotalAchivementsCompleted()
    {
        return int.Parse(getDataAttr(gamePlayTotalAchivementsCompleted, "0"));
    }

    public void setgamePlayTotalHerosAcquired(int totalHeros)
    {
        setDataAttr(gamePlayTotalHerosAcquired, totalHeros.ToString());
    }

    public int getgamePlayTotalHerosAcquired()
    {
        return int.Parse(getDataAttr(gamePlayTotalHerosAcquired, "0"));
    }
    public void setgamePlayTotalDistance(int totalDistance)
    {
        setDataAttr(gamePlayTotalDistance, totalDistance.ToString());
    }

    public int getgamePlayTotalDistance()
    {
        return int.Parse(getDataAttr(gamePlayTotalDistance, "0"));
    }

    public void setMainBoxLocation(string boxLocationKey, string location)
    {
        // location is already a string, so ToString returns it unchanged.
        setDataAttr(boxLocationKey, location.ToString());
    }

    public string getMainBoxLocation(string boxLocationKey, string defaultLocation)
    {
        // The caller's default is stored on the first read of an unknown key.
        return getDataAttr(boxLocationKey, defaultLocation);
    }

	public void setSwitchState(string SwitchKey, bool Value)
	{
		setDataAttr(SwitchKey, Value.ToString());
	}
	
	public bool getSwitchState(string SwitchKey)
	{
		// Switches read False until set.
		return bool.Parse(getDataAttr(SwitchKey, "False"));
	}

    public void setIsDoorUnlocked(string DoorKey, bool Value)
    {
        setDataAttr(DoorKey, Value.ToString());
    }

    public bool isDoorUnlocked(string DoorKey)
    {
        // Doors read False, meaning locked, until set.
        return bool.Parse(getDataAttr(DoorKey, "False"));
    }

    /// <summary>
    /// Returns hero order as a map from sequence position to hero id, both stored as ints. It
    /// ensures a hero_sequence element exists and counts its element children. When that count
    /// differs from HeroesList's hero count, it rebuilds an identity order. The slot file is saved
    /// on every call.
    /// </summary>
    public Hashtable getHeroesList()
    {
        Hashtable hash = new Hashtable();
        XmlNode node = rootnode["hero_sequence"];
        if (node == null)
        {
            node = xmldoc.CreateNode(XmlNodeType.Element, "hero_sequence", null) as XmlElement;
            rootnode.AppendChild(node);
        }

        XmlNode sequenceNode = node.FirstChild;
        // Positions are 1-based.
        int sequenceID = 1;
        int storedSequencesCount = 0;
        int heroesCount = Singleton<HeroesList>.Instance.getHerosCount();

        //Count number of stored sequences
        while (sequenceNode != null)
        {
            // Only element children are counted; whitespace or comment nodes are skipped.
            XmlElement element = sequenceNode as XmlElement;
            if (element != null)
            {
                storedSequencesCount++;
            }
            sequenceNode = sequenceNode.NextSibling;
        }

        // Any mismatch discards the stored order. With 3 heroes and 2 stored entries, the result
        // becomes 1 to 1, 2 to 2 and 3 to 3.
        if(heroesCount != storedSequencesCount)
        {
            node.RemoveAll();
            sequenceNode = null;

            while (sequenceID <= heroesCount)
            {
                Debug.Log("Heroes Count: " + sequenceID);
                sequenceNode = xmldoc.CreateNode(XmlNodeType.Element, "sequence_rank", null) as XmlElement;
                XmlElement element = sequenceNode as XmlElement;
                element.SetAttribute("sequenceid", sequenceID.ToString());
                element.SetAttribute("heroid", sequenceID.ToString());
                node.AppendChild(sequenceNode);
                sequenceID++;
            }
        }

        xmldoc.Save(GameSaveFilePath);
        sequenceNode = node.FirstChild;

        while (sequenceNode != null)
        {
            XmlElement element = sequenceNode as XmlElement;
            if (element != null)
            {
                // Keys are boxed ints, so callers must look them up with int keys, not strings.
                hash[int.Parse(element.GetAttribute("sequenceid"))] = int.Parse(element.GetAttribute("heroid"));
            }

            sequenceNode = sequenceNode.NextSibling;
        }

        return hash;
    }

    /// <summary>
    /// Writes a new order into the existing sequence_rank elements in document order, renumbering
    /// them 1, 2, 3 and taking each heroid from hash at that position. It neither adds nor removes
    /// elements. getHeroesList must already have created hero_sequence with one element per hero,
    /// and hash needs an entry for each position.
    /// </summary>
    public void setHeroesList(Hashtable hash)
    {
        Debug.Log("setHeroesList_1");
        int sequenceID = 1;

        XmlNode sequenceNode = xmldoc["data"]["hero_sequence"].FirstChild;

        while (sequenceNode != null)
        {
            Debug.Log("setHeroesList_2");
            XmlElement element = sequenceNode as XmlElement;
            if (element != null)
            {
                Debug.Log("setHeroesList_3");
                element.SetAttribute("sequenceid", sequenceID.ToString());
                element.SetAttribute("heroid", (hash[sequenceID]).ToString());
            }

            // sequenceID advances for every child node, whether or not it is an element.
            sequenceID++;
            sequenceNode = sequenceNode.NextSibling;
        }
        xmldoc.Save(GameSaveFilePath);
    }

    /// <summary>
    /// Updates or adds slot_&lt;n&gt; under summoner_items_slot and saves the file. The parent
    /// element must already exist, which getSummonerBattleItem ensures on its first call.
    /// </summary>
    public void setSummonerBattleItem(int slotNumber, int itemsID)
    {
        XmlNode node = xmldoc["data"]["summoner_items_slot"]["slot_" + slotNumber];

        if (node != null)
        {
            XmlElement element = node as XmlElement;
            element.SetAttribute("item_id", itemsID.ToString());
        }
        else
        {
            node = xmldoc.CreateNode(XmlNodeType.Element, "slot_" + slotNumber, null) as XmlElement;
            rootnode["summoner_items_slot"].AppendChild(node);
            XmlElement element = node as XmlElement;
            element.SetAttribute("item_id", itemsID.ToString());
        }

        xmldoc.Save(GameSaveFilePath);
    }

    /// <summary>
    /// Returns the stored item id as text, or "-1" when the section or the slot is missing. The
    /// first call creates and saves the empty section.
    /// </summary>
    public string getSummonerBattleItem(int slotNumber)
    {
        XmlNode node = rootnode["summoner_items_slot"];
        if (node == null)
        {
            node = xmldoc.CreateNode(XmlNodeType.Element, "summoner_items_slot", null) as XmlElement;
            rootnode.AppendChild(node);
            xmldoc.Save(GameSaveFilePath);
            return "-1";
        }

        node = node["slot_" + slotNumber];

        if (node == null)
        {
            return "-1";
        }

        XmlElement element = node as XmlElement;
        return element.GetAttribute("item_id");
    }

    /// <summary>
    /// Lowers the item's quantity by one and saves. An item without an entry gets one with level 0
    /// and quantity 0. Like addOneBattleitem, it needs battleItems_details to exist, which the
    /// level and quantity accessors create.
    /// </summary>
    public void removeOneBattleitem(int itemID)
    {
        XmlNode node = xmldoc["data"]["battleItems_details"]["item_" + itemID];

        if (node != null )
        {
            XmlElement element = node as XmlElement;
            int quantity = int.Parse(element.GetAttribute("quantity"));
            element.SetAttribute("quantity", (quantity-1).ToString());
        }
        else
        {
            node = xmldoc.CreateNode(XmlNodeType.Element, "item_" + itemID, null) as XmlElement;
            rootnode["battleItems_details"].AppendChild(node);
            XmlElement element = node as XmlElement;
            element.SetAttribute("level", "0");
            element.SetAttribute("quantity", "0");
        }
        xmldoc.Save(GameSaveFilePath);
    }


    /// <summary>
    /// Raises quantity by one; a new item entry starts at quantity 1 and level 0.
    /// </summary>
    public void addOneBattleitem(int itemID)
    {
        XmlNode node = xmldoc["data"]["battleItems_details"]["item_" + itemID];

        if (node != null)
        {
            XmlElement element = node as XmlElement;
            int quantity = int.Parse(element.GetAttribute("quantity"));
            element.SetAttribute("quantity", (quantity + 1).ToString());
        }
        else
        {
            node = xmldoc.CreateNode(XmlNodeType.Element, "item_" + itemID, null) as XmlElement;
            rootnode["battleItems_details"].AppendChild(node);
            XmlElement element = node as XmlElement;
            element.SetAttribute("level", "0");
            element.SetAttribute("quantity", "1");
        }
        xmldoc.Save(GameSaveFilePath);
    }

    /// <summary>
    /// Returns an item's level. When battleItems_details is missing, it is filled with item_1 to
    /// item_N, with N from ItemsList, all at level 0 and quantity 0. The file is saved and 0 is
    /// returned without looking up itemID. A single missing item is added the same way.
    /// </summary>
    public int getBattleItemLevel(int itemID)
    {
        XmlNode node = rootnode["battleItems_details"];
        if (node == null)
        {
            node = xmldoc.CreateNode(XmlNodeType.Element, "battleItems_details", null) as XmlElement;
            rootnode.AppendChild(node);

            // The loop reuses node, so after the first pass node no longer points to the section;
            // rootnode is indexed to reach the section instead.
            for (int i = 1; i <= Singleton<ItemsList>.Instance.getItemsCount(); i++)
            {
                node = xmldoc.CreateNode(XmlNodeType.Element, "item_" + i, null) as XmlElement;
                rootnode["battleItems_details"].AppendChild(node);
                XmlElement element = node as XmlElement;
                element.SetAttribute("level", "0");
                element.SetAttribute("quantity", "0");
                node = node.NextSibling;
            }
            xmldoc.Save(GameSaveFilePath);
            return 0;
        }

        node = node["item_" + itemID];

        if (node == null)
        {
            node = xmldoc.CreateNode(XmlNodeType.Element, "item_" + itemID, null) as XmlElement;
            rootnode["battleItems_details"].AppendChild(node);
            XmlElement element = node as XmlElement;
            element.SetAttribute("level", "0");
            element.SetAttribute("quantity", "0");
            xmldoc.Save(GameSaveFilePath);
            return 0;
        }

        XmlElement element1 = node as XmlElement;
        return int.Parse(element1.GetAttribute("level"));
    }

    /// <summary>
    /// Uses the same initialisation as getBattleItemLevel, then sets the level and saves. The file
    /// can be saved up to three times in one call.
    /// </summary>
    public void setBattleItemLevel(int itemID, int level)
    {
        XmlNode node = rootnode["battleItems_details"];
        if (node == null)
        {
            node = xmldoc.CreateNode(XmlNodeType.Element, "battleItems_details", null) as XmlElement;
            rootnode.AppendChild(node);

            for (int i = 1; i <= Singleton<ItemsList>.Instance.getItemsCount(); i++)
            {
                node = xmldoc.CreateNode(XmlNodeType.Element, "item_" + i, null) as XmlElement;
                rootnode["battleItems_details"].AppendChild(node);
                XmlElement element = node as XmlElement;
                element.SetAttribute("level", "0");
                element.SetAttribute("quantity", "0");
                node = node.NextSibling;
            }
            xmldoc.Save(GameSaveFilePath);
        }

        // Looked up again from rootnode, because node may have been overwritten by the
        // initialisation loop.
        node = rootnode["battleItems_details"]["item_" + itemID];

        if (node == null)
        {
            node = xmldoc.CreateNode(XmlNodeType.Element, "item_" + itemID, null) as XmlElement;
            rootnode["battleItems_details"].AppendChild(node);
            XmlElement element = node as XmlElement;
            element.SetAttribute("level", "0");
            element.SetAttribute("quantity", "0");
            xmldoc.Save(GameSaveFilePath);
        }

        XmlElement element1 = node as XmlElement;
        element1.SetAttribute("level", level.ToString());
        xmldoc.Save(GameSaveFilePath);
    }

    /// <summary>
    /// Same initialisation as getBattleItemLevel, but it returns the quantity attribute. New or
    /// missing items read 0.
    /// </summary>
    public int getBattleItemQuantity(int itemID)
    {
        XmlNode node = rootnode["battleItems_details"];
        if (node == null)
        {
            node = xmldoc.CreateNode(XmlNodeType.Element, "battleItems_details", null) as XmlElement;
            rootnode.AppendChild(node);

            for (int i = 1; i <= Singleton<ItemsList>.Instance.getItemsCount(); i++)
            {
                node = xmldoc.CreateNode(XmlNodeType.Element, "item_" + i, null) as XmlElement;
                rootnode["battleItems_details"].AppendChild(node);
                XmlElement element = node as XmlElement;
                element.SetAttribute("level", "0");
                element.SetAttribute("quantity", "0");
                node = node.NextSibling;
            }
            xmldoc.Save(GameSaveFilePath);
            return 0;
        }  
        
        node = node["item_" + itemID];
        
        if (node == null)
        {
            node = xmldoc.CreateNode(XmlNodeType.Element, "item_" + itemID, null) as XmlElement;
            rootnode["battleItems_details"].AppendChild(node);
            XmlElement element = node as XmlElement;
            element.SetAttribute("level", "0");
            element.SetAttribute("quantity", "0");
            xmldoc.Save(GameSaveFilePath);
            return 0;
        }

        XmlElement element1 = node as XmlElement;
        return int.Parse(element1.GetAttribute("quantity"));
    }


    /// <summary>
    /// Same initialisation as setBattleItemLevel, then it overwrites quantity with the given value
    /// and saves.
    /// </summary>
    public void setBattleItemQuantity(int itemID, int quantity)
    {
        XmlNode node = rootnode["battleItems_details"];
        if (node == null)
        {
            node = xmldoc.CreateNode(XmlNodeType.Element, "battleItems_details", null) as XmlElement;
            rootnode.AppendChild(node);

            for (int i = 1; i <= Singleton<ItemsList>.Instance.getItemsCount(); i++)
            {
                node = xmldoc.CreateNode(XmlNodeType.Element, "item_" + i, null) as XmlElement;
                rootnode["battleItems_details"].AppendChild(node);
                XmlElement element = node as XmlElement;
                element.SetAttribute("level", "0");
                element.SetAttribute("quantity", "0");
                node = node.NextSibling;
            }
            xmldoc.Save(GameSaveFilePath);
        }

        node = rootnode["battleItems_details"]["item_" + itemID];

        if (node == null)
        {
            node = xmldoc.CreateNode(XmlNodeType.Element, "item_" + itemID, null) as XmlElement;
            rootnode["battleItems_details"].AppendChild(node);
            XmlElement element = node as XmlElement;
            element.SetAttribute("level", "0");
            element.SetAttribute("quantity", "0");
            xmldoc.Save(GameSaveFilePath);
        }

        XmlElement element1 = node as XmlElement;
        element1.SetAttribute("quantity", quantity.ToString());
        xmldoc.Save(GameSaveFilePath);
    }

    /// <summary>
    /// Settings counterpart of getDataAttr. A missing key is created with its default in
    /// xmlSettingDoc but reaches setting_data.xml only on the next setSettingDataAttr call.
    /// </summary>
    private string getSettingDataAttr(string key, string defaultVal)
    {
        mynodeSetting = rootnodeSetting[key];

        if (mynodeSetting == null)
        {
            mynodeSetting = xmlSettingDoc.CreateNode(XmlNodeType.Element, key, null) as XmlElement;
            rootnodeSetting.AppendChild(mynodeSetting);
            mynodeSetting.SetAttribute("value", defaultVal);
        }

        return mynodeSetting.GetAttribute("value");
    }

    /// <summary>
    /// Writes the value and saves setting_data.xml at once.
    /// </summary>
    private void setSettingDataAttr(string key, string val)
    {
        mynodeSetting = rootnodeSetting[key];

        if (mynodeSetting == null)
        {
            mynodeSetting = xmlSettingDoc.CreateNode(XmlNodeType.Element, key, null) as XmlElement;
            rootnodeSetting.AppendChild(mynodeSetting);
        }

        mynodeSetting.SetAttribute("value", val);
        xmlSettingDoc.Save(GameSettingSaveFilePath);
    }

    public void setGraphicsQuality(int quality)
    {
        setSettingDataAttr(graphicsQualitySetting, quality.ToString());
    }

    public int getGraphicsQuality()
    {
        // Returns -1 until a quality is stored.
        return int.Parse(getSettingDataAttr(graphicsQualitySetting, "-1"));
    }

    public void setGameMusic(float volume)
    {
        // Volume is stored as current-culture text and parsed back the same way.
        setSettingDataAttr(gameMusicKey, volume.ToString());
    }

    public float getGameMusic()
    {
        // Music and sound volumes read 1 until set.
        return float.Parse(getSettingDataAttr(gameMusicKey, "1"));
    }

    public void setGameSound(float volume)
    {
        setSettingDataAttr(gameSoundKey, volume.ToString());
    }

    public float getGameSound()
    {
        return float.Parse(getSettingDataAttr(gameSoundKey, "1"));
    }
}
