/*
 * Contract for a step that can be started, finished, observed and polled for progress.
 */
using System;
namespace Assets.Scripts.Engine.MacroCommands {
    public interface ICommand {
        void Start();
        void Finish();
        void SetFinishListener (Action action);
        float GetPercentage();
    }
}
