/*
 * Turns a character's game events into Animator parameters, animation states, particles and 3D
 * sounds. Start looks up the sibling CharController and subscribes to its player's attack, damage,
 * scream, speed, special-action and stun streams and to its state and activity cells. All of these
 * subscriptions go into one collector, which OnDestroy disposes. Play marks survivors busy, and a
 * coroutine clears busy once the Animator is in a transition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameCore.Common.AudioSystem;
using GameCore.Common.Game.Effects;
using GameCore.Common.Game.Items;
using GameCore.Data;
using GameCore.Server.Game;
using GameCore.UI.Map;
using GameCore.UI.Prefab;
using UnityEngine;

namespace GameCore.Common.Game
{
	public class AnimationController : MonoBehaviour
	{
		public CharController character;
		public Animator animator;

		[NonSerialized]
		public Dictionary<string, GameObject> particles = new Dictionary<string, GameObject>();
		[NonSerialized]
		public GameObject bloodRound;
		private float bloodRoundTimer;

		private ConnectionCollector tails;

		public GameObject avatar
		{
			get { return animator.gameObject; }
		}

		private void Start()
		{
			character = GetComponent<CharController>();

			tails = new ConnectionCollector();
			// Every subscription is added to tails, so a single Dispose call in OnDestroy detaches
			// the component from the player.
			character.playerObject.attackStream.Listen(OnAttack).AddTo(tails);
			character.playerObject.damageStream.Listen(OnHit).AddTo(tails);
			character.playerObject.screamStream.Listen(OnScream).AddTo(tails);
			// Bind, unlike Listen, presumably also delivers the current value, so the animator
			// starts in step with the present state.
			character.state.state.Bind(OnChangeState).AddTo(tails);
			character.state.activity.Bind(OnChangeActivity).AddTo(tails);
			character.playerObject.speedStream.Listen(OnChangeSpeed).AddTo(tails);
			character.playerObject.specialActionStream.Listen(OnSpecialAction).AddTo(tails);
			character.playerObject.stunned.ListenUpdates(OnStunned).AddTo(tails);
		}

		private void OnDestroy()
		{
			if (tails != null)
			{
				tails.Dispose();
				tails = null;
			}
		}

		private void Update()
		{
			// Counts down and then shows the blood effect, but only if no speed change reset the
			// timer first.
			if (bloodRoundTimer > 0)
			{
				bloodRoundTimer -= Time.deltaTime;
				if (bloodRoundTimer <= 0 && bloodRound != null)
				{
					bloodRound.SetActive(true);
				}
			}
		}

		private void OnChangeState(PlayerState state)
		{
			animator.SetInteger("state", (int)state);

			switch (state)
			{
				case PlayerState.Stunned:
					if (character.state.role == Role.Survivor)
					{
						StartCoroutine(Fall());
					}
					break;

				case PlayerState.Dead:
					StartCoroutine(Death());
					break;
			}
		}

		private void OnChangeActivity(PlayerActivity activity)
		{
			if (character.playerObject.state.role == Role.Survivor)
			{
				animator.SetInteger("activity", (int)activity);
			}
		}

		/// <summary>
		/// Speed updates are ignored while stunned or dead, so they cannot hide the blood effect or
		/// override the fallen pose.
		/// </summary>
		private void OnChangeSpeed(float speed)
		{
			if (character.stunned || character.dead)
			{
				return;
			}

			bloodRoundTimer = 0;
			if (bloodRound != null)
			{
				bloodRound.SetActive(false);
			}

			animator.SetFloat("speed", speed);
		}

		private void OnSpecialAction(string action)
		{
			Play(action);
		}

		private void OnStunned(bool value)
		{
			animator.SetBool("stunned", value);
		}

		private void OnAttack(IMapObject target)
		{
			if (target is PlayerObject)
			{
				if (character.state.role == Role.Maniac)
				{
					// Only a maniac hitting a player picks a numbered attack clip from the level's
					// shared random source and plays the attack sound at this character. Hits on
					// anything else play Slam.
					Play("Attack0" + GameLogic.levelData.random.Next(1, 3));
					AudioManager.Play(AudioList.Attack);
					AudioManager.AddSound3D(AudioManager.lastUsedSource, this.character.transform);
				}
			}
			else
			{
				Play("Slam");
			}
		}

		private void OnHit(string type)
		{
			Play("Hit");
			// The pain scream is delayed half a second after the hit animation. Invoke finds the
			// method by name, so renaming PlaySoundScreamPain breaks this call.
			Invoke("PlaySoundScreamPain", 0.5f);
			// One particle object per damage type is created the first time and then reused,
			// placed two units above the character.
			if (!particles.ContainsKey(type))
			{
				var p = NGUITools.AddChild(gameObject, PrefabCollection.GetPrefab(type));
				p.transform.localPosition = Vector3.up * 2;
				particles.Add(type, p);
			}

			var particle = particles[type];
			// Deactivating and then reactivating the object restarts its particle effect even if
			// it is still playing.
			particle.SetActive(false);
			particle.SetActive(true);
		}

		private void OnScream(Scream scream)
		{
			// A failed scream makes no sound. A FEAR scream uses the plain scream, and every other
			// type uses the pain scream.
			if (!scream.success)
			{
				return;
			}

			if (scream.type == Scream.FEAR)
			{
				PlaySoundScream();
			}
			else
			{
				PlaySoundScreamPain();
			}
		}

		private IEnumerator Fall()
		{
			Play("Fall");

			yield break;
		}

		private IEnumerator Death()
		{
			yield break;
		}

		private void PlaySoundScreamPain()
		{
			// A character id of 1 selects the women's clip, and every other id selects the men's.
			// AddSound3D then attaches the most recently used source to this character.
			if (character.state.character.id == 1)
			{
				AudioManager.Play(AudioList.ScreamPainWomen);
			}
			else 
			{
				AudioManager.Play(AudioList.ScreamPainMen);
			}
			AudioManager.AddSound3D(AudioManager.lastUsedSource, this.character.transform);

		}

		private void PlaySoundScream()
		{
			if (character.state.character.id == 1)
			{
				AudioManager.Play(AudioList.ScreamWoman);
			}
			else
			{
				AudioManager.Play(AudioList.Scream);
			}
			AudioManager.AddSound3D(AudioManager.lastUsedSource, this.character.transform);
		}

		/// <summary>
		/// Only survivors have the busy flag set, so the maniac's animator never uses it.
		/// </summary>
		private void Play(string state)
		{
			if (character.playerObject.state.role == Role.Survivor)
			{
				animator.SetBool("busy", true);
			}

			animator.Play(state);
			StartCoroutine(WaitForAnimationEnd());
		}

		private IEnumerator WaitForAnimationEnd()
		{
			// Polls each frame until layer 0 enters a transition, which is taken as the end of the
			// played state.
			while (!animator.IsInTransition(0))
			{
				yield return null;
			}

			if (character.playerObject.state.role == Role.Survivor)
			{
				animator.SetBool("busy", false);
			}
		}
	}
}
