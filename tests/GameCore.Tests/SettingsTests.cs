using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using GameCore.Net;
using GameCore.UI;
using Host;
using UnityEngine;
using Xunit;

namespace GameCore.Tests
{
	/// <summary>
	/// The settings popup and the log list, through the start program.
	/// </summary>
	public class SettingsTests
	{
		const string openSettings = "click /UI Root/Camera/UIMainMenu/settingsButton";
		const string settings = "/UI Root/Camera/UISettings/";

		static string Prefs(GameProcess game)
		{
			return File.ReadAllText(Path.Combine(game.dataPath, "PlayerPrefs.txt"));
		}

		/// <summary>
		/// UISettings: the sliders set the volumes; close puts the volumes the popup opened with back, close-and-save keeps
		/// the new ones. The next start takes the volumes from PlayerPrefs.
		/// </summary>
		[Fact]
		public void SlidersSetVolumesCloseRevertsSaveKeeps()
		{
			using (GameProcess game = new GameProcess())
			{
				string[] screens = Commands.Shows(game.Run(openSettings, "show",
					"slide sliderMusicBackground 0.2", "slide sliderMusicEffects 0.4", "click closeButton", "wait 1",
					openSettings, "show",
					"slide sliderMusicBackground 0.3", "slide sliderMusicEffects 0.5", "click closeSaveButton", "wait 1", "show", "quit"));
				string prefs = Prefs(game);
				string restarted = game.Run(openSettings, "show", "quit");

				Assert.Contains("panel UISettings\n", screens[0]);
				Assert.Contains("slider " + settings + "sliderMusicBackground: 0.75\n", screens[0]);
				Assert.Contains("slider " + settings + "sliderMusicBackground: 0.75\n", screens[1]);
				Assert.Contains("slider " + settings + "sliderMusicEffects: 0.75\n", screens[1]);
				Assert.DoesNotContain("panel UISettings\n", screens[2]);
				Assert.Contains("f\tAudioManager_BackgroundVolume\t0.3\n", prefs);
				Assert.Contains("f\tAudioManager_EffectsVolume\t0.5\n", prefs);
				Assert.Contains("slider " + settings + "sliderMusicBackground: 0.3\n", restarted);
				Assert.Contains("slider " + settings + "sliderMusicEffects: 0.5\n", restarted);
			}
		}

		/// <summary>
		/// UISettings: the joystick box goes blank and PlayerPrefs keeps touch control; in the next match the stick no
		/// longer moves the player. After a restart the box is still blank; ticking it again brings the stick back.
		/// </summary>
		[Fact]
		public void JoystickToggleSwitchesControlAndIsKept()
		{
			using (GameProcess game = new GameProcess())
			{
				string[] match = { "click /UI Root/Camera/UIMainMenu/playSurvivorButton", "click btnStartGame", "wait 25",
					"show", "stick 1 0", "wait 2", "stick 0 0", "show", "quit" };
				// bots off (kept in memory only), so that nothing but the stick moves the player
				string[] touch = Commands.Shows(game.Run(new[] { openSettings, "click btnControlBots", "click btnControlJoyStick", "show",
					"click closeSaveButton" }.Concat(match).ToArray()));
				string prefs = Prefs(game);
				string[] joystick = Commands.Shows(game.Run(new[] { openSettings, "click btnControlBots", "show", "click btnControlJoyStick", "show",
					"click closeSaveButton" }.Concat(match).ToArray()));

				Assert.Contains("label " + settings + "btnControlJoyStick/Label:  \n", touch[0]);
				Assert.Contains("i\tControlType_Joystick\t0\n", prefs);
				Assert.Equal(Player(touch[1]), Player(touch[2]));
				Assert.NotEqual("", Player(touch[1]));
				Assert.Contains("label " + settings + "btnControlJoyStick/Label:  \n", joystick[0]);
				Assert.Contains("label " + settings + "btnControlJoyStick/Label: X\n", joystick[1]);
				Assert.NotEqual(Player(joystick[2]), Player(joystick[3]));
				Assert.NotEqual("", Player(joystick[3]));
			}
		}

		static string Player(string screen)
		{
			return Regex.Match(screen, @"character Вы \(Survivor\): .*\n").Value;
		}

		/// <summary>
		/// UISettings: with the bots box cleared the bots of the next match get no AI and stay where they spawned; the
		/// setting is held in SettingsController only, so after a restart the box is ticked again.
		/// </summary>
		[Fact]
		public void BotsToggleLeavesBotsIdleAndIsNotKept()
		{
			using (GameProcess game = new GameProcess())
			{
				string[] screens = Commands.Shows(game.Run(openSettings, "click btnControlBots", "show", "click closeSaveButton",
					"click /UI Root/Camera/UIMainMenu/playSurvivorButton", "click btnStartGame", "wait 20", "show", "wait 10", "show", "quit"));
				string restarted = game.Run(openSettings, "show", "quit");

				Assert.Contains("label " + settings + "btnControlBots/Label:  \n", screens[0]);
				Assert.Equal(4, Regex.Matches(screens[1], @"character (?!Вы)").Count);
				Assert.Equal(Characters(screens[1]), Characters(screens[2]));
				Assert.Contains("label " + settings + "btnControlBots/Label: X\n", restarted);
			}
		}

