/*
 * Registers a UI element with the tutorial controller under its ID. Registration is tried in Awake
 * and again in Start, and wasInit keeps these two from repeating it. An empty ID skips
 * registration, and Init can be called from outside to register later.
 */
using Assets.Scripts.Game.Logic;
using UnityEngine;

namespace Assets.Scripts.Game.Tutorial
{
	class TutorTargetButton : MonoBehaviour
	{
		[SerializeField]
		public string ID;
		[SerializeField]
		public RectTransform elem;
		[SerializeField]
		private GameObject targetGO;
		bool wasInit;

		public GameObject TargetGameObject
		{
			get
			{
				// Falls back to this component's own object when no separate target is assigned.
				if (this.targetGO == null) {
					return this.gameObject;
				}
				return this.targetGO;
			}
		}

		void Awake()
		{
			if (!string.IsNullOrEmpty(this.ID) && !this.wasInit) {
				this.Init();
			}
		}

		void OnDestroy()
		{
		}

		void Reinit()
		{
			// Unlike Awake and Start, this ignores wasInit, so it registers again even after an
			// earlier Init.
			if (!string.IsNullOrEmpty(this.ID)) {
				this.Init();
			}
		}

		void Start()
		{
			if (!string.IsNullOrEmpty(this.ID) && !this.wasInit) {
				this.Init();
			}
		}

		public void Init()
		{
			GameController.TutorialController.RegisterUI(this, this.ID);
			this.wasInit = true;
		}
	}
}
