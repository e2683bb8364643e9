using System;
using GameCore.Common.Game.Items;
using GameCore.UI.Map;
using GameCore.UI.Map.Abilities;
using GameCore.UI.Prefab;
using SimpleJSON;
using UnityEngine;
using static Host.SceneTools;

namespace Host
{
	/// <summary>
	/// The templates the code clones, under /UI Root/Camera/Prefabs, each carrying its PrefabObject id
	/// and the named children the code looks up.
	/// </summary>
	public static class Prefabs
	{
		public static void Build(GameObject prefabs, JSONNode config)
		{
			// UIDialogs.InitPopup: a fading popup whose first child is its label
			GameObject popup = Template(prefabs, "Popup", typeof(TweenAlpha));
			Make(popup, "Label", typeof(UILabel));

			// the map screen's buttons and status marks (found by type: PrefabCollection.GetPrefab<T>)
			GameObject status = Template(prefabs, "MapCharacterStatus");
			Put(Add<UIMapCharacterStatus>(status), "deathProgress", "death/deathProgress");
			Fill(status.GetComponent<UIMapCharacterStatus>());
			GameObject item = Template(prefabs, "ItemButton");
			UIItemButton itemButton = Add<UIItemButton>(item);
			// one widget takes the click, the press and the drag
			Put(itemButton, "button", "button");
			Put(itemButton, "pressEvent", "button");
			Fill(itemButton);
			Template(prefabs, "SkillButton", typeof(UISkillButton));
			// the ability button's parts show and hide with its container
			GameObject ability = Template(prefabs, "AbilityButton");
			UIAbilityButton abilityButton = Add<UIAbilityButton>(ability);
			Put(abilityButton, "button", "container/button");
			Put(abilityButton, "border", "container/border");
			Put(abilityButton, "text", "container/text");
			Fill(abilityButton);
			Template(prefabs, "ObjectStatusbarPlayer", typeof(UIStatusBarPlayer));

			// effects and thrown things, by id (PrefabObject.InstantiatePrefab, AnimationController)
			GameObject energy = Template(prefabs, "HighEnergyEffect");
			Make(energy, "Particles", typeof(ParticleSystem));
			foreach (string id in new[] { "Knife", "Grenade", "Blood", "Poison" })
				Template(prefabs, id);

			// the models of the items, by item name (Level.DropItem)
			foreach (JSONNode row in config["Items"].Children)
			{
				string id = row["name"].Value;
				if (prefabs.transform.Find(id) == null)
					Template(prefabs, id);
			}
		}

		/// <summary>
		/// A template named id with its PrefabObject and components, fields filled.
		/// </summary>
		public static GameObject Template(GameObject prefabs, string id, params Type[] types)
		{
			GameObject go = Make(prefabs, id, types);
			Dress(go);
			Add<PrefabObject>(go).id = id;
			return go;
		}
	}
}
