/*
 * Empty MonoBehaviour with no fields or behaviour, usable as a marker component.
 */
using UnityEngine;

namespace Assets.Scripts.Game.AutotestTEST
{
	class AutoTestTargetButton : MonoBehaviour
	{
		
	}
	
}
