/*
 * Drives the main produce button. Press and release are forwarded to the input controller, and
 * each one scales the button with a DOTween tween. While the press-hold power-up is active, Update
 * times the press and fires a single hold event once the power-up's hold time is reached. Each
 * frame the button is also tinted between two colors by the player's tap speed. The player's
 * detail-emit event is subscribed in Start and unsubscribed in OnDestroy; its handler plays a
 * sound and emits details on the UI canvas at emitPosition.
 */
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.PowerUps;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI
{
	class TapnHoldButton : MonoBehaviour
	{
		[SerializeField] private RectTransform rectTransform;
		[SerializeField] private Transform  emitPosition;
		[SerializeField] private Image  coloredImage;
		[SerializeField] private float ToDownScale = 0.9f;
		[SerializeField] private float animTime = 0.2f;


		[SerializeField] private float MaxTapCount = 6;

		[SerializeField]
		private Color startColor;
		[SerializeField]
		private Color endColor;

		private bool burnSoundisOn = false;

		private float holdTimer = 1f;
		private float tapTimer;
		private bool isTap = false;
		private PressHoldPowerUp powerUp;
		private Assets.Scripts.Game.Components.TapLerp _lerpComponent;

		void PlayerOnOnEmitDetailCount(int count)
		{
			SoundsController.instance.PlaySound(SoundEvent.emmiterMainButton);
			Assets.Scripts.Game.Logic.GameController.EmitterController.EmitUiCanvas(Emitter.EmitterType.Detail, count, emitPosition.position, true);
		}

		void Start()
		{
			tapTimer = holdTimer;
			Player.OnEmitDetailCount +=PlayerOnOnEmitDetailCount;
			powerUp = (PressHoldPowerUp)GameController.PowerUpsController.GetPowerUpByType(PowerUpType.PressHold);
			// tapTimer starts equal to the hold time, so Update fires no hold until a press resets
			// it to zero.
			tapTimer = holdTimer = powerUp.GetHoldTime();
			_lerpComponent = new TapLerp();
		}

		void OnDestroy()
		{
			Player.OnEmitDetailCount -= PlayerOnOnEmitDetailCount;
		}

		public void OnTapButtonDown()
		{
			// Zeroing the timer starts the hold count. Update fires OnProduceButtonHold once when
			// the timer reaches holdTimer, then stops counting because the timer is no longer
			// below it.
			tapTimer = 0.0f;
			isTap = true;
			GameController.InputController.OnProduceButtonDown();
			PlayButtonDownAnimation();
			SoundsController.instance.PlaySound(SoundEvent.clickMainButton);
		}

		public void OnTapButtonUp()
		{
			// Ignores a release that has no matching press, so OnProduceButtonUp and the scale-up
			// tween run once per press.
			if (!isTap) {
				return;
			}
			isTap = false;
			GameController.InputController.OnProduceButtonUp();
			PlayButtonUpAnimation();
		}
		
		void Update()
		{	
			// The hold time is re-read every frame, so a change in the power-up applies even in
			// the middle of a press.
			holdTimer = powerUp.GetHoldTime();
			if (powerUp.IsActive() && isTap && tapTimer <holdTimer) {
				tapTimer += Time.deltaTime;
				if (tapTimer >= holdTimer) {
					GameController.InputController.OnProduceButtonHold();
				}
			}
			ColorButton();
		}

		private void PlayButtonDownAnimation()
		{
			// Killing the running tween first keeps the down and up scale tweens from fighting
			// when taps come quickly.
			rectTransform.DOKill();
			rectTransform.DOScale(new Vector3(ToDownScale, ToDownScale, 1), animTime);
		}

		private void PlayButtonUpAnimation()
		{
			rectTransform.DOKill();
			rectTransform.DOScale(new Vector3(1, 1, 1), animTime);
		}

		void ColorButton()
		{
			_lerpComponent.CurrentTapCount = GameController.Player.TapSpeed;
			// For example, TapSpeed 3 with MaxTapCount 6 gives 0.5, which is the midway color.
			// Speeds above 6 give values above 1, and Color.Lerp clamps those to endColor.
			float lerpTime = (_lerpComponent.CurrentTapCount/ MaxTapCount);

			Color nextColor = Color.Lerp(startColor, endColor, lerpTime);
			coloredImage.color = nextColor;

			// Hysteresis: the flag turns on only when the color reaches endColor exactly, at a
			// ratio of 1 or more. It stays on until the ratio drops below 0.8.
			SetBurnSound((burnSoundisOn) ? lerpTime >= 0.8f : nextColor == endColor );

			_lerpComponent.Update();

		}

		/// <summary>
		/// Only updates the flag. Nothing here plays or stops a sound.
		/// </summary>
		void SetBurnSound(bool isRed)
		{
			if (isRed && !burnSoundisOn)
			{
				burnSoundisOn = true;
				return;
			}
			if (!isRed)
			{
				burnSoundisOn = false;
				return;
			}
		}
	}
}
