using Assets.Scripts.Game.Logic;
using UnityEngine;

namespace Assets.Scripts.Game.Tutorial
{
	/// <summary>
	/// A scene object that a tutorial step can point its black hole at (the scene twin of TutorTargetButton).
	/// A click on targetCollider is handed to the game as a tap on simulateCollider.
	/// </summary>
	class TutorSceneElement : MonoBehaviour
	{
		[SerializeField]
		public string ID;
		[SerializeField]
		public Collider targetCollider;
		[SerializeField]
		public Collider simulateCollider;

		void Awake()
		{
			if (!string.IsNullOrEmpty(ID)) {
				GameController.TutorialController.RegisterSceneElement(this, ID);
			}
		}
	}
}
