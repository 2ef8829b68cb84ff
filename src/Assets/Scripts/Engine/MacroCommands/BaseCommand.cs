/*
 * Minimal command: Start does nothing, progress reports complete, and Finish calls whatever
 * listener SetFinishListener stored last.
 */
namespace Assets.Scripts.Engine.MacroCommands
{
	using System;

	public class BaseCommand : ICommand
	{
		private Action OnFinish;

		public virtual void Start()
		{
		}

		public void Finish()
		{
			OnFinish.SafeInvoke();
		}

		public void SetFinishListener(Action action)
		{
			this.OnFinish = action;
		}

		public virtual float GetPercentage()
		{
			return 1f;
		}
	}


}
