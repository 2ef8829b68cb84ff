/*
 * Registers each tutorial check component with the tutorial controller under its serialized ID on
 * Awake; the default check always returns false.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Logic;
using UnityEngine;

namespace Assets.Scripts.Game.Tutorial.CustomLogic
{
	class BaseTutorialCustomLogic : MonoBehaviour
	{
		[SerializeField]
		protected int ID;

		void Awake()
		{
			Logic.GameController.TutorialController.RegisterCustomLogic(this, ID);
		}

		public virtual bool CheckCustomLogic(List<int> parameters)
		{
			return false;
		}
	}
}
