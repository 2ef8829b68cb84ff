/*
 * Drives the craft-parameters window for one car tier. Three sliders choose a car, the window
 * shows its stats and craft price, and the craft button starts crafting it. CreateWindow reads the
 * tier and slot from the window data, then fills every stat row with zero values and draws an
 * empty title and icon. It then picks the car matching the slider positions. Each later slider
 * move re-queries the config through GetCarForCraft and redraws only when the returned car
 * changes. InitCraftButton sets isCanCraft, and CraftButtonListener reads it to choose between
 * starting the craft, showing a message box and opening the mini bank.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows
{
    public class CraftParamsWindow : BaseWindow
    {
        /// <summary>
        /// Locale token shown as the title whenever no owned car matches the sliders; it is a
        /// serialized field, so the scene can override this default.
        /// </summary>
        [SerializeField] private string EMPTY_TOKEN = "EMPTY_CAR_TOKEN";

        [SerializeField] private UILocale Title;
        [SerializeField] private UILocale TimeLabel;
        [SerializeField] private Toggle notifyToggle;
        [SerializeField] private List<Slider> sliders;
        [SerializeField] private UIResource priceContainer;
        [SerializeField] private List<CarCraftGridItem> ttxList;

        /// <summary>
        /// Window payload; CreateWindow casts pg to this type, and TierId and SlotId are read from
        /// it afterwards.
        /// </summary>
        private WindowData.CarTierData data;
        private CarCraftParams craftParam;
        private bool isCanCraft;
        private bool isNotify;
        private OneCar currentCar;
        /// <summary>
        /// Starts true and is set back to true by Close, so slider positions survive a CreateWindow
        /// without a Close between them but are reset after the window is closed.
        /// </summary>
        private bool needResetSliders = true;
        [SerializeField] private GameObject[] tierIcons;
        [SerializeField] private CarIcon icon;


        public override void CreateWindow()
        {
            notifyToggle.isOn = true;
            isNotify = true;
            Title.SetNewToken(EMPTY_TOKEN);
            icon.DrawEmpty();
            // The cast gives null if pg is another type, and the next line would then throw on
            // data.TierId.
            data = pg as WindowData.CarTierData;
            craftParam = GameController.ConfigManager.CarCraftConfig.GetCarCraftParams(data.TierId);

            if (tierIcons != null)
                for (int i = 0; i < tierIcons.Length; i++)
                {
                    // Tier ids are 1-based and icons 0-based, so tier 1 shows tierIcons[0] and
                    // hides all others.
                    if (i == data.TierId - 1)
                        tierIcons[i].SetActive(true);
                    else
                        tierIcons[i].SetActive(false);
                }

            // Zeroes every stat row first, so rows keep a defined state even if the later FillTtx
            // call leaves some untouched.
            FillEmpty();
            InitCraftButton();
            if (needResetSliders)
            {
                InitSliders();
                needResetSliders = false;
            }

            // Assigning currentCar directly and then calling OnNewCarSelected forces a redraw even
            // if the car equals the one from the previous opening.
            currentCar = GetCarForCraft();
            OnNewCarSelected();
        }

        public override void Close()
        {
            base.Close();
            needResetSliders = true;
        }

        /// <summary>
        /// Recomputes the price and affordability whenever the event it is attached to fires.
        /// </summary>
        void OnDetailsChanged(Game.UserResources.TypeResources resource)
        {
            InitCraftButton();
        }

        private void InitSliders()
        {
            foreach (Slider slider in sliders)
            {
                // Moves each slider to its minimum, which GetCarForCraft maps to parameter 1 if
                // that minimum is 0.
                slider.value = slider.minValue;
            }
        }

        /// <summary>
        /// Compares by reference, so title, icon, price and stats are only redrawn when the config
        /// returns a different car object, while the game-side selection is refreshed on every
        /// move.
        /// </summary>
        public void OnSliderValueChanged()
        {
            OneCar c = GetCarForCraft();
            if (c != currentCar)
            {
                currentCar = c;
                OnNewCarSelected();
            }
            if (c != null)
            {
                GameController.instance.OnSelectCar(c.ID);
            }
        }

        public void SliderPointerUp()
        {
            GameController.instance.PlaySelectedAnimation();
        }

        /// <summary>
        /// A car that exists but is not in the user's collection still gets its stats and price
        /// drawn, but its name and icon stay hidden behind the empty token.
        /// </summary>
        void OnNewCarSelected()
        {
            if (currentCar != null)
            {
                if (!GameController.UserData.collections.ExistCar(currentCar.ID))
                {
                    Title.SetNewToken(EMPTY_TOKEN);
                    icon.DrawEmpty();
                }
                else
                {
                    Title.SetNewToken(currentCar.GetNameKey());
                    icon.DrawCarIcon(currentCar.GetIcon());
                }
            }
            else
            {
                Title.SetNewToken(EMPTY_TOKEN);
                icon.DrawEmpty();
                FillEmpty();
            }
            InitCraftButton();
            FillTtx(currentCar);
        }

        void FillEmpty()
        {
            for (int i = 0; i < ttxList.Count; i++)
            {
                ttxList[i].gameObject.SetActive(true);
                ttxList[i].Init(0, GameController.ConfigManager.CarCraftConfig.GetMaxTtx(ttxList[i].Type), GameController.ConfigManager.CarCraftConfig.GetCarTTXLocale(ttxList[i].Type).localeKey);
            }
        }

        /// <summary>
        /// Activates every row once per stat entry and re-initialises only the rows whose Type
        /// matches the key; rows whose type is missing from the car's dictionary keep whatever they
        /// showed before.
        /// </summary>
        void FillTtx(OneCar car)
        {
            if (car != null)
            {
                Dictionary<CarCraftTTXType, float> d = car.GetTtxList();
                foreach (KeyValuePair<CarCraftTTXType, float> ttx in d)
                {
                    for (int i = 0; i < ttxList.Count; i++)
                    {
                        ttxList[i].gameObject.SetActive(true);
                        if (ttxList[i].Type == ttx.Key)
                            ttxList[i].Init(ttx.Value, GameController.ConfigManager.CarCraftConfig.GetMaxTtx(ttx.Key),
                                GameController.ConfigManager.CarCraftConfig.GetCarTTXLocale(ttx.Key).localeKey);
                    }
                }

            }
        }

        /// <summary>
        /// Detaches the resource-change handler and clears craftParam, which makes any later
        /// InitCraftButton call do nothing.
        /// </summary>
        public override void Destroy()
        {
            GameController.ResourceController.OnResourceChanged -= OnDetailsChanged;
            craftParam = null;
        }

        void InitCraftButton()
        {
            if (craftParam != null)
            {
                // With no matching car the price shows as an empty resource and isCanCraft stays
                // true, so the craft button reaches the "Craft resource not found" branch instead
                // of the mini bank.
                OneCar car = GetCarForCraft();

                if (car == null)
                {
                    priceContainer.Init(new Game.UserResources.UseResource());
                    isCanCraft = true;
                }
                else if (car.craftPrice != null)
                {
                    priceContainer.Init(car.craftPrice);
                    if (GameController.ResourceController.CanUseResource(car.craftPrice))
                        isCanCraft = true;
                    else
                        isCanCraft = false;
                }
                else
                {
                    Debug.LogErrorFormat("No craft price for {0} car!", car.ID);
                    priceContainer.Init(new Game.UserResources.UseResource());
                    isCanCraft = true;
                }

                // The displayed time depends only on the tier, not on which car the sliders
                // select.
                TimeConverter convert =
                    new TimeConverter(GameController.CarCraftController.GetCarCraftTime(craftParam.tier));
                TimeLabel.SetParams(convert.GetHhMmSs());
            }
        }

        public void CraftButtonListener()
        {
            SoundsController.instance.PlaySound(SoundEvent.startCraft);
            OneCar car = GetCarForCraft();

            // isCanCraft is false only when a car with a price was found but was unaffordable, so
            // car and car.craftPrice are non-null in the mini-bank branch.
            if (isCanCraft)
            {

                if (car != null)
                {
                    // Affordability is checked again here because resources may have changed since
                    // InitCraftButton last ran.
                    if (GameController.ResourceController.CanUseResource(car.craftPrice))
                    {
                        GameController.CarCraftController.StartCraft(car, data.SlotId, isNotify);

                        SoundsController.instance.PlaySound(SoundEvent.startCraft);

                        GAHelper.Instance.DesignEvent("CarCraftClosed_id", "car_" + car.ID);
                        GAHelper.Instance.DesignEvent("StartCarCraft_id", "car_" + car.ID);

                        if (isNotify)
                        {
                            GAHelper.Instance.DesignEvent("StartCarCraft_id", "notification");
                        }

                        GameController.PushManager.UpdateLastUserAction(Game.PusnNotification.LastUserAction.CarCraftButtonListener);

                        Close();
                    }
                }
                else
                {
                    Destroy();
                    WindowManager.WindowManager.Open(WindowId.MessageBox, new MessageBoxWindowData { bodyKey = "Craft resource  not found" });
                }
            }
            else
            {
                GameController.utils.ShowMiniBank(car.craftPrice, "StartCraftButton", true);
                Destroy();
            }
        }

        public OneCar GetCarForCraft()
        {
            // Each slider value is scaled by 4, floored and shifted by one; a value of 0.3 gives
            // floor(1.2) + 1 = 2, and 1.0 gives 5. Slider order is fixed: index 0, 1 and 2 feed
            // the first, second and third parameters of the config lookup.
            int ss = Mathf.FloorToInt(sliders[0].value * 4) + 1;
            int gl = Mathf.FloorToInt(sliders[1].value * 4) + 1;
            int sa = Mathf.FloorToInt(sliders[2].value * 4) + 1;

            return GameController.ConfigManager.CarCraftConfig.GetCarByCraftParams(ss, gl, sa, data.TierId);
        }

        /// <summary>
        /// Stores the choice passed to StartCraft; only switching it off is reported to analytics.
        /// </summary>
        public void OnNotyfyToggleChange(bool value)
        {
            isNotify = value;
            if (!value)
            {
                GAHelper.Instance.DesignEvent("NotificationOff", "DetailCraft");
            }
        }

        public void BackButtonListener()
        {
            Debug.LogError("call back button listener");
        }

        public void CloseButtonListener()
        {
            GAHelper.Instance.DesignEvent("CraftPopupClosed");
            GameController.instance.HideCraftPlaceholder();
            Close();
        }

       
        public override void BackButtonProcesseor()
        {

        }

        /// <summary>
        /// Sets a one-shot flag that makes the next OnCloseClick return without reporting or
        /// closing.
        /// </summary>
        void OnOkClick()
        {
            isOkClick = true;
        }
        bool isOkClick;
        /// <summary>
        /// Consumes the flag set by OnOkClick, so a close that follows an OK is skipped once;
        /// otherwise it reports the back-button close and closes the window.
        /// </summary>
        void OnCloseClick()
        {
            if(isOkClick)
            {
                isOkClick = false;
                return;
            }
            GAHelper.Instance.DesignEvent("CraftPopupClosed", "BackButton");
            Close();
        }
    }
}
