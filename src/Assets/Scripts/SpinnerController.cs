/*
 * Animates a text field as a repeating run of symbols. It restarts at one symbol when enabled and
 * adds one symbol every timer seconds up to maxCount.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts {
	class SpinnerController : MonoBehaviour {
		[SerializeField] private float timer = 0.5f;
		[SerializeField] private int maxCount = 3;
		[SerializeField] private string symbol = ".";
		[SerializeField] private Text textField;

		private int currentCount;
		private float currentTimer;

		private void OnEnable() {
			currentTimer = timer;
			currentCount = 1;

			SetText();
		}

		/// <summary>
		/// With maxCount 3, the text cycles ".", "..", "...", "." and so on, timed by the fixed
		/// step, because deltaTime inside FixedUpdate is the fixed delta.
		/// </summary>
		void FixedUpdate() {
			currentTimer -= Time.deltaTime;
			if(currentTimer <= 0f) {
				currentTimer = timer;

				currentCount++;
				if(currentCount > maxCount) {
					currentCount = 1;
				}

				SetText();
			}
		}

		void SetText() {
			string newText = string.Empty;
			for(int i = 0; i < currentCount; i++) {
				newText += symbol;
			}
			textField.text = newText;
		}
	}
}