		static string Characters(string screen)
		{
			return string.Concat(Regex.Matches(screen, @"character .*\n"));
		}

		/// <summary>
		/// UISettings: the admin box hides the admin buttons of character selection and shows them again; the logs-on-screen
		/// box is ticked. Both are still so after a restart.
		/// </summary>
		[Fact]
		public void AdminAndLogsOnScreenTogglesAreKept()
		{
			using (GameProcess game = new GameProcess())
			{
				string off = game.Run(openSettings, "click btnShowAdmin", "click btnLogsDisplay", "show", "click closeSaveButton",
					"click /UI Root/Camera/UIMainMenu/playSurvivorButton", "click btnAdminLevelUp", "quit");
				string restarted = game.Run(openSettings, "show", "click btnShowAdmin", "click closeSaveButton",
					"click /UI Root/Camera/UIMainMenu/playSurvivorButton", "click btnAdminLevelUp", "show", "quit");

				Assert.Contains("label " + settings + "btnShowAdmin/Label:  \n", off);
				Assert.Contains("label " + settings + "btnLogsDisplay/Label: X\n", off);
				Assert.Contains("no object btnAdminLevelUp\n", off);
				Assert.Contains("label " + settings + "btnShowAdmin/Label:  \n", restarted);
				Assert.Contains("label " + settings + "btnLogsDisplay/Label: X\n", restarted);
				Assert.DoesNotContain("no object", restarted);
				Assert.Contains("/Frames/Frame/labelLevel: 2\n", restarted);
			}
		}

		/// <summary>
		/// UILogList: a statistics event (the admin level-up sends lvlUp) is in the log list under All and None,
		/// and not under Purchase or Request.
		/// </summary>
		[Fact]
		public void LogListFiltersShowTheStatisticsEvent()
		{
			using (GameProcess game = new GameProcess())
			{
				const string logs = "/UI Root/Camera/UILogList/";
				string[] screens = Commands.Shows(game.Run("click /UI Root/Camera/UIMainMenu/playSurvivorButton", "click btnAdminLevelUp",
					"click btnBack", openSettings, "click btnLogs", "show",
					"click " + logs + "btnTagPurchase", "show", "click " + logs + "btnTagRequests", "show",
					"click " + logs + "btnTagNone", "show", "quit"));

				string line = @"label /UI Root/Camera/UILogList/labelForLogs: \[_0_\] \[None\] - Track statistick = 3 // [0-9:]+( [AP]M)?\\n\\n\n";
				Assert.Contains("panel UILogList\n", screens[0]);
				Assert.Matches(line, screens[0]);
				Assert.DoesNotContain("labelForLogs", screens[1]);
				Assert.DoesNotContain("labelForLogs", screens[2]);
				Assert.Matches(line, screens[3]);
			}
		}
	}

	/// <summary>
	/// The rules the log list, the statistics events, the server requests and the admin elements rest on, in-process.
	/// </summary>
	[Collection("Game")]
	public class LogListRulesTests
	{
		/// <summary>
		/// The list keeps the newest 2001 entries; the view shows the newest first, with their list index, only the
		/// chosen tag (All: every tag), at most 251 of them.
		/// </summary>
		[Fact]
		public void LogListKeepsNewestAndShowsAtMost251OfTheTag()
		{
			EngineLoop.Reset();
			UILogList.listOfLogs.Clear();
			for (int i = 0; i < 2100; i++)
				UILogList.Log("entry " + i, i % 2 == 0 ? UILogList.Tag.None : UILogList.Tag.Request);
			GameObject go = new GameObject("UILogList");
			go.SetActive(false);
			UILogList view = go.AddComponent<UILogList>();
			SceneTools.Fill(view);

			view.Init(UILogList.Tag.Request);
			string[] request = view.labelForLogs.text.Split("\n\n", System.StringSplitOptions.RemoveEmptyEntries);
			view.Init(UILogList.Tag.All);
			string[] all = view.labelForLogs.text.Split("\n\n", System.StringSplitOptions.RemoveEmptyEntries);

			Assert.Equal(2001, UILogList.listOfLogs.Count);
			Assert.Equal("entry 99", UILogList.listOfLogs[0].text);
			Assert.Equal(251, request.Length);
			Assert.Equal("[_2000_] [Request] - entry 2099", request[0]);
			Assert.Equal("[_1998_] [Request] - entry 2097", request[1]);
			Assert.Equal("[_1500_] [Request] - entry 1599", request[250]);
			Assert.Equal("[_1999_] [None] - entry 2098", all[1]);
			Assert.True(go.activeSelf);
			UILogList.listOfLogs.Clear();
		}

