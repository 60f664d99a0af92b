using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The launch scene "Menu". All of it is kept across LoadLevel: the managers, the eight menus, the
/// menu character and the prompts.
/// </summary>
public static class MenuScene
{
	public static void Build()
	{
		Add<GameController>("GameController");
		// Kept puts DontDestroy on the whole GameObject, so everything else on it survives too.
		Kept(Add<IAPManager>("IAPManager"));
		Add<GameServiceManager>("GameServiceManager");
		Kept(Add<AdController>("AdController"));
		Kept(Add<InviteManager>("InviteManager"));
		Add<SoundManager>("SoundManager");
		Add<CaptureManager>("CaptureManager");

		Camera uiCamera = Add<Camera>("UICamera");
		uiCamera.tag = "UICamera";
		Kept(uiCamera);
		GameObject events = Obj("EventSystem");
		events.AddComponent<EventSystem>();
		events.AddComponent<DragThreshholdSetter>();
		Kept(events.transform);

		MenusManager manager = Add<MenusManager>("MenusManager");
		GameObject root = manager.gameObject;
		manager.menuLight = Obj("MenuLight", root);
		Add<Canvas>(root);
		GameObject smoothing = Obj("MotionSmoothing", root);
		// The slider is added and set to 0.5 before MotionSmoothing, so it is already on the
		// object when MotionSmoothing wakes.
		smoothing.AddComponent<Slider>().value = 0.5f;
		smoothing.AddComponent<MotionSmoothing>();

		MenuChar menuChar = Add<MenuChar>("MenuChar", root, false);
		// Built before the menus, because only the MP level select refers to it. The SP one gets
		// null.
		GameObject createPrompt = CreateGamePrompt(root);

		// JoinMenu fills this, and NetworkManager needs it below, so the menus must be built
		// first.
		ServerList serverList;
		manager.menus = new Menu[] {
			StartMenu(root, menuChar.gameObject),
			CharacterMenu(root, menuChar),
			LootMenu(root),
			MatchOverMenu<MenuMatchOverMP>(root, "MP", MenuType.MP_MATCH_OVER, m => m.AcceptCoins(false), m => m.Rematch()),
			MatchOverMenu<MenuMatchOverSP>(root, "SP", MenuType.SP_MATCH_OVER, m => m.AcceptCoins(false), m => m.Rematch()),
			LevelSelect<MenuLevelSelectSP>(root, "SP", MenuType.LEVEL_SELECT_SP, null),
			LevelSelect<MenuLevelSelectMP>(root, "MP", MenuType.LEVEL_SELECT_MP, createPrompt),
			JoinMenu(root, out serverList)
		};
		// Woken with the scene, then hidden: Show() finds them through their Awake.
		Label("Message", Add<ConnectingPrompt>("ConnectingPrompt", root).gameObject, "Connecting...");
		GameObject connectivity = Add<ConnectivityPrompt>("ConnectivityPrompt", root).gameObject;
		Label("Message", connectivity, "Can't reach the game servers. Check your connection.");

		Add<NetworkManagerTorrinex>("NetworkManager").Set("serverList", serverList);

		GameObject intro = Obj("Intro");
		Animation introAnim = intro.AddComponent<Animation>();
		introAnim.playAutomatically = false;
		// A 3 s intro clip with no events.
		introAnim.AddClip(Clip(3f), "Default Take");
		intro.AddComponent<wg_LoadSceneOnAnimComplete>();
		Label("IntroTitle", intro, "Arena");
	}

	static void Kept(Component c)
	{
		c.gameObject.AddComponent<DontDestroy>();
	}

	/// <summary>
	/// Events fall every 0.25 s starting at 0.25, never at 0. Keep the count at most length·4 so
	/// every event lands inside the clip: a 1.5 s clip holds 6.
	/// </summary>
	static AnimationClip Clip(float length, params string[] eventsEachQuarterSecond)
	{
		AnimationClip clip = new AnimationClip();
		clip.length = length;
		for(int i = 0; i < eventsEachQuarterSecond.Length; i++)
			clip.AddEvent(new AnimationEvent { time = 0.25f * (i + 1), functionName = eventsEachQuarterSecond[i] });
		return clip;
	}

	static T Menu<T>(GameObject root, string name, MenuType type) where T : Menu
	{
		T menu = Add<T>(name, root);
		menu.menuType = type;
		return menu;
	}

	/// <summary>
	/// Only the Continue buttons pass leaveMatch as true.
	/// </summary>
	static MenuSwitchButton Switch(string name, GameObject parent, MenuType type, bool leaveMatch = false)
	{
		return Add<MenuSwitchButton>(name, parent).Set("menuType", type).Set("leaveMatch", leaveMatch);
	}

