/*
 * Input module that runs normal event processing only while the tutorial passes input, or while a
 * press that began in a passed state is still held. All processing is skipped while the window
 * manager blocks input.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Game.Tutorial
{
    class VirtualInput : StandaloneInputModule
    {
        bool isPointerDrag;

        bool needResetPointerState;

        public override void Process()
        {
            if (WindowManager.Instance != null && WindowManager.Instance.BlockInput)
            {
                return;
            }

            if (needResetPointerState)
            {
                isPointerDrag = false;
                needResetPointerState = false;
            }

            if (Input.GetMouseButtonUp(0) && isPointerDrag)
            {
                // The release frame is still processed; the drag flag is cleared on the next call.
                needResetPointerState = true;
            }


            bool wheelPassed = GameController.TutorialController.IsInputPassed();

            if (wheelPassed || isPointerDrag)
            {
                base.Process();
            }

            if (wheelPassed && Input.GetMouseButtonDown(0))
            {
                isPointerDrag = true;
            }
        }
    }
}
