/*
 * When the scene starts, asks the location controller to load the visual level.
 */
namespace Assets.Scripts.Engine
{
	using Assets.Scripts.Game.Logic;
	using UnityEngine;

	public class MainSceneController : MonoBehaviour
	{
		private void Start()
		{
			GameController.LocationController.LoadVisualLevel();
		}
	}
}
