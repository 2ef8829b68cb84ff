using UnityEngine;
using Assets.Scripts.Game.Logic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.Scripts.Game.Sounds;

namespace Assets.Scripts
{
	class SoundBehaviour : MonoBehaviour
	{
		[SerializeField]
		private AudioClip gameMusic;
		[SerializeField]
		private AudioSource source;

		private float musicTargetValue
		{
			get { return _musicTargetValue; }
			set
			{
				_musicTargetValue = value;
				currentVolume = this.source.volume;
			}
		}

		private AudioClip nextClip;
		private float _musicTargetValue;
		private float currentVolume;
		private float startTimer = 1.0f;
		private GameObject lastSelectedGameObject = null;

		static bool wasCreated;

		void Awake()
		{
			DontDestroyOnLoad(this);

			var muteParam = GameController.UserData.soundData.MusicMute;
			this.SetMusicStatus(muteParam);

			SoundsController.instance.RegisterSoundBehaviour(this);

			SoundBehaviour.wasCreated = true;

			this.source.clip = null;
			this.source.volume = 0f;
			this.musicTargetValue = 0f;
		}

		void Update()
		{
			if (this.startTimer > 0f) {
				this.startTimer -= Time.deltaTime;

				if (this.startTimer <= 0f) {
					this.musicTargetValue = 1f;
					this.source.Play();
				}
			}

			// Click button play
			if (EventSystem.current != null) {
				var isTouch = false;
	#if UNITY_EDITOR
				isTouch = Input.touchCount > 0;

	#elif UNITY_ANDROID || UNITY_IOS
				isTouch = Input.touchCount > 0;
	#endif
				if (EventSystem.current.currentSelectedGameObject != null && isTouch) {
					if (this.lastSelectedGameObject != EventSystem.current.currentSelectedGameObject) {
						this.lastSelectedGameObject = EventSystem.current.currentSelectedGameObject;
						var isInter = 0;
						MonoBehaviour objectBeh = this.lastSelectedGameObject.GetComponent<Button>();
						if (objectBeh != null) {
							isInter = ((Selectable)objectBeh).interactable ? 1 : -1;
						}

						if (objectBeh == null) {
							objectBeh = this.lastSelectedGameObject.GetComponent<Toggle>();
							if (objectBeh != null) {
								isInter = ((Selectable)objectBeh).interactable ? 1 : -1;
							}
						}

						if (objectBeh == null) {
							objectBeh = this.lastSelectedGameObject.GetComponent<EnableSoundButton>();
							if (objectBeh != null) {
								isInter = 1;
							}
						}

						if (objectBeh != null) {
							var blockButtonSound = objectBeh.GetComponent<BlockButtonSound>();

							if (blockButtonSound != null) {
								return;
							}

							if (!objectBeh.gameObject.activeInHierarchy || !objectBeh.gameObject.activeSelf) {
								isInter = -1;
							}

							if (isInter == 1) {
								var disableSoundButton = objectBeh.GetComponent<DisableSoundButton>();
								if (disableSoundButton != null) {
									isInter = -1;
								}
							}

							SoundsController.instance.PlaySound(isInter == 1 ? SoundEvent.buttonClick : SoundEvent.unactiveClick);
							return;
						}
					}
				} else {
					this.lastSelectedGameObject = null;
				}
			} else {
				this.lastSelectedGameObject = null;
			}

			if (!Mathf.Approximately(this.source.volume, this.musicTargetValue)) {
				if (this.currentVolume < this.musicTargetValue) {
					this.currentVolume += Time.deltaTime;
				} else {
					this.currentVolume -= Time.deltaTime;
				}
				this.source.volume = this.currentVolume;
			}

			SoundsController.instance.Update();
		}

		public void OnStartLoadingGameScene()
		{
			this.musicTargetValue = 0f;
			this.nextClip = this.gameMusic;
		}

		public void OnEndLoadingScene()
		{
			this.source.clip = this.nextClip;
			this.source.volume = 0f;
			this.musicTargetValue = 1f;
			this.source.Play();

			SoundsController.instance.PlaySound(SoundEvent.ambient);
			SoundsController.instance.PlaySound(SoundEvent.startChime);
		}

		public void SetMusicVolume(float targetMusicVolume)
		{
			this.musicTargetValue = targetMusicVolume;
		}

		public void SetMusicStatus(bool value)
		{
			this.source.mute = value;
		}
	}
}