	static Menu StartMenu(GameObject root, GameObject menuChar)
	{
		MenuStart menu = Menu<MenuStart>(root, "MenuStart", MenuType.START);
		GameObject go = menu.gameObject;
		Animation anim = go.AddComponent<Animation>();
		anim.playAutomatically = false;
		// The four events fire at 0.25, 0.5, 0.75 and 1.0 s of the 1.5 s clip.
		anim.clip = Clip(1.5f, "ShowStartCharacter", "PlayWhoosh", "PlayChing", "PlayMusic");
		menu.menuChar = menuChar;
		menu.soundOnButton = Label("SoundOnButton", go, "Sound: on").gameObject;
		menu.soundOffButton = Label("SoundOffButton", go, "Sound: off", false).gameObject;
		menu.Set("versionMessageObj", Label("VersionMessage", go, "A new version is available!", false).gameObject);
		Label("Title", go, "Arena");
		Label("PlayButton", Switch("PlayButton", go, MenuType.LEVEL_SELECT_SP).gameObject, "Play");
		Label("OnlineButton", Switch("OnlineButton", go, MenuType.LEVEL_SELECT_MP).gameObject, "Online");
		Label("JoinButton", Switch("JoinButton", go, MenuType.JOIN).gameObject, "Join");
		Label("CharacterButton", Switch("CharacterButton", go, MenuType.CHARACTER).gameObject, "Character");
		// The tutorial button has no createGamePrompt, unlike the MP level buttons.
		LevelButton tutorial = Add<LevelButton>("TutorialLevelButton", go).Set("level", Level.Tutorial);
		Label("TutorialHint", tutorial.gameObject, "New? Try the tutorial!").gameObject.AddComponent<DestroyIfDoneTutorial>();
		return menu;
	}

	static Menu CharacterMenu(GameObject root, MenuChar menuChar)
	{
		MenuCharacter menu = Menu<MenuCharacter>(root, "MenuCharacter", MenuType.CHARACTER);
		GameObject go = menu.gameObject;
		menu.menuChar = menuChar.gameObject;
		Carousel(go, "Head", false);
		Carousel(go, "Body", true);
		menuChar.Set("headSwatches", Swatches(go, "HeadSwatch")).Set("bodySwatches", Swatches(go, "BodySwatch"))
			.Set("skinSwatches", Swatches(go, "SkinSwatch"))
			.Set("headHighlight", Picture("HeadHighlight", go)).Set("bodyHighlight", Picture("BodyHighlight", go))
			.Set("skinHighlight", Picture("SkinHighlight", go));
		Switch("CharacterBackButton", go, MenuType.START);
		return menu;
	}

	static Image[] Swatches(GameObject parent, string name)
	{
		// Four swatches, 60 apart: x = 0, 60, 120, 180.
		Image[] images = new Image[4];
		for(int i = 0; i < images.Length; i++)
		{
			images[i] = Picture(name + i, parent);
			images[i].rectTransform.anchoredPosition = new Vector2(60f * i, 0f);
		}
		return images;
	}

	static void Carousel(GameObject menu, string kind, bool isBodies)
	{
		GameObject scroll = Obj(kind + "Scroll", menu);
		scroll.AddComponent<ScrollRect>();
		Carousel carousel = Add<Carousel>(kind + "Carousel", scroll);
		CarouselEntry proto = Add<CarouselEntry>(kind + "Entry", carousel.gameObject, false);
		proto.contentPos = Obj("Content", proto.gameObject).transform;
		proto.lockImage = Picture("Lock", proto.gameObject).gameObject;
		// These sit outside the prototype, so copies of the entry keep pointing at these same
		// objects.
		proto.priceButton = Obj(kind + "PriceButton", menu);
		proto.text = Label(kind + "PriceText", proto.priceButton);
		proto.networkProbText = Label(kind + "NetworkProblem", menu, "Store unavailable: check your connection", false).gameObject;
		carousel.Set("entryProto", proto).Set("isBodies", isBodies);
	}

	static Menu LootMenu(GameObject root)
	{
		MenuLoot menu = Menu<MenuLoot>(root, "MenuLoot", MenuType.LOOT);
		GameObject go = menu.gameObject;
		LootBox box = Add<LootBox>("LootBox", go);
		box.Set("prizePos", Obj("PrizePos", box.gameObject).transform)
			.Set("prizeText", Label("PrizeText", box.gameObject))
			.Set("coinsText", Label("LootCoins", box.gameObject));
		menu.Set("lootbox", box);
		Switch("LootBackSP", go, MenuType.SP_MATCH_OVER);
		Switch("LootBackMP", go, MenuType.MP_MATCH_OVER);
		return menu;
	}

