using System;
using GameCore.Common;
using GameCore.Common.AudioSystem;
using GameCore.Data;
using GameCore.UI;
using GameCore.UI.CharacterSelection;
using GameCore.UI.Common;
using GameCore.UI.LevelUp;
using GameCore.UI.Lobby;
using GameCore.UI.MainMenu;
using GameCore.UI.Map;
using GameCore.UI.Map.Minimap;
using GameCore.UI.Prefab;
using GameCore.UI.Rewards;
using GameCore.UI.Shop;
using Galvaro.Tools;
using ResourceCollection;
using SimpleJSON;
using UnityEngine;
using static Host.SceneTools;

namespace Host
{
	/// <summary>
	/// The main scene: what Unity loads at start, built in code.
	/// </summary>
	public static class MainScene
	{
		/// <summary>
		/// The inspector values of ActionManager, as a test build sets them.
		/// </summary>
		const int versionCode = 1205;
		const string versionPostfix = "";
		const bool isReleaseVersion = false;

		/// <summary>
		/// The panels: direct children of /UI Root/Camera, each with its components, as PanelPool.RegisterAll finds them.
		/// </summary>
		static readonly Type[][] panels =
		{
			new[] { typeof(UIMainMenu) },
			new[] { typeof(UICharacterSelection), typeof(UICharacterSelection_CategorySwitcher), typeof(UICharacterSelection_SkillWindow) },
			new[] { typeof(UILobby) },
			new[] { typeof(UILoadingScreen) },
			new[] { typeof(UIMap), typeof(UIMapTopLine), typeof(UIMapBottomLine), typeof(PlayerStatusbarManager), typeof(UIMinimap) },
			new[] { typeof(UISettings) },
			new[] { typeof(UILogList) },
			new[] { typeof(UIRewards) },
			new[] { typeof(UILevelUp) },
			new[] { typeof(UIShop) },
			new[] { typeof(UIConnectionMessage) },
			new[] { typeof(UIPrefabs) },
		};

		public static void Build()
		{
			GameObject stateMachine = Root("StateMachine");
			GameObject uiRoot = Root("UI Root");
			GameObject resources = Root("ResourceCollection");
			// the scene was laid out after the config (skill tree, item models); the game loads it itself at start
			JSONNode config = SaveLoad.LoadJSON("Config/config");

			// /StateMachine: StateMachine itself is added last, once the rest is awake
			ActionManager actions = Add<ActionManager>(stateMachine);
			actions.VersionCode = versionCode;
			actions.VersionPostfix = versionPostfix;
			actions.isReleaseVersion = isReleaseVersion;
			Add<AudioManager>(stateMachine);
			Add<SettingsController>(stateMachine);

			// /UI Root
			Add<UIRoot>(uiRoot);
			Add<PrefabCollection>(uiRoot);
			GameObject camera = Child(uiRoot, "Camera");
			Add<Camera>(camera);
			Add<UICamera>(camera);
			camera.tag = "MainCamera";
			foreach (Type[] types in panels)
			{
				GameObject panel = Child(camera, types[0].Name);
				foreach (Type t in types)
					Add(panel, t);
				Dress(panel);
				panel.SetActive(false);
			}
			BuildPanels(camera, config);
			foreach (Type[] types in panels)
				FillAll(camera.transform.Find(types[0].Name).gameObject);
			// the lobby's cards and countdown fade in from nothing
			foreach (TweenAlpha fade in Panel<UILobby>(camera).gameObject.GetComponentsInChildren<TweenAlpha>(true))
				fade.from = 0f;
			GameObject prefabs = Child(camera, "Prefabs");
			Prefabs.Build(prefabs, config);
			// templates: present but asleep, clones are made active
			prefabs.SetActive(false);

			UIDialogs dialogs = Add<UIDialogs>(Child(uiRoot, "Dialogs"));
			Add<TweenAlpha>(Put(dialogs, "labelGlobalMessage", "labelGlobalMessage"));
			Fill(dialogs);

			TooltipManager tooltips = Add<TooltipManager>(Child(uiRoot, "Tooltip"));
			Put(tooltips, "anchor", "anchor");
			Put(tooltips, "bubble_sprite", "anchor/bubble");
			Put(tooltips, "bubble_text", "anchor/bubble/text");
			Put(tooltips, "bubble_tail", "anchor/tail");
			Put(tooltips, "itemDescriptionWidget", "itemDescription/widget");
			Put(tooltips, "labelItemName", "itemDescription/widget/name");
			Put(tooltips, "labelItemDescription", "itemDescription/widget/description");
			Put(tooltips, "wgtLinear", "itemDescription/widget/linear");
			Fill(tooltips);
			tooltips.anchor.gameObject.SetActive(false);
			tooltips.itemDescriptionWidget.gameObject.SetActive(false);

			// /ResourceCollection
			Make(resources, "", typeof(CharactersCollection), typeof(ColorCollection), typeof(ShadersCollection), typeof(TweensCollection));
			ResourceCollectionData(resources);

			// Awake order: ActionManager, then the UI's singletons and AudioManager, then StateMachine
			stateMachine.SetActive(true);
			resources.SetActive(true);
			uiRoot.SetActive(true);
			Add<StateMachine>(stateMachine);
		}

