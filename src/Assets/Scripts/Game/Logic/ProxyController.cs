/*
 * Relays UI and scene requests through events, so senders and listeners need no reference to each
 * other. Each public method raises one matching event via SafeInvoke. Because these are C# events,
 * outside code can subscribe, but only these methods can raise them.
 */
using System;

namespace Assets.Scripts.Game.Logic
{
    public class ProxyController
    {
        /// <summary>
        /// The craft and salon platforms each have hide, show and model-change events, and the
        /// salon also has a redraw event.
        /// </summary>
        public event Action OnHideCraftPlatform;
        public event Action OnShowCraftPlatform;
        public event Action OnChangeCraftModel;
        
        public event Action OnHideSalonPlatform;
        public event Action OnShowSalonPlatform;
        public event Action OnChangeSalonModel;
        public event Action OnRedrawSalonCar;

        /// <summary>
        /// The customize and capture events carry no data.
        /// </summary>
        public event Action OnSalonCustomize;
        public event Action OnCraftCustomize;
        public event Action OnTakeCapture;

        /// <summary>
        /// The only event with a payload, the quest id passed to OpenQuestWIndow.
        /// </summary>
        public event Action<int> OnOpenQuestWindow;
        
        public void HideCraftPlatform()
        {
            OnHideCraftPlatform.SafeInvoke();
        }

        public void ShowCraftPlatform()
        {
            OnShowCraftPlatform.SafeInvoke();
        }
        
        public void ChangeCraftModel()
        {
            OnChangeCraftModel.SafeInvoke();
        }

        public void HideSalonPlatform()
        {
            OnHideSalonPlatform.SafeInvoke();
        }

        public void ShowSalonPlatform()
        {
            OnShowSalonPlatform.SafeInvoke();
        }

        public void ChangeSalonModel()
        {
            OnChangeSalonModel.SafeInvoke();
        }

        public void RedrawSalonCar()
        {
            OnRedrawSalonCar.SafeInvoke();
        }

        public void SalonCustomizeClick()
        {
            OnSalonCustomize.SafeInvoke();
        }

        public void CraftCustomize()
        {
            OnCraftCustomize.SafeInvoke();
        }

        public void OpenQuestWIndow(int questId)
        {
            OnOpenQuestWindow.SafeInvoke(questId);
        }
        
        public void TakeCapture()
        {
            OnTakeCapture.SafeInvoke();
        }
    }
}