	static Menu MatchOverMenu<T>(GameObject root, string tag, MenuType type, System.Action<T> acceptCoins, System.Action<T> rematch) where T : Menu
	{
		T menu = Menu<T>(root, "MenuMatchOver" + tag, type);
		GameObject go = menu.gameObject;
		GameObject reward = Obj("CoinReward" + tag, go);
		// Each lambda captures this menu, so both buttons act on their own screen.
		Button("AcceptCoins" + tag, reward, "Accept", () => acceptCoins(menu));
		GameObject playAgain = Button("PlayAgain" + tag, go, "Play again", () => rematch(menu));
		GameObject video = Obj("RewardVideo" + tag, reward);
		GameObject coinAnimObj = Obj("CoinAnim" + tag, go);
		Animation coinAnim = coinAnimObj.AddComponent<Animation>();
		coinAnim.playAutomatically = false;
		coinAnim.clip = Clip(0.5f, "UpdateCoinUI");
		coinAnimObj.AddComponent<CoinUIupdate>();
		GameObject prize = Switch("PrizeButton" + tag, go, MenuType.LOOT).gameObject;
		Animation prizeAnim = prize.AddComponent<Animation>();
		prizeAnim.playAutomatically = false;
		prizeAnim.clip = Clip(0.5f);
		PlayerList list = Add<PlayerList>("PlayerList" + tag, go);
		GameObject row = Obj("Row" + tag, list.gameObject, false);
		Label("Name", row);
		Label("Kills", row);
		Label("Deaths", row);
		list.Set("rowProto", row);

		// Continue leaves the match on its way back to the start menu.
		menu.Set("CoinRewardObj", reward).Set("ContinueObj", Switch("Continue" + tag, go, MenuType.START, true).gameObject)
			.Set("statsText", Label("Stats" + tag, reward)).Set("coinsText", Label("Coins" + tag, reward))
			.Set("totalCoinsText", Label("TotalCoins" + tag, reward)).Set("doubleCoinsText", Label("DoubleCoins" + tag, video))
			.Set("playerCoinsText", Label("PlayerCoins" + tag, go)).Set("coinAnim", coinAnim)
			.Set("rewardVidObj", video).Set("prizeButton", prize).Set("playerList", list)
			.Set("playAgainButton", playAgain);
		// Only the MP screen gets a place label and the four rank images.
		if(type == MenuType.MP_MATCH_OVER)
		{
			GameObject[] ranks = new GameObject[4];
			for(int i = 0; i < ranks.Length; i++)
				ranks[i] = Picture("Rank" + (i + 1), go).gameObject;
			menu.Set("placeText", Label("Place" + tag, go)).Set("rankImages", ranks);
		}
		return menu;
	}

	static Menu LevelSelect<T>(GameObject root, string tag, MenuType type, GameObject createPrompt) where T : Menu
	{
		T menu = Menu<T>(root, "MenuLevelSelect" + tag, type);
		foreach(Level level in System.Enum.GetValues(typeof(Level)))
		{
			// The tutorial has no level-select button. It is reached from the start menu.
			if(level == Level.Tutorial)
				continue;
			LevelButton button = Add<LevelButton>(tag + "_" + level, menu.gameObject).Set("level", level).Set("createGamePrompt", createPrompt);
			Label(tag + "_" + level + "_Label", button.gameObject, level.ToString());
		}
		Switch(tag + "BackButton", menu.gameObject, MenuType.START);
		return menu;
	}

	static GameObject CreateGamePrompt(GameObject root)
	{
		CreateGamePrompt prompt = Add<CreateGamePrompt>("CreateGamePrompt", root, false);
		GameObject go = prompt.gameObject;
		prompt.Set("promptText", Label("PromptText", go)).Set("publicPrivateToggle", Add<Toggle>("PublicToggle", go))
			.Set("privateGameMessage", Label("PrivateGameMessage", go, "Private: only invited players can join").gameObject)
			.Set("capacityDropDown", Add<Dropdown>("CapacityDropdown", go)).Set("killsDropDown", KillsDropdown(go));
		return go;
	}

	static Dropdown KillsDropdown(GameObject parent)
	{
		Dropdown kills = Add<Dropdown>("KillsDropdown", parent);
		// Option indexes 0, 1 and 2 read 6, 8 and 10 kills.
		foreach(string option in new[] { "6 Kills", "8 Kills", "10 Kills" })
			kills.options.Add(new Dropdown.OptionData(option));
		return kills;
	}

	static Menu JoinMenu(GameObject root, out ServerList serverList)
	{
		MenuJoin menu = Menu<MenuJoin>(root, "MenuJoin", MenuType.JOIN);
		serverList = Add<ServerList>("ServerList", menu.gameObject);
		// An inactive prototype row for each server.
		ServerListing proto = Add<ServerListing>("ServerListing", serverList.gameObject, false);
		proto.Set("nameText", Label("ServerName", proto.gameObject)).Set("levelText", Label("ServerLevel", proto.gameObject))
			.Set("playersText", Label("ServerPlayers", proto.gameObject));
		serverList.Set("listingProto", proto);
		Switch("JoinBackButton", menu.gameObject, MenuType.START);
		return menu;
	}
}
