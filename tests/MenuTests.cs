/*
 * Plays the game as a player would, through GameWorld's launch and text commands, then checks
 * PlayerPrefs, the screen dump, the log and game statics. Each test starts from GameWorld.Launch,
 * which resets the shared world. Passing the earlier PlayerPrefs path relaunches with only the
 * saved state kept, which is how persistence is checked. Most tests wait 8 s of game time so the
 * intro is over and the start menu is up before any click. The version test serves HTTP from a
 * loopback listener on a background thread, reached through http_proxy, and mixes real sleeps with
 * game frames until the answer lands.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// Launch, menus and sound, character, buying a locked part, the loot box.
[Collection("World")]
public class MenuTests
{
	[Fact]
	public void FirstLaunchSetsUpThenIntroThenStartMenu()
	{
		GameWorld.Launch();
		Assert.False(string.IsNullOrEmpty(PlayerPrefs.GetString("playerName")));
		GameWorld.Do("wait 1");
		Assert.Equal(240, PlayerPrefs.GetInt("NumCoins"));
		Assert.Contains("IntroTitle", GameWorld.Screen());
		Assert.DoesNotContain("PlayButton", GameWorld.Screen());

		GameWorld.Do("wait 7");
		string screen = GameWorld.Screen();
		Assert.DoesNotContain("IntroTitle", screen);
		Assert.Contains("PlayButton: Play", screen);
		Assert.True(GameObject.Find("MenuChar").activeSelf);
		// Never signed in: no auto-connect
		Assert.False(GooglePlayConnection.CheckState());
	}

	[Fact]
	public void SecondLaunchKeepsNameAndCoinsAndSignsInAgain()
	{
		GameWorld.Launch();
		string name = PlayerPrefs.GetString("playerName");
		// Connecting here is what makes the relaunch sign in again; the first-launch test shows
		// that without it there is no auto-connect.
		GameWorld.Do("wait 8", "click GameServiceManager Connect");
		// Set after the first launch so that the relaunch can only get 77 back from the prefs
		// file.
		PlayerPrefs.SetInt("NumCoins", 77);

		// Reusing PrefsPath keeps PlayerPrefs, while Fresh resets the statics and the engine, so
		// only saved state carries over.
		GameWorld.Launch(GameWorld.PrefsPath);
		GameWorld.Do("wait 8");
		Assert.Equal(name, PlayerPrefs.GetString("playerName"));
		Assert.Equal(77, PlayerPrefs.GetInt("NumCoins"));
		Assert.True(GooglePlayConnection.CheckState());
	}

	[Theory]
	[InlineData("9.5", true)]
	[InlineData("0.1", false)]
	public void VersionNoticeShowsOnlyForANewerVersion(string served, bool shown)
	{
		// Port 0 lets the OS choose a free port, which is read back from LocalEndpoint for the
		// proxy variable.
		TcpListener server = new TcpListener(IPAddress.Loopback, 0);
		server.Start();
		// A local proxy answers every request (an earlier launch's check may arrive too)
		Thread answer = new Thread(() => {
			try
			{
				while(true)
				{
					using TcpClient client = server.AcceptTcpClient();
					try
					{
						NetworkStream stream = client.GetStream();
						// The request is read but never parsed, so every request gets the same
						// reply.
						stream.ReadAtLeast(new byte[4096], 1, false);
						// Content-Length is served.Length, which holds because the ASCII body has
						// one byte per char; "9.5" gives 3.
						byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + served.Length + "\r\nConnection: close\r\n\r\n" + served);
						stream.Write(reply, 0, reply.Length);
					}
					catch(System.IO.IOException)
					{
					}
				}
			}
			catch(System.Exception)
			{
				// The listener stopped
			}
		});
		answer.Start();
		// Routes the game's HTTP check to this listener; it is cleared in finally so that later
		// tests in the same process don't inherit it.
		System.Environment.SetEnvironmentVariable("http_proxy", "http://localhost:" + ((IPEndPoint)server.LocalEndpoint).Port);
		try
		{
			// The start menu checks when it first opens, after the intro
			GameWorld.Launch();
			GameWorld.Do("wait 8");
			// The answer comes on another thread: frames run while real time passes, until done or 3 s
			void AwaitAnswer(System.Func<bool> done)
			{
				// 60 rounds of 50 ms make the 3 s limit; each round also runs 0.05 s of game
				// frames so the game can pick up the answer.
				for(int i = 0; i < 60 && !done(); i++)
				{
					Thread.Sleep(50);
					GameWorld.Do("wait 0.05");
				}
			}
			AwaitAnswer(() => GameWorld.Screen().Contains("VersionMessage"));
			Assert.Equal(shown, GameWorld.Screen().Contains("VersionMessage"));

			// A VersionMessage object hides itself while it checks, then shows or goes
			GameObject notice = new GameObject("UpdateNotice");
			notice.AddComponent<VersionMessage>();
			GameWorld.Do("wait 0.05");
			// notice == null uses Unity's destroyed-object equality: once the object is destroyed,
			// the reference compares equal to null.
			AwaitAnswer(() => notice == null || notice.activeSelf);
			Assert.True(shown ? notice.activeSelf : notice == null);
		}
		finally
		{
			System.Environment.SetEnvironmentVariable("http_proxy", null);
			server.Stop();
		}
	}

	[Fact]
	public void MenuButtonsSwitchMenusAndSoundStaysOffNextLaunch()
	{
		GameWorld.Launch();
		GameWorld.Do("wait 8", "click OnlineButton OnClick");
		string screen = GameWorld.Screen();
		Assert.Contains("MP_Meadow_Label", screen);
		Assert.DoesNotContain("PlayButton", screen);
		GameWorld.Do("click MPBackButton OnClick", "click JoinButton OnClick");
		Assert.NotNull(GameObject.Find("JoinBackButton"));
		Assert.Null(GameObject.Find("MPBackButton"));
		// ToggleSound sets the listener volume to 0; the relaunch below checks that this is saved
		// and the off button shows again.
		GameWorld.Do("click JoinBackButton OnClick", "click MenuStart ToggleSound");
		Assert.Equal(0f, AudioListener.volume);
		Assert.Contains("SoundOffButton", GameWorld.Screen());

		GameWorld.Launch(GameWorld.PrefsPath);
		GameWorld.Do("wait 8");
		Assert.Equal(0f, AudioListener.volume);
		Assert.Contains("SoundOffButton", GameWorld.Screen());
		GameWorld.Do("click MenuStart ToggleSound");
		Assert.Equal(1f, AudioListener.volume);
	}

	static void OpenCharacterMenu()
	{
		GameWorld.Do("wait 8", "click CharacterButton OnClick", "wait 0.5");
	}

	[Fact]
	public void CharacterMenuEquipsUnlockedPartsAndKeepsSwatches()
	{
		GameWorld.Launch();
		// Unlocks the knight head through its prefs flag before the menu is built, so the carousel
		// shows EQUIP for it and not a price.
		PlayerPrefs.SetInt("knightHead", 1);
		OpenCharacterMenu();
		Assert.Contains("HeadPriceText: EQUIP", GameWorld.Screen());

		// The heads run mchead, knightHead, robotHead, catHead, alienHead
		GameWorld.Do("click HeadCarousel OnCarouselMoved 0.25,0", "click HeadCarousel SelectCurrentEntry", "wait 0.1");
		// With five heads at 0, 0.25, 0.5, 0.75 and 1, moving to 0.25 lands on the second one,
		// knightHead.
		Assert.Equal("knightHead", Head.SelectedHeadId());
		Head head = GameObject.Find("MenuChar").GetComponentInChildren<Head>();
		Assert.Equal("knightHead", head.Id());

		GameWorld.Do("click MenuChar HeadSwatchPressed 2", "click MenuChar BodySwatchPressed 3", "click MenuChar SkinSwatchPressed 1");
		Assert.Equal(2, Head.SelectedHeadSwatchId());
		Assert.Equal(3, Body.SelectedBodySwatchId());
		Assert.Equal(1, BodyPart.SelectedSkinSwatchId());
		// The swatch has to reach the material of the head's Colored child, not only the saved id.
		Assert.Equal(head.GetSwatchColor(2), head.transform.Find("Colored").GetComponent<Renderer>().material.color);

		// Kept on the next launch: the rebuilt menu character wears them
		GameWorld.Launch(GameWorld.PrefsPath);
		OpenCharacterMenu();
		Body body = GameObject.Find("MenuChar").GetComponentInChildren<Body>();
		Assert.Equal(3, body.GetSwatch());
		Assert.Equal("knightHead", GameObject.Find("MenuChar").GetComponentInChildren<Head>().Id());
	}

	[Fact]
	public void LockedPartShowsItsPriceOrTheNetworkNotice()
	{
		GameWorld.Launch();
		// Only robotBody gets a store price, so at 0.75 spaceBody has none and shows the
		// placeholder.
		SA_Singleton<UM_InAppPurchaseManager>.Instance.AddProduct("robotBody", "$0.99");
		OpenCharacterMenu();
		// The bodies run mcbody, knightBody, robotBody, ninjaBody, spaceBody
		GameWorld.Do("click BodyCarousel OnCarouselMoved 0.5,0");
		Assert.Contains("BodyPriceText: $0.99", GameWorld.Screen());
		GameWorld.Do("click BodyCarousel OnCarouselMoved 0.75,0");
		Assert.Contains("BodyPriceText: $$$$$$", GameWorld.Screen());
	}

	[Fact]
	public void BuyingALockedPartEndsUnpaidAndUnlocksNothing()
	{
		GameWorld.Launch();
		OpenCharacterMenu();
		// Selecting a locked body starts a purchase; when it fails, the unlock flag and the
		// equipped body must stay as they were.
		GameWorld.Do("click BodyCarousel OnCarouselMoved 0.5,0", "click BodyCarousel SelectCurrentEntry", "wait 0.1");
		Assert.Contains("Product robotBody purchase Failed", GameWorld.Log());
		Assert.False(BodyPart.IsUnlocked("robotBody"));
		Assert.Equal("mcbody", Body.SelectedBodyId());
	}

	[Fact]
	public void LootBoxSpends250CoinsAndUnlocksALockedPart()
	{
		GameWorld.Launch();
		PlayerPrefs.SetInt("NumCoins", 260);
		// 260 coins pay for one 250-coin box and leave 10.
		GameWorld.Do("wait 8", "click MenusManager OpenMenu LOOT", "wait 1.5");
		Assert.Equal(10, PlayerPrefs.GetInt("NumCoins"));
		string screen = GameWorld.Screen();
		Assert.Contains("LootCoins: 10", screen);
		// 21 is the length of "PrizeText: Unlocked: ", so the substring starts at the prize id and
		// is cut at the end of the line.
		string prize = screen.Substring(screen.IndexOf("PrizeText: Unlocked: ") + 21).Split('\n')[0].Trim();
		Assert.True(BodyPart.IsUnlocked(prize));

		// Below 250 nothing is spent
		GameWorld.Do("click MenusManager OpenMenu START", "click MenusManager OpenMenu LOOT");
		// Opening LOOT again with 10 coins must spend nothing, so the count stays at 10.
		Assert.Equal(10, PlayerPrefs.GetInt("NumCoins"));
	}
}