		/// <summary>
		/// Net.StatisticRequest.Send: a statistics event is logged under None (event 14 under Purchase too); a repeat
		/// of the same id within 0.25 s is dropped, a later one is logged; without a token nothing is sent.
		/// </summary>
		[Fact]
		public void StatisticsEventRepeatsWithinAQuarterSecondAreDropped()
		{
			EngineLoop.Reset();
			UILogList.listOfLogs.Clear();

			global::Net.StatisticRequest.Send(14);
			EngineLoop.Run(0.2f);
			global::Net.StatisticRequest.Send(14);
			EngineLoop.Run(0.1f);
			global::Net.StatisticRequest.Send(14);

			Assert.Equal(new[] { UILogList.Tag.None, UILogList.Tag.Purchase, UILogList.Tag.None, UILogList.Tag.Purchase },
				UILogList.listOfLogs.Select(log => log.tag));
			Assert.StartsWith("14 = Track statistick = 14 // ", UILogList.listOfLogs[1].text);
			Assert.DoesNotContain(UILogList.listOfLogs, log => log.tag == UILogList.Tag.Request);
			UILogList.listOfLogs.Clear();
		}

		/// <summary>
		/// JSONWWW.processing stays true until the reply has come (a listener on this machine holds it back), and the
		/// reply is then read.
		/// </summary>
		[Fact]
		public void JsonRequestWaitsForTheReply()
		{
			EngineLoop.Reset();
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			using (HttpListener server = new HttpListener())
			{
				server.Prefixes.Add(url);
				server.Start();
				Task<HttpListenerContext> request = server.GetContextAsync();
				JSONWWW www = new JSONWWW(url + "api/shop", null, JSONWWW.Options.SkipCollisionCheck);
				Assert.True(www.processing);
				using (HttpListenerResponse reply = request.Result.Response)
				{
					byte[] body = Encoding.UTF8.GetBytes("{\"shop\":1}");
					reply.OutputStream.Write(body, 0, body.Length);
				}
				Assert.True(SpinWait.SpinUntil(() => !www.processing, 5000));
				Assert.Equal(1, www.GetResponse().GetInt("shop"));
			}
		}

		/// <summary>
		/// The shop requests, which fail here (no session, relative paths): ShopMainRequest.Send runs its continuation
		/// after the reply; ShopBuyBusterRequest.Send names the booster; a second restore of purchases while the first
		/// is under way ends quietly.
		/// </summary>
		[Fact]
		public void ShopRequestsRunTheContinuationNameTheBoosterAndRestoreOnce()
		{
			EngineLoop.Reset();
			string dataPath = Path.Combine(Path.GetTempPath(), "gamecore-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
			TextWriter stderr = Console.Error;
			StringWriter log = new StringWriter();
			Console.SetError(log);
			try
			{
				GameObject go = new GameObject("Shop");
				bool done = false;
				go.AddComponent<ShopMainRequest>().Send(() => done = true);
				go.AddComponent<ShopBuyBusterRequest>().Send(7);
				PlayerPrefs.SetInt("Player.id_purchase", 1);
				RestorePaymentRequest restore = go.AddComponent<RestorePaymentRequest>();
				restore.RestorePayments();
				restore.RestorePayments();
				EngineLoop.Run(1f);

				Assert.True(done);
				Assert.Contains("/api/shop/buy_booster?booster_id=7", log.ToString());
				Assert.DoesNotContain("Exception", log.ToString());
			}
			finally
			{
				Console.SetError(stderr);
				Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
				if (Directory.Exists(dataPath))
					Directory.Delete(dataPath, true);
			}
		}

		/// <summary>
		/// HideAdminElements: an element destroyed with its scene leaves the list, so reapplying the admin setting
		/// reaches only live ones.
		/// </summary>
		[Fact]
		public void DestroyedAdminElementsLeaveTheList()
		{
			EngineLoop.Reset();
			new GameObject("StateMachine").AddComponent<GameCore.Common.ActionManager>();
			HideAdminElements gone = new GameObject("gone").AddComponent<HideAdminElements>();
			HideAdminElements kept = new GameObject("kept").AddComponent<HideAdminElements>();
			UnityEngine.Object.DestroyImmediate(gone.gameObject);

			Assert.DoesNotContain(gone, HideAdminElements.listOfElements);
			Assert.Contains(kept, HideAdminElements.listOfElements);
		}
	}
}
