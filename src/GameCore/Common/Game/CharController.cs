/*
 * Client-side controller for one player's character. It mirrors the shared PlayerObject state in
 * the scene transform, moves through a CharacterController, and blocks pathfinding around the
 * character while it stands still. Init must run first: it stores the player, wires ability
 * recovery, stun, movement and visibility listeners into tails, and places the character.
 * FixedUpdate then turns rotation targets from Move into motion and writes the resulting position
 * and rotation back into the shared state. UpdateSounds loops activity sounds and warns a local
 * survivor when a visible maniac is near.
 */
using System.Collections.Generic;
using System.Linq;
using GameCore.Common.AudioSystem;
using GameCore.Data;
using UnityEngine;

using GameCore.Server.Game;
using GameCore.Common.Game.Abilities;
using GameCore.Common.Game.Items;
using GameCore.UI.Map;
using GameCore.Common.Game.Effects;
using GameCore.Tools;
using Net;
using Pathfinding;

namespace GameCore.Common.Game
{
	public class CharController : MonoBehaviour
	{
		public PlayerObject playerObject;
		public GameObject avatar;

		public Cell<bool> visible = new Cell<bool>();

		public ConnectionCollector tails = new ConnectionCollector();

		private SpawnPoint _hang;

		public float rotationDamping = 10f;

		private float _targetVelocity;

		private float _targetRotation;

		private CharacterController _charController;

		public PlayerData state
		{
			get { return this.playerObject.state; }
		}

		public CharacterData data
		{
			get { return this.playerObject.data; }
		}

		public List<Cell<BaseItem>> slots
		{
			get { return this.playerObject.slots; }
		}

		public List<BaseAbility> abilities
		{
			get { return this.playerObject.abilities; }
		}

		public bool stunned
		{
			get
			{
				return this.playerObject.stunned.value;
			}
		}

		public bool dead
		{
			get
			{
				return this.state.state.value == PlayerState.Dead;
			}
		}

		/// <summary>
		/// The multiplier is clamped to the range 0 to 1.5, and a StunEffect forces it to 0. For
		/// example, a multiplier of 2 with data.speed 4 gives 4 × 1.5 = 6.
		/// </summary>
		public float speed
		{
			get
			{
	            float multiplier = Mathf.Clamp(this.playerObject.speedMultiplier, 0, 1.5f);

	            if (this.playerObject.HasEffect<StunEffect>())
	            {
	                multiplier = 0;
	            }
	            return this.data.speed * multiplier;
	        }
		}

		private Pathfinding.GraphUpdateObject _graphUpdate;
		/// <summary>
		/// True while a graph update marks the character's area unwalkable.
		/// </summary>
		public bool blocked
		{
			get { return this._graphUpdate != null; }
		}

		private AudioSource audioSource;

		public void Init(PlayerObject playerObject)
		{
			this.playerObject = playerObject;

	        // Each ability's recovery request extends this character's recovery time.
	        playerObject.abilities.ToList().ForEach(ability =>
	            {
	                ability.recoverStream.Listen(Recover).AddTo(this.tails);
	            });

	        // When a stun ends, the spawn point claimed by Hang is released so it counts again.
	        playerObject.state.isStunned.ListenUpdates(val =>
	            {
	                if(!val && _hang != null)
	                {
	                    _hang.ignore = false;
	                    _hang = null;
	                }
	            }).AddTo(this.tails);

			this._charController = GetComponent<CharacterController>();
			this.avatar = GetComponent<AnimationController>().avatar;

			SetPosition(this.state.position.value);

			if (this.playerObject.state.role == Role.Survivor)
			{
				// Survivors ignore collisions with objects tagged Exit.
				GameObject[] exits = GameObject.FindGameObjectsWithTag("Exit");

				for (int i = 0; i < exits.Length; ++i)
				{
					Physics.IgnoreCollision(this._charController, exits[i].GetComponent<Collider>());
				}
			}

			// Stopping makes the character an obstacle for pathfinding. Moving again does not
			// unblock here, because the next DisableWalkability restores the old area first.
			playerObject.moved.Bind(val =>
			                        {
				                        if (!val)
				                        {
					                        DisableWalkability();
				                        }
			                        }).AddTo(this.tails);

			// Moves the whole avatar hierarchy to the visible or hidden layer. The cameras'
			// culling masks decide which of the two is drawn.
			this.visible.Bind(val =>
			                  {
				                  SetLayerRecursively(avatar, LayerMask.NameToLayer(val ? "Characters" : "CharactersHidden"));
			                  }).AddTo(this.tails);
		}
		
