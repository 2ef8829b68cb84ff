/*
 * Declares a MonoBehaviour component with no fields or methods of its own.
 */
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
	public class CarCraftGradeContainer : MonoBehaviour
	{
	}
}