		/// <summary>
		/// The scene's hand-placed parts that code finds by name, walks by position or expects beside it.
		/// Whatever is not placed here gets the default placeholder child.
		/// </summary>
		static void BuildPanels(GameObject camera, JSONNode config)
		{
			// main menu: the locked buttons sit beside a caption and a lock overlay
			UIMainMenu menu = Panel<UIMainMenu>(camera);
			foreach (string field in new[] { "playWithFriendsButton", "joinClanButton" })
			{
				Put(menu, field, field + "Frame/Button");
				Make(menu.gameObject, field + "Frame/Label", typeof(UILabel));
				Make(menu.gameObject, field + "Frame/Lock", typeof(GalvaroSimpleButton));
			}

			// settings: a popup that hides itself
			Put(Panel<UISettings>(camera), "popupWindow", "");

			CharacterSelection(camera, config);
			// the admin buttons show only while the admin setting is on (test builds)
			foreach (string field in new[] { "btnAdminLevelUp", "btnAdminCharReset", "btnAdminAdditem", "btnAdminInventoryClear", "btnAdminSave" })
				Add<HideAdminElements>(Put(Panel<UICharacterSelection>(camera), field, field));

			// lobby: the maniac's card beside the four survivors'
			Put(Panel<UILobby>(camera), "playerManiak", "playerManiak");
			// the countdown shows and hides with its anchor
			Put(Panel<UILobby>(camera), "labelTimer", "objTimerAnchor/labelTimer");

			// map: three item and three skill slots
			UIMapBottomLine bottom = Panel<UIMapBottomLine>(camera);
			Put(bottom, "Items", "Items");
			Put(bottom, "Skills", "Skills");
			bottom.Items.slots = Slots(bottom.Items.gameObject, 3);
			bottom.Skills.slots = Slots(bottom.Skills.gameObject, 3);
			Put(Panel<UIMapTopLine>(camera), "generatorCounter", "generators/counter");
			// the status line starts hidden and fades in over the info line, and out again
			UILabel status = Put(Panel<UIMapTopLine>(camera), "labelStateLine", "labelStateLine").GetComponent<UILabel>();
			status.alpha = 0f;
			status.GetComponent<TweenAlpha>().from = 0f;
			status.GetComponent<TweenAlpha>().duration = 0.25f;
			// the notice that replaces the counter once the exits open (its wording is the scene's, not the code's)
			Make(Put(Panel<UIMapTopLine>(camera), "exitsOpenedMessage", "exitsOpenedMessage"), "Label", typeof(UILabel)).GetComponent<UILabel>().text = "Выходы открыты";
			Put(Panel<UIMap>(camera), "labelPrepare", "panelPrepare/labelPrepare");
			// the stick is hidden until a joystick-controlled player shows it
			Put(Panel<UIMap>(camera), "joystick", "joystick").SetActive(false);
			Add<UIPanel>(Put(Panel<UIMap>(camera), "panelMain", "panelMain"));
			// the minimap's marks: an arrow and a caption each, a colour per MinimapEvent value
			UIMinimap minimap = Panel<UIMinimap>(camera);
			minimap.actions = new UIWidget[3];
			minimap.texts = new UILabel[3];
			for (int i = 0; i < minimap.actions.Length; i++)
			{
				GameObject mark = Child(minimap.gameObject, "Minimap/mark" + i);
				Dress(mark);
				Add<UI2DSprite>(Child(mark, "arrow"));
				minimap.actions[i] = mark.GetComponent<UIWidget>();
				minimap.texts[i] = Add<UILabel>(Child(mark, "text"));
			}
			minimap.colors.AddRange(new[] { new Color(0f, 1f, 0f), new Color(1f, 1f, 0f), Color.white, new Color(1f, 0f, 0f), Color.gray });

			// rewards: the first reward slot, the code lays out the grid from it
			UIRewards rewards = Panel<UIRewards>(camera);
			GameObject reward = Put(rewards, "prefabRewardElement", "Rewards/Element");
			Add<GalvaroSimpleButton>(reward);
			Fill(Add<UIRewards_Element>(reward));
			// the titles' colours (an unset Color is transparent)
			rewards.titleColorWin = new Color(0f, 1f, 0f);
			rewards.titleColorLose = new Color(1f, 0f, 0f);
			// the XP counter is the label the tween writes to
			Add<UILabel>(Child(rewards.gameObject, "rewardTV"));
		}

