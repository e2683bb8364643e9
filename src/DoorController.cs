/*
 * Runs a door's scene object on behalf of a Door model. Assigning `door` copies the positions of
 * the door's active AnchorPoint children into the model and subscribes to its hit stream. A lethal
 * hit knocks the door away with physics, while a non-lethal hit lets it jolt briefly before it
 * settles. Each physics step opens the door while a survivor is close and closes it otherwise,
 * until the door's hp reaches zero. `Start` creates the rigidbody and finds the collider that the
 * hit handler uses, and it registers the door in the static `doors` map by its child SpawnPoint.
 */
using System.Collections.Generic;
using System.Linq;
using GameCore.Common.AudioSystem;
using GameCore.Data;
using GameCore.Data.MapObjects;
using GameCore.Server.Game;
using GameCore.Tools;
using GameCore.Tools.Physic;
using UnityEngine;

public class DoorController : MonoBehaviour
{
	public const float openDist = 2.5f;
	private Door _door;
	public TweenRotation openTween;
	private Rigidbody rigidBody;

	public Door door
	{
		set
		{
			_door = value;
			_door.anchors = gameObject.GetComponentsInChildren<AnchorPoint>().Select(val => val.position).ToList();
			_door.hitStream.Listen(val =>
				{
					// Every hit first makes the body non-kinematic so that physics can move it.
					rigidBody.isKinematic = false;

					if (_door.hp.value <= 0)
					{
						// The push points from the attacker toward the door and is scaled to
						// length 8. It is then turned into a top-down 3D vector and applied as an
						// instant velocity change at the collider's centre.
						var point = _door.GetPosition() - val.GetPosition();
						point.SetLength(8);
						rigidBody.AddForceAtPosition(
							point.Convert2DToTopDown(),
							collider.bounds.center,
							ForceMode.VelocityChange);
						// The collider is turned off and moved to the Decors layer while the door
						// flies off. After 0.2 s it is enabled again, and after 3 s
						// `DisablePhysics` freezes the door and turns the collider off for good.
						collider.enabled = false;
						collider.gameObject.layer = LayerMask.NameToLayer("Decors");
						Invoke("EnableCollider", 0.2f);
						Invoke("DisablePhysics", 3);
						AudioManager.Play(AudioList.AttackBit);
						AudioManager.AddSound3D(AudioManager.lastUsedSource, transform);
					}
					else
					{
						collider.enabled = true;
						// On a non-lethal hit the door can move for 0.2 s before it becomes
						// kinematic again.
						Invoke("EnableKinematic", 0.2f);
						AudioManager.Play(AudioList.AttackBit);
						AudioManager.AddSound3D(AudioManager.lastUsedSource, transform);
					}
				});
		}
	}

	private void EnableCollider()
	{
		collider.enabled = true;
	}

	private void EnableKinematic()
	{
		rigidBody.isKinematic = true;
	}

	private void DisablePhysics()
	{
		rigidBody.isKinematic = true;
		collider.enabled = false;
	}

	public Collider collider { get; private set; }

	public SpawnPoint spawn { get; private set; }

	private void Start()
	{
		openTween.duration = Level.instance.levelData.doorOpenTime;
		EventDelegate.Add(openTween.onFinished, () =>
			{
                if (destroyed)
                    return;
			});
		rigidBody = gameObject.AddComponent<Rigidbody>();
		rigidBody.isKinematic = true;
		collider = GetComponentInChildren<Collider>();
		spawn = GetComponentInChildren<SpawnPoint>();
		// Dictionary.Add throws if another door has already registered under the same SpawnPoint.
		doors.Add(spawn, this);
	}

    private bool destroyed = false;

    private void FixedUpdate()
	{
		if (_door == null)
			return;

		if (destroyed)
			return;

		// The first step that sees hp at or below zero latches `destroyed`, so the door is never
		// opened or closed again.
		if (_door != null && _door.hp.value <= 0 && !destroyed)
		{
			destroyed = true;
			return;
		}

		// The search starts at 3.5, above openDist. With no survivors the door stays closed, and
		// with survivors at distances 4 and 2 the minimum is 2, which is below 2.5, so the door
		// opens.
		var minDist = 3.5f;

		GameLogic.survivors.ForEach(pl =>
			{
                var point = transform.position.ConvertTopDownTo2D();
				var dist = pl.GetPosition().Distance(point);
				if (minDist > dist)
					minDist = dist;
			});

		var survivorNear = minDist < openDist;

		// The collider, tween and sound are changed only when the open state flips.
		if (_door.opened == survivorNear)
			return;

		_door.opened = survivorNear;
		// The collider blocks only while the door is closed.
		collider.enabled = !_door.opened;
		if (_door.opened){
			openTween.PlayForward();
			AudioManager.Play(AudioList.DoorOpen);
			AudioManager.AddSound3D(AudioManager.lastUsedSource, transform);
			// The same clip plays for opening and closing, at pitch 1.05 for opening and 0.95 for
			// closing.
			AudioManager.lastUsedSource.pitch = 1.05f;
		}
		else{
			openTween.PlayReverse();
			AudioManager.Play(AudioList.DoorOpen);
			AudioManager.AddSound3D(AudioManager.lastUsedSource, transform);
			AudioManager.lastUsedSource.pitch = 0.95f;
		}
	}

	public static Dictionary<SpawnPoint, DoorController> doors = new Dictionary<SpawnPoint, DoorController>();
}