		void OnDestroy()
		{
			if (this.tails != null)
			{
				this.tails.Dispose();
				this.tails = null;
			}
		}

		public void SetPosition(Point position)
		{
			transform.position = position.Convert2DToTopDown();
		}

		public void Move(Point move)
		{
			// This only sets targets. A zero-length move stops the character but keeps the last
			// heading.
			_targetVelocity = move.Length() > 0 ? speed : 0;

			if (move.Length() > 0)
			{
				_targetRotation = move.Direction();
			}
		}

		/// <summary>
		/// Places the character on the spawn point and marks it ignored until the stun ends.
		/// </summary>
		public void Hang(SpawnPoint spawnPoint)
		{
			this.SetPosition(spawnPoint.position);
			this._hang = spawnPoint;
			this._hang.ignore = true;
		}

		public void SetDeathProgress(float value)
		{
			this.playerObject.deathStream.Send(value);
		}

		public void SetState(PlayerState st)
		{
			this.state.state.value = st;
		}

		public void SetActivity(PlayerActivity activity)
		{
			this.state.activity.value = activity;
		}

		public void CollectDrop(DropObject drop)
		{
			AudioManager.Play(AudioList.ItemDrop);
			AudioManager.AddSound3D(AudioManager.lastUsedSource, transform);

			if (this.playerObject == Level.instance.cameraController.currentPlayer.playerObject)
			{
				// Only the player the camera follows gets the notification and the statistic
				// request. Every player receives the item.
				UIMapTopLine.inst.SetInfo("[A5A5A5FF]Найден предмет \"[-]" + drop.item.item.title + "[A5A5A5FF]\"", 3);
				StatisticRequest.Send(8);
			}

			ItemProcessor.AddItem(this.playerObject, drop.item);
		}

		/// <summary>
		/// Recovery never shortens: a new time of 0.5 s does not override 2 s already pending.
		/// </summary>
		public void Recover(float time)
		{
			this.state.recovery.value = System.Math.Max(time, this.state.recovery.value);
		}

		/// <summary>
		/// Does nothing unless blocked. It reuses the stored update object with walkability set
		/// back to true and then forgets it.
		/// </summary>
		public void EnableWalkability()
		{
			if (!this.blocked)
				return;

			this._graphUpdate.setWalkability = true;
			AstarPath.active.UpdateGraphs(this._graphUpdate);
			this._graphUpdate = null;
		}

		/// <summary>
		/// Restores any previous block first, so at most one blocked area exists. It then marks the
		/// controller's bounds, widened by 0.2 on each axis, as unwalkable.
		/// </summary>
		public void DisableWalkability()
		{
			this.EnableWalkability();
			Bounds bounds = this._charController.bounds;
			bounds.Expand(0.2f);
			this._graphUpdate = new Pathfinding.GraphUpdateObject(bounds);
			this._graphUpdate.modifyWalkability = true;
			this._graphUpdate.setWalkability = false;
			AstarPath.active.UpdateGraphs(this._graphUpdate);
		}

		private void FixedUpdate()
		{
			// Sounds are cancelled whenever the avatar is missing, and movement then stops too.
			UpdateSounds(this.avatar == null);
			if (this.avatar == null)
				return;

			UpdatePosition(Time.deltaTime);
		}