		/// <summary>
		/// Character selection: frames, inventory grid, item and skill slots, the skill tree per
		/// character (from the config, as the scene was laid out after it), tabs and the skill window.
		/// </summary>
		static void CharacterSelection(GameObject camera, JSONNode config)
		{
			UICharacterSelection selection = Panel<UICharacterSelection>(camera);
			GameObject panel = selection.gameObject;
			UICharacterSelection_CategorySwitcher tabs = panel.GetComponent<UICharacterSelection_CategorySwitcher>();
			UICharacterSelection_SkillWindow window = panel.GetComponent<UICharacterSelection_SkillWindow>();

			// tab buttons, each on its folder sprite; the two tabs' contents
			foreach (string field in new[] { "btnItems", "btnSkills", "btnClothes", "btnShop" })
				Add<UI2DSprite>(Put(tabs, field, "Tabs/" + field + "/Button").transform.parent.gameObject);
			GameObject items = Child(panel, "Items");
			GameObject skills = Child(panel, "Skills");
			tabs.listElementsItems.Add(items);
			tabs.listElementsSkills.Add(skills);

			// the first character frame; the code clones it to the right
			GameObject frame = Put(selection, "wgtFrameSelection", "Frames/Frame");
			Add<GalvaroSimpleButton>(frame);
			Fill(Add<UICharacterSelection_CharacterFrame>(frame));
			frame.transform.parent.localPosition = new Vector3(-600f, 300f, 0f);
			frame.GetComponent<UIWidget>().width = 170;

			// gold beside its positioner
			Add<GalvaroWidgetPositioner>(Put(selection, "goldValue", "Gold/goldValue").transform.parent.gameObject);

			// templates the code clones: an item and a skill frame, with the parts it finds by name
			Templates(panel);
			GameObject itemTemplate = Put(selection, "objPrefabItemElement", "Templates/ItemElement");
			Parts(itemTemplate, "BG", "Ico", "Frame", "ProgressBar", "CounterBg", "CounterLabel");
			GameObject skillTemplate = Put(selection, "objPrefabSkillElement", "Templates/SkillFramePrefab");
			Parts(skillTemplate, "Ico", "Frame", "Upgrade", "Selected");

			// inventory: cell 0, the code lays out the 4x4 grid from it; the first equipment slot beside
			GameObject cell = Put(selection, "objItemFrameElement", "Items/Grid/Cell");
			Add<UICharacterSelection_InventoryElement>(cell);
			cell.transform.parent.localPosition = new Vector3(-300f, 150f, 0f);
			Fill(Make(items, "ItemAnchor", typeof(UICharacterSelection_ItemAnchor)).GetComponent<UICharacterSelection_ItemAnchor>());
			items.transform.Find("ItemAnchor").localPosition = new Vector3(500f, 150f, 0f);

			// skills: the first slot, and the tree, one branch per character named after its id
			GameObject anchor = Put(selection, "mainSkillAnchor", "Skills/SkillAnchor");
			anchor.transform.localPosition = new Vector3(500f, 150f, 0f);
			Put(selection, "anchorSkillTree", "Skills/Tree");
			Put(selection, "labelSkillDescription", "Skills/labelSkillDescription");
			Put(selection, "labelSkillPoints", "Skills/labelSkillPoints");
			Put(selection, "btnSkillUpgrade", "Skills/btnSkillUpgrade");
			SkillTree(selection.anchorSkillTree.gameObject, config);

			// the skill window's parts are inside it
			Put(window, "panel", "SkillWindow");
			Put(window, "popup", "SkillWindow");
			Add<GalvaroWidgetPositioner>(Put(window, "labelBuy", "SkillWindow/btnUpgrade/Buy/labelBuy").transform.parent.gameObject);
			Put(window, "btnUpgrade", "SkillWindow/btnUpgrade");
			Fill(window, "SkillWindow");
			// the button caption's colours (an unset Color is transparent)
			window.colorGray = Color.gray;
			window.colorGreen = new Color(0f, 1f, 0f);
		}

