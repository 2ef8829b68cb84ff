/*
 * Plain class that turns two stored rotations around Y after a delay, one taken from the car and
 * one from the podium. It never writes to a Transform, so the caller must read PodiumRotation and
 * AncorRotation and apply them. It ticks through GameController.instance.UpdateAction, which the
 * constructor subscribes to, so Destroy must be called to unsubscribe. StartRotate begins
 * counting, and Reset stops the rotation and restores the starting rotations.
 */
using Assets.Scripts.Game.Logic;
using UnityEngine;

namespace Assets.Scripts.Game.Components
{
	public class PodiumRotator
	{
		private bool isRotation;

		private bool isStartRotation;

		private Quaternion podiumRotation;

		private Quaternion ancorRotation;

		/// <summary>
		/// Snapshots taken at construction, which Reset restores.
		/// </summary>
		private Quaternion oldPodium;

		private Quaternion oldAncor;

		private float currentTime = 0f;

        private const float delayRotate = 1.5f;

		private const float rotateSpeed = -25f;

		public PodiumRotator(Transform carTransform, Transform podiumTransform)
		{
			currentTime = 0f;
			InitOldRotation(carTransform.localRotation, podiumTransform.localRotation);
			InitQuaternions();
			GameController.instance.UpdateAction += OnUpdate;
		}

		private void InitOldRotation(Quaternion ancorRotation, Quaternion podiumRotation)
		{
			this.oldPodium = new Quaternion(podiumRotation.x, podiumRotation.y, podiumRotation.z, podiumRotation.w);
			this.oldAncor = new Quaternion(ancorRotation.x, ancorRotation.y, ancorRotation.z, ancorRotation.w); ;
		}

		private void InitQuaternions()
		{
			this.podiumRotation = new Quaternion(this.oldPodium.x, this.oldPodium.y, this.oldPodium.z, this.oldPodium.w);
			this.ancorRotation = new Quaternion(this.oldAncor.x, this.oldAncor.y, this.oldAncor.z, this.oldAncor.w);
		}

		private void OnUpdate()
		{
			if (isRotation)
			{
				currentTime += Time.deltaTime;
				// Turning begins only after delayRotate (1.5 s) has built up since StartRotate or
				// the last Reset.
				if (currentTime > delayRotate)
				{
				    StartPlaySound();
					RotateAnchor();
					RotatePodium();
				}
			}
		}

		private void StartPlaySound()
		{
			// StartRotate sets isStartRotation and this method clears it, so the rotate sound
			// plays once per start.
			if (!isStartRotation)
			{
				return;
			}
            SoundsController.instance.PlaySound(SoundEvent.platformRotate);
			isStartRotation = false;
		}

		private void RotatePodium()
		{
			float x = podiumRotation.eulerAngles.x;
			float y = podiumRotation.eulerAngles.y;
			float z = podiumRotation.eulerAngles.z;
			// Rebuilds the rotation from Euler angles, turning by rotateSpeed degrees per second;
			// at 0.02 s per frame that is -0.5 degrees.
			this.podiumRotation = Quaternion.Euler(x, y + rotateSpeed * Time.deltaTime, z);
		}

		private void RotateAnchor()
		{
			float x = ancorRotation.eulerAngles.x;
			float y = ancorRotation.eulerAngles.y;
			float z = ancorRotation.eulerAngles.z;
			this.ancorRotation = Quaternion.Euler(x, y + rotateSpeed * Time.deltaTime, z);
		}

		public Quaternion PodiumRotation
		{
			get
			{
				return this.podiumRotation;
			}
		}

		public Quaternion AncorRotation
		{
			get
			{
				return this.ancorRotation;
			}
		}

		public void StartRotate()
		{
			isStartRotation = true;
			isRotation = true;
		}

		public void Reset()
		{
			isRotation = false;
			currentTime = 0f;
			InitQuaternions();
            SoundsController.instance.StopSound(SoundEvent.platformRotate);
		}

		public void Destroy()
		{
			GameController.instance.UpdateAction -= OnUpdate;
		}
	}


}
