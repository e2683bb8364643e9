/*
 * Controls which player the view follows and sets up the main and minimap cameras. Awake derives
 * fields of view from the screen aspect and binds two integer cells. The main cell copies the old,
 * third-person or first-person template into dynamicCamera, and the minimap cell picks between two
 * minimap samples and swaps the lights. FixedUpdate sets every player's visibility from the
 * current player's point of view and updates both cells. ShowPlayer retargets all followers and
 * re-subscribes to the shown player's camera distance.
 */
using System.Collections.Generic;
using System.Linq;
using GameCore.Common.Game.Effects;
using GameCore.Tools.CameraFollow;
using GameCore.Tools.LightRendering;
using GameCore.UI.Map;
using UnityEngine;

namespace GameCore.Common.Game
{
	public class CameraController : MonoBehaviour
	{
		public List<CharController> players;
		public CharController currentPlayer;

		public SmoothFollow oldContainer;
		public SmoothFollow newContainer;

		//lights
		public Light flashlight;
		public Light pointlight;

		public Camera dynamicCamera;
		public Camera thirdPersonCamera;
		public Camera firstPersonCamera;
		public Camera oldCamera;
		CameraLightRenderer minimapCameraLightRenderer;
		public Camera minimapCamera;
		public Camera minimapCameraSample;
		public Camera minimapCameraSampleOld;

		private FollowPlayerController _followPlayer;
		private Cell<int> cameraState = new Cell<int>();
		private Cell<int> minimapCameraState = new Cell<int>();
		private ConnectionCollector playerTails = new ConnectionCollector();

		private void Awake()
		{
			// FOV shrinks as the screen widens. At 16:9 the aspect is 1.778, so the third-person
			// and old cameras get 1920/1.778/100 ≈ 10.8 degrees and first person gets six times
			// that, about 64.8.
			float aspect = (float)Screen.width / Screen.height;
			this.thirdPersonCamera.fieldOfView = (24f * 80) / aspect / 100f;
			this.firstPersonCamera.fieldOfView = (24f * 80) / aspect / 100f * 6f;
			this.oldCamera.fieldOfView = (24f * 80) / aspect / 100f;
			this.minimapCameraLightRenderer = this.minimapCamera.GetComponent<CameraLightRenderer>();

			_followPlayer = Level.instance.levelData.FollowPlayer.GetComponent<FollowPlayerController>();

			// 0 selects the old camera, 1 third person and 2 first person. The dynamic camera
			// takes the template's parent and settings.
			this.cameraState.Bind(val =>
			{
				Camera cam = val == 0 ? this.oldCamera : (val == 1 ? this.thirdPersonCamera : this.firstPersonCamera);
				dynamicCamera.transform.parent = cam.transform.parent;
				this.dynamicCamera.CopyFrom(cam);
			});

			// The old-camera minimap uses the point light, and the newer one uses the flashlight.
			this.minimapCameraState.Bind(val =>
			{
				Camera cam = val == 0 ? this.minimapCameraSampleOld : this.minimapCameraSample;
				this.minimapCamera.transform.parent = cam.transform.parent;
				this.minimapCamera.CopyFrom(cam);
				this.minimapCameraLightRenderer.UpdateShader();
				this.flashlight.enabled = val != 0;
				this.pointlight.enabled = val == 0;
			});
		}

		private void FixedUpdate()
		{
			// Visibility is set only while a current player exists, and each pl.visible cell
			// drives that character's layer.
			players.ForEach(pl =>
			{
				if (this.currentPlayer == null || this.currentPlayer.playerObject == null || pl == null)
					return;
				pl.visible.value = this.currentPlayer.playerObject.GetVisible(pl.playerObject);
			});

			if (currentPlayer != null)
			{
				// The old-camera mode forces state 0. Otherwise a Hanged player gets first person
				// (2) and any other state gets third person (1).
				cameraState.value = UIMap.oldCamera ? 0 : (currentPlayer.state.state.value == Data.PlayerState.Hanged ? 2 : 1);
				minimapCameraState.value = UIMap.oldCamera ? 0 : 1;
			}
		}

		public void AddPlayer(CharController player)
		{
			players.Add(player);
		}

		public void NextPlayer()
		{
			if (!UIMapBottomLine.isCanSwitch)
				return;

			// Shows the first non-null survivor in the list. ShowPlayer moves the shown player to
			// the end, so later calls can reach other survivors.
			this.ShowPlayer(this.players.First(val => val != null && val.state.role == Data.Role.Survivor));
		}

		public void ShowPlayer(CharController player)
		{
			this.currentPlayer = player;
			this._followPlayer.target = this.currentPlayer;
			this.oldContainer.target = this.currentPlayer;
			this.newContainer.target = this.currentPlayer;

			PlayerStatusbarManager.inst.SetCurrentPlayer(player.playerObject);

			// Only the shown player's distance drives the camera: the last one's listener goes.
			this.playerTails.Dispose();
			this.currentPlayer.playerObject.cameraDistance.ListenUpdates(val =>
			{
				// A player under MapEffect gets the hidden-characters layer added to the culling
				// mask so hidden players are drawn. Without the effect the layer is removed.
				if (this.currentPlayer.playerObject.HasEffect<MapEffect>())
					this.dynamicCamera.cullingMask |= 1 << LayerMask.NameToLayer("CharactersHidden");
				else
					this.dynamicCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("CharactersHidden"));
				Vector3 target = this.dynamicCamera.transform.localPosition;
				target.y = val;
				// Only the height is tweened, over half a second, to the new camera distance.
				TweenPosition.Begin(this.dynamicCamera.gameObject, 0.5f, target);
			}).AddTo(this.playerTails);

			// Moves the player to the end of the list, which NextPlayer relies on.
			players.Remove(player);
			players.Add(player);
		}

		public void Reset()
		{
			this.players.Clear();
		}
	}
}
