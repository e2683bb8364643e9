/*
 * Leaves footprints while the character moves. A timer counts down by speedMultiplier × deltaTime,
 * and each time it reaches zero a step is placed 0.15 to one side of the character's position,
 * switching sides each time. The step is marked wounded in the Wounded state, and other states
 * place no step but still reset the timer.
 */
using UnityEngine;
using GameCore.Data;

namespace GameCore.Common.Game{
	public class StepController : MonoBehaviour {

		private CharController _character;
		private float _nextStep;
		private float _offset;

		void Awake(){
			_character = GetComponent<CharController>();
			_nextStep = 0f;
			_offset = -1;
		}

		void FixedUpdate ()
		{
			if(!_character.playerObject.moved.value)
				return;
			
			_nextStep -= _character.playerObject.speedMultiplier * Time.deltaTime;
			if(_nextStep > 0)
				return;

			var stepPoint = _character.state.position.value;
			// An offset of -1 or +1 turns the facing by ∓90° to reach the left or right foot. The
			// last argument to `CreateStep` is true for the +1 side.
			stepPoint = stepPoint + Point.FromAngle(_character.state.rotation.value + 90 * _offset)*0.15f;

			switch(_character.state.state.value)
			{
				case PlayerState.Normal:
					Level.instance.levelData.steps.CreateStep( _character.playerObject
															 , stepPoint
															 , _character.state.rotation.value
															 , false
                                                             , _offset>0);
					break;
				case PlayerState.Wounded:
					Level.instance.levelData.steps.CreateStep( _character.playerObject
															 , stepPoint
															 , _character.state.rotation.value
															 , true
                                                             , _offset>0);
					break;
			}

			// With a speed multiplier of 1 a step falls every 0.2 s, and with 2 every 0.1 s.
			_nextStep = 0.2f;
			_offset *= -1;
		}
	}
}
