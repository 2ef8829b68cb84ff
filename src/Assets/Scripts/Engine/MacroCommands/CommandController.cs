/*
 * Runs registered commands one at a time, each with OnFinishCommand as its finish listener.
 * StartCommands dequeues and starts the first command, and each finish starts the next one until
 * the queue is empty and CompleteAll fires.
 */
namespace Assets.Scripts.Engine.MacroCommands
{
	using System;
	using System.Collections.Generic;

	public class CommandController
	{
		private Queue<ICommand> _commands;
		public event Action CompleteAll;
		public event Action CompleteOne;

	    private int allProgress;
	    private float currentProgress;

	    private ICommand currentCommand;

		public CommandController()
		{
			_commands = new Queue<ICommand>();
		}

		public void ClearCommands()
		{
			this._commands.Clear();
		}

		public void RegisterCommand(ICommand command)
		{
			command.SetFinishListener(OnFinishCommand);
			this._commands.Enqueue(command);
		}

		private void OnFinishCommand()
		{
            currentProgress += currentCommand.GetPercentage();
			CompleteOne.SafeInvoke();

			if (_commands.Count > 0)
			{
				currentCommand = _commands.Dequeue();
                currentCommand.Start();
			}
			else
			{
				CompleteAll.SafeInvoke();
			}
		}

		public void StartCommands()
		{
			allProgress = _commands.Count;

            // Dequeue throws if nothing was registered, so at least one command must be queued
            // before this call.
            currentCommand = _commands.Dequeue();
            currentCommand.Start();
		}

		public float GetPercentage()
		{
			float currentCommandProgress = 0;

			if (currentCommand != null)
			{
                currentCommandProgress = currentCommand.GetPercentage();
			}

            // The finished-command count plus the current fraction, over the total. Example: 4
            // commands, 2 still queued, current at 0.5 gives (4 - 3 + 0.5) / 4 = 0.375.
            return ((float)((allProgress - (_commands.Count + 1)) + currentCommandProgress) / (float)allProgress);
		}
	}
}