		private void UpdatePosition(float delta)
		{
			// Recovery counts down every tick. While it is above zero the character neither turns
			// nor moves.
			state.recovery.value -= delta;
			if (state.recovery.value > 0.0f)
			{
				return;
			}

			// Rotation eases toward the target at rotationDamping × delta per tick, 10 × 0.02 =
			// 0.2 of the remaining angle for a 50 Hz fixed step.
			state.rotation.value = Mathf.LerpAngle(state.rotation.value, _targetRotation, rotationDamping * delta);

			var angle = Mathf.DeltaAngle(state.rotation.value, _targetRotation);

			// Turning more than 30 degrees from the target, either way, cuts speed to 15 percent.
			var slowDown = System.Math.Abs(angle) > 30 ? 0.15f : 1;

			var position = state.position.value;

	        // Moves along the current facing, not the input direction, and converts the 2D vector
	        // to the top-down world. The resulting transform position becomes the shared position.
	        _charController.SimpleMove((Point.FromAngle(state.rotation.value) * _targetVelocity * slowDown).Convert2DToTopDown());
	        state.position.value = transform.position.ConvertTopDownTo2D();

	        position -= state.position.value;

			// Moving means a displacement over 0.01 this tick and a nonzero speed, so pushing
			// against a wall reports speed 0.
			bool isMoving = position.Length() > 0.01f && this.speed > 0;
			playerObject.speedStream.Send(isMoving ? speed : 0.0f);

			playerObject.moved.value = isMoving;

			// Any busy ability with a target turns the character toward that target. A later
			// ability in the list wins.
			for (var i = 0; i < playerObject.abilities.Count; ++i)
			{
				var ability = playerObject.abilities[i];
				if (ability.busy && ability.target != null)
				{
					this._targetRotation = this.state.position.value.Direction(ability.target.GetPosition());
				}
				
			}

			// The state angle is offset by 90 degrees to match the model's yaw, keeping the other
			// axes unchanged.
			transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, (this.state.rotation.value + 90.0f), transform.localEulerAngles.z);
		}

		public static void SetLayerRecursively(GameObject go, int layerNumber)
		{
			foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
			{
				trans.gameObject.layer = layerNumber;
			}
		}

		private void UpdateSounds(bool isCancelAll)
		{
			// Idle also counts as a cancel, so activity loops stop when the player goes idle.
			if (!isCancelAll && state.activity.value == PlayerActivity.Idle)
			{
				isCancelAll = true;
			}

			if (isCancelAll && this.audioSource != null)
			{
				this.audioSource.loop = false;
				this.audioSource.Stop();
				this.audioSource = null;
			}
			else if (state.activity.value == PlayerActivity.Heal || state.activity.value == PlayerActivity.Free || state.activity.value == PlayerActivity.Repair || state.activity.value == PlayerActivity.Open)
			{
				// A new clip starts only when no looping source is playing. Switching, for
				// example, from Heal to Repair keeps the current loop.
				if (this.audioSource == null || !this.audioSource.isPlaying || !this.audioSource.loop)
				{
					var pitch = 1.0f;

					switch (state.activity.value)
					{
						case PlayerActivity.Free:
						case PlayerActivity.Heal:
							AudioManager.Play(AudioList.PlayerRevive);
							pitch = 0.6f;
							break;
						case PlayerActivity.Repair:
							AudioManager.Play(AudioList.PlayerRepair);
							pitch = 0.5f;
							break;
						case PlayerActivity.Open:
							AudioManager.Play(AudioList.OpenChest);
							pitch = 0.4f;
							break;
					}

					// The source just played is kept, placed on this character, looped and pitched
					// for its activity.
					this.audioSource = AudioManager.lastUsedSource;
					AudioManager.AddSound3D(this.audioSource, this.transform);
					this.audioSource.loop = true;
					this.audioSource.pitch = pitch;
				}
			}

			const float distanceWarningSound = 50;
			const float timeBetweenWarningSound = 6;
			// Applies only to the locally controlled survivor.
			if (Level.instance.characterController == this && this.playerObject.state.role == Role.Survivor)
			{
				this.lastManiakEvent -= Time.fixedDeltaTime;
				var maniac = Level.instance.GetNearestTarget(this.playerObject.state.position.value, Role.Maniac);
				var distance = maniac == null ? 0 : maniac.state.position.value.Distance(this.playerObject.state.position.value);
				if (maniac != null && maniac.visible.value && distance < distanceWarningSound)
				{
					if (this.lastManiakEvent <= 0)
					{
						StatisticRequest.Send(12);
						AudioManager.Play(AudioList.EvilLaugh);
					}
					// The timer is reset to 6 on each tick while a visible maniac is within 50
					// units. The laugh therefore plays on approach and again only after the maniac
					// has been out of range or hidden for 6 seconds.
					this.lastManiakEvent = timeBetweenWarningSound;
				}
				else if (maniac == null)
				{
					// With no maniac, the laugh plays one second after one appears nearby.
					this.lastManiakEvent = 1;
				}
			}
		}

		/// <summary>
		/// Countdown in seconds for the maniac warning sound.
		/// </summary>
		private float lastManiakEvent;
	}
}