		/// <summary>
		/// One branch per character, named after its id, holding a skill element per skill position
		/// (the positions of the character's "skills" list in Config/config).
		/// </summary>
		static void SkillTree(GameObject tree, JSONNode config)
		{
			foreach (JSONNode character in config["Characters"].Children)
			{
				GameObject branch = Child(tree, character["id"].Value);
				for (int i = 0; i < character["skills"].Value.Split(',').Length; i++)
				{
					GameObject element = NewChild(branch, "Skill" + i);
					element.transform.localPosition = new Vector3(-450f + 170f * (i % 4), 250f - 170f * (i / 4), 0f);
					Add<UICharacterSelection_SkillElement>(element).skillID = i;
					Parts(Child(element, "SkillFramePrefab"), "Ico", "Frame", "Upgrade", "Selected");
				}
			}
		}

		/// <summary>
		/// The parts of an item or skill frame: sprites by name, a label for the counter; "Ico" is the
		/// draggable, pressable, long-pressable icon, dragging the whole frame.
		/// </summary>
		static void Parts(GameObject frame, params string[] names)
		{
			foreach (string name in names)
			{
				GameObject part = Child(frame, name);
				Add(part, name.EndsWith("Label") ? typeof(UILabel) : typeof(UI2DSprite));
				Dress(part);
				if (name == "Ico")
				{
					Add<GalvaroSimpleButton>(part);
					Add<GalvaroLongPress>(part);
					Add<Galvaro_SimpleDragObject>(part);
					part.GetComponent<UIDragObject>().target = frame.transform;
				}
			}
		}

		static GameObject[] Slots(GameObject parent, int count)
		{
			GameObject[] slots = new GameObject[count];
			for (int i = 0; i < count; i++)
			{
				slots[i] = Child(parent, "slot" + i);
				slots[i].transform.localPosition = new Vector3(150f * i, 0f, 0f);
			}
			return slots;
		}

		static T Panel<T>(GameObject camera) where T : Component
		{
			for (int i = 0; i < camera.transform.childCount; i++)
			{
				T c = camera.transform.GetChild(i).GetComponent<T>();
				if (c != null)
					return c;
			}
			return null;
		}

		/// <summary>
		/// Default avatars and level colours the code indexes.
		/// </summary>
		static void ResourceCollectionData(GameObject resources)
		{
			CharactersCollection characters = resources.GetComponent<CharactersCollection>();
			characters.defaultSurvivalsAvatars.Add((Sprite)Placeholder(typeof(Sprite), "defaultSurvivalsAvatar"));
			characters.defaultManiaksAvatars.Add((Sprite)Placeholder(typeof(Sprite), "defaultManiaksAvatar"));
			ColorCollection colors = resources.GetComponent<ColorCollection>();
			for (int i = 0; i < 6; i++)
			{
				colors.colorsItemsLevel.Add(Color.white);
				colors.colorsSkillsLevel.Add(Color.white);
			}
		}
	}
}
