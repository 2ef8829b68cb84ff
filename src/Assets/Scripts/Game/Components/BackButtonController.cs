/*
 * Handles the back button by trying handlers in priority order. Each handler checks the camera
 * view or the top window, then either raises an event with 1 or calls that window's
 * BackButtonProcesseor. OnBackButtonClick fires afterwards in every case except while the tutorial
 * runs.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.UI.WindowManager;
using System;

namespace Assets.Scripts.Game.Components
{
    public class BackButtonController
    {
        public event Action<int> OnCarCraftView;
        public event Action<int> OnSalonView;
        public event Action<int> OnUnitView;
        public event Action OnBackButtonClick;

        public void CheckState()
        {
            // During the tutorial the input is ignored entirely, and OnBackButtonClick is not
            // raised.
            if (GameController.TutorialController.isTutorStarted)
            {
                return;
            }

            bool result = false;

            // The short-circuit || stops at the first handler that returns true. For example, at
            // ToCrafting2 with CurrentPlaceId not 0, the CarCraft window is never checked.
            result = result || CarCraftScreen();
            result = result || BackWindowProcess(WindowId.CarCraft);
            result = result || BackWindowProcess(WindowId.CarCraftTierWIndow);
            result = result || BackWindowProcess(WindowId.DetailCarWindow);
            result = result || BackWindowProcess(WindowId.CraftParamWindow);
            result = result || BackWindowProcess(WindowId.QuestWindow);
            result = result || SalonScreen();
            result = result || BackWindowProcess(WindowId.Managers);
            result = result || UnitViewPlace();
            result = result || BackWindowProcess(WindowId.UnitStoreWindow);
           
            // Raised whether or not any handler acted.
            OnBackButtonClick.SafeInvoke();
        }

        private bool UnitViewPlace()
        {
            // Acts only at ToUnit above level 0 with no modal window open.
            if (!WindowManager.Instance.IsOpenModalWindow() && GameController.ViewPathController.GetCurrentViewPathType() == CameraController.ViewPathType.ToUnit)
            {
                if (GameController.ViewPathController.currentUnitLevelView != 0)
                {
                    OnUnitView.SafeInvoke(1);
                    return true;
                }
            }

            return false;
        }

        private bool CarCraftScreen()
        {
            // Acts only at ToCrafting2 with a place other than 0 selected and no modal window
            // open.
            if (!WindowManager.Instance.IsOpenModalWindow() && GameController.ViewPathController.GetCurrentViewPathType() == CameraController.ViewPathType.ToCrafting2)
            {
                if (GameController.CarCraftController.CurrentPlaceId != 0)
                {
                    OnCarCraftView.SafeInvoke(1);
                    return true;
                }
            }

            return false;
        }

        private bool SalonScreen()
        {
            // At Shop1 with no modal window this always reports handled, so the Managers, unit and
            // UnitStoreWindow checks do not run there.
            if (GameController.ViewPathController.GetCurrentViewPathType() == CameraController.ViewPathType.Shop1 &&
                !WindowManager.Instance.IsOpenModalWindow())
            {
                OnSalonView.SafeInvoke(1);
                return true;
            }

            return false;
        }

        private bool BackWindowProcess(WindowId window)
        {
            // Acts only when the window is on top; the handler is called on GetOpenWindow.
            if (WindowManager.Instance.IsWindowOpenOnTop(window))
            {
                WindowManager.Instance.GetOpenWindow().BackButtonProcesseor();
                return true;
            }

            return false;
        }

        private bool UnModalWindowProcess(WindowId windowId)
        {
            // Targets the window by id when it is open as an unmodal window, whether or not it is
            // on top.
            if (WindowManager.Instance.IsOpenUnmodalWindow(windowId))
            {
                WindowManager.Instance.GetWindow(windowId).BackButtonProcesseor();
                return true;
            }

            return false;
        }


    }
}
