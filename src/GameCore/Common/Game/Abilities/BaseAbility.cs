/*
 * Defines the shared lifecycle of player abilities and how they are created from AbilityData by
 * class name. Activate attaches an ability to its carrier and ties its cooldown to the game timer.
 * Analyze either triggers the ability on each candidate target or reports, through the carrier's
 * ability stream, whether it could be used. Trigger runs Process as a coroutine on ActionManager;
 * Process starts the cooldown, runs the subclass's ProcessInner and then signals completion.
 * Cancel and Dispose stop that work.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameCore.Common.Game.Effects;
using GameCore.Data;
using GameCore.Tools;
using GameCore.UI.Map;
using GameCore.Server.Game;
using GameCore.Common.AudioSystem;
using GameCore.UI.Common.Gizmos;

namespace GameCore.Common.Game.Abilities
{	
	public class AbilityData
	{
		public string id;
		public string title;
		public bool auto;
		public string parameters;
	}

	public static class AbilityProcessor
	{
		public static void AddAbility(PlayerObject carrier, BaseAbility ability)
		{
			ability.Activate(carrier);
		}

		public static void RemoveAbility(PlayerObject carrier, BaseAbility ability)
		{
			ability.Dispose();
		}
	}
	
	public static class AbilityFactory
	{
		public static BaseAbility CreateAbility(AbilityData data)
		{
			// data.id must be a class name inside this namespace; the data and its parameter
			// string both go to ReflectionUtil.Instantiate.
			return ReflectionUtil.Instantiate<BaseAbility>("GameCore.Common.Game.Abilities." + data.id, data, data.parameters);
		}
	}

	public class BaseAbility
	{
		public int skillId;
		public int skillLevel;
	
		public AbilityData ability;
		public PlayerObject carrier;
		public IMapObject target;
		public float range;
		public float duration;
		public float prepare;
		public float recover;
		public float cooldown;

		public EmptyStream triggerStream = new EmptyStream();
		public Stream<float> recoverStream = new Stream<float>();
		public EmptyStream doneStream = new EmptyStream();

		protected List<PlayerState> carrierAllowedStates = new List<PlayerState>();

		private Cell<float> cooldownTime = new Cell<float>();
		private Coroutine mainCoro;
		private Coroutine innerCoro;
		private ConnectionCollector tails = new ConnectionCollector();
		private ConnectionCollector timerTails = new ConnectionCollector();

		public BaseAbility(AbilityData data)
		{
			ability = data;
		}

		#region ATTRIBUTES
		public virtual bool active
		{
			get{ return true;} 
		}

		public virtual bool interactable
		{
			get{ return true;} 
		}

		public virtual bool special
		{
			get{ return false; }
		}

		public virtual bool allowMovement
		{
			get{ return false;}
		}

		public bool busy
		{
			get;
			private set;
		}

		public virtual ICell<float> GetProgressCell(IMapObject target)
		{
			return null;
		}

		public ICell<float> cooldownCell
		{
			// Fraction of cooldown left: with prepare 1, cooldown 4 and 2.5 seconds remaining it
			// reads 0.5. The timer keeps decreasing past 0, so the value can go negative.
			get{ return cooldownTime.Select(val => val / (prepare+cooldown)); }
		}
		#endregion

		public virtual MinimapNotification notification
		{
			get{ return null; }
		}

		#region INIT
		protected virtual void SetAllowedStates()
		{
			// Subclasses override this to change which carrier states allow use; it runs on each
			// Activate.
			carrierAllowedStates.Add(PlayerState.Normal);
			carrierAllowedStates.Add(PlayerState.Adrenaline);
			carrierAllowedStates.Add(PlayerState.Wounded);
		}

		public void Activate(PlayerObject carrier)
		{
			this.carrier = carrier;
			carrier.abilities.Add(this);

			this.SetAllowedStates();

			// Every game-timer tick subtracts its delta from the cooldown; the subscription lives
			// until Dispose releases timerTails.
			GameLogic.gameTimer.deltaTime.Listen(val => cooldownTime.value -= val, Priority.Normal).AddTo(timerTails);
		}
		#endregion

		#region OPERATIONS
		public void SetTarget(IMapObject target)
		{
			if(!CheckTarget(target, true))
				return;
			
			this.target = target;
		}

		public void Analyze(bool forceAuto=false)
		{
			bool result = true;
			if(forceAuto && this.carrier == Level.instance.cameraController.currentPlayer.playerObject && this.GetType()==typeof(ThrowKnife))
				result = false;
			
			var targets = this.GetTargets();
			int count = targets.Count;
			for(int i=0; i<count; i++)
			{
				// Any target that triggers or reports as usable sets result. The auto path counts
				// a target as handled even when Trigger then declines.
				if(AnalyzeAbilityTarget(targets[i], forceAuto))
					result = true;
			}
			
			if(forceAuto)
			{
				if(this.GetType()==typeof(ThrowKnife))
				{
					if(result)
					{
						AudioManager.Play(AudioList.AttackKnife, 0.7f);
						
						var ch = Level.GetCharacterByPlayerObject((PlayerObject)target);
						if(ch!=null)
							AudioManager.AddSound3D(AudioManager.lastUsedSource, ch.transform);
					}else if(this.carrier == Level.instance.cameraController.currentPlayer.playerObject)
					{
						UIMapTopLine.inst.SetInfo("[A5A5A5FF]Сейчас это умение использовать нельзя", 3f);
					}
				}else if(this.GetType()==typeof(Chainsaw))
				{
					Debug.LogError("CHAINSAW!");
					if(result)
					{
						AudioManager.Play(AudioList.Attack);
						
						var ch = Level.GetCharacterByPlayerObject(carrier);
						if(ch!=null)
							AudioManager.AddSound3D(AudioManager.lastUsedSource, ch.transform);
					}
				}
			}
		}

		bool AnalyzeAbilityTarget(IMapObject tar, bool forceAuto)
		{
			// Auto abilities validate with the real range and the not-busy check, then fire at
			// once. Interactive ones only report availability, checked against the fixed 5 unit
			// range and ignoring busy.
			if(ability.auto || forceAuto)
			{
				bool result = this.active && this.CheckCarrier(true) && this.CheckTarget(tar, true);
				if(!result)
					return false;
				this.SetTarget(tar);
				this.Trigger();
				return true;
			}else if(interactable)
			{
				bool result = this.active && this.CheckCarrier(false) && this.CheckTarget(tar, false);
				// The pooled result is held locked only for the duration of the send.
				var pack = PoolObject<AbilityCheckResult>.FromPool();
				pack.Lock();
				pack.ability = this;
				pack.target = tar;
				pack.result = result;
				carrier.abilityStream.Send(pack);
				pack.Unlock();
				return result;
			}
			
			return false;
		}

		public bool Trigger()
		{
			// A cooldown still above 0, or a target out of range, refuses the trigger with no side
			// effects.
			if(busy || !CheckTarget(target, true) || !CheckAbility())
				return false;
			
			busy = true;
			mainCoro = ActionManager.Instance.StartCoroutine(Process());
			
			triggerStream.Send();
			
			return true;
		}

		protected void Recover()
		{
			recoverStream.Send(recover);
		}

		public void Cancel()
		{
			if(innerCoro != null)
				ActionManager.Instance.StopCoroutine(innerCoro);
			innerCoro = null;
			
			if(mainCoro != null)
				ActionManager.Instance.StopCoroutine(mainCoro);
			mainCoro = null;
			
			CancelInner();
			
			busy = false;
			
			tails.Dispose();
		}

		protected virtual void CancelInner()
		{

		}
		#endregion

		#region CHECKERS
		public bool Check(bool process=true)
		{
			// With process true, a moving carrier fails unless the ability allows movement;
			// process false skips that check.
			return CheckCarrier() && CheckAbility() && CheckTarget(target, true) && (!process || this.allowMovement || CheckMovement());
		}

		public virtual bool CheckCarrier(bool forUse=false)
		{
			return !(busy&&forUse) && carrier.CheckState(carrierAllowedStates) && !carrier.HasEffect<StunEffect>();
		}

		public bool CheckMovement()
		{
			return !carrier.moved.value;
		}

		public bool CheckAbility()
		{
			return cooldownTime.value <= 0f;
		}

		public bool CheckRange(IMapObject target, bool overrideDistance=false)
		{
			// overrideDistance replaces the ability's own range with a fixed 5; CheckTarget sets
			// it whenever checkDistance is false.
			float r = !overrideDistance ? range : 5f;
			return carrier.Distance(target) <= r;
		}

		public virtual bool CheckTarget(IMapObject target, bool checkDistance)
		{
			return target!=null && CheckRange(target, !checkDistance); 
		}

		public virtual bool CheckDone(IMapObject target)
		{
			return target!=null;
		}

		protected virtual List<IMapObject> GetTargets()
		{
			List<IMapObject> list = new List<IMapObject>();
			list.Add(carrier);
			return list;
		}
		#endregion

		#region PROCESS
		IEnumerator Process()
		{
			// The cooldown covers preparation too: prepare 1 and cooldown 4 block reuse for 5
			// seconds from the trigger.
			cooldownTime.value = this.prepare + cooldown;

			carrier.abilityStartStream.Send(this);
			
			innerCoro = ActionManager.Instance.StartCoroutine(ProcessInner());
			
			// Waiting on the inner coroutine lets subclasses set how long the ability runs. Cancel
			// stops both coroutines, so busy is cleared there instead.
			yield return innerCoro;
			
			busy = false;
			
			if(CheckDone(target))
				doneStream.Send();
		}

		protected virtual IEnumerator ProcessInner()
		{
			yield break;
		}
		#endregion

		/// <summary>
		/// Cancels running work, stops the cooldown subscription and detaches from the carrier;
		/// after this the cooldown no longer ticks.
		/// </summary>
		public void Dispose()
		{
			Cancel();
			timerTails.Dispose();
			carrier.abilities.Remove(this);
		}
	}
}
