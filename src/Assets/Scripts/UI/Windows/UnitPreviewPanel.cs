/*
 * Shows one unit in a hire list: its name, icon, hire price, current and next-grade output and
 * billing time, plus either a hire button or an upgrade button depending on whether the unit is
 * hired. Init binds the panel to a unit and subscribes to grade clicks and to every unit upgrade,
 * and Deinit removes both subscriptions. CheckButtonState picks one of four hire states. Each Make
 * method then sets flags, button animation triggers, the price colour and the lock info icon.
 * TapOnHireButton acts on that state: it opens the mini bank, the lock balloon or a no-workplace
 * message, or hires the unit onto a workplace.
 */
using System;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.PusnNotification;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows
{
	class UnitPreviewPanel : MonoBehaviour
	{
		[SerializeField]
		private UILocale currentTime;
		[SerializeField]
		private UILocale afterTime;
		[SerializeField]
		private GameObject nextState;
		[SerializeField]
		private GameObject nextStateDash;
		[SerializeField]
		private UILocale nameText;

		//reference
		[SerializeField]
		private Button hireBtn;
		[SerializeField]
		private Image icon;
		[SerializeField]
		private RectTransform InfoImage;

		//private
		private UnitGradableData gradableData;
		private bool canHire = false;
		private bool noPlace = false;
		private int workplaceId;
		/// <summary>
		/// Set by MakeNoMoneyPanel and cleared by MakePanelAvailable; TapOnHireButton reads it to
		/// send the tap to the mini bank.
		/// </summary>
		private bool noMoney = false;

		public event Action<int> HireButtonTap;

		public int UnitId { get; set; }

		//internal
		[SerializeField]
		GameObject hiredImage;
		[SerializeField]
		Color hiredPlateColor;
		[SerializeField]
		Color hiredParamColor;
		[SerializeField]
		Image plateImage;
		[SerializeField]
		GameObject hireButton;
		[SerializeField]
		ResourceDrawer currentDrawer;
		[SerializeField]
		ResourceDrawer afterDrawer;
        [SerializeField]
        TutorTargetButton tutorHireButton;
		public bool isHired { get; set; }
		private Unit unit;

        [SerializeField]
        private GrayUiResource hireResource;

        [SerializeField]
        private GameObject grayCostLabel;
        [SerializeField]
        private GameObject normalCostLabel;

        [SerializeField]
        private string currentTokenWithoutUpgrade;
        [SerializeField]
        private string currentTokenWithUpgrade;

        [SerializeField]
        private GradeComponent gradeButton;
        [SerializeField]
        private UILocale currentText;
        [SerializeField]
        private Text afterText;

        public void Init(UnitGradableData data, int workplace, bool isHired, int num)
        {
            this.isHired = isHired;

            // Gives each tutorial target an ID based on its list position, e.g. num 2 gives
            // "UnitWindow_Hire_2".
            tutorHireButton.ID = string.Format("UnitWindow_Hire_{0}", num);
            tutorHireButton.Init();

            gradeButton.OnGradeButtonClick += OnButtonTap;
			workplaceId = workplace;

			// Compared before the field is overwritten, so the icon is reloaded only when a
			// different data object is bound.
			bool gradableDataIsChange = !(gradableData == data);
			
			gradableData = data;

			UnitId = gradableData.ID;

			// The live unit is looked up once here; FillInfo and OnButtonTap read its level and
			// grade values.
			unit = GameController.UnitController.GetUnitById(gradableData.ID);


			// Switches to the hired or unhired layout before the texts and values are filled in.
			SwithPanelState();


			nameText.SetNewToken(gradableData.UnitParam.GetName());
			DrawHirePrice();
			FillInfo(UnitId);

			if (gradableDataIsChange)
			{
				var iconSprite = GameController.IconsManager.GetIcon(gradableData.UnitParam.GetIconName());
				icon.sprite = iconSprite;
			}

			// Paired with the unsubscribe in Deinit, which must run before the panel is bound
			// again or dropped.
			GameController.UnitController.OnUnitUpgrade += OnAnyUnitUpdate;
		}

		/// <summary>
		/// The upgraded unit's id is not compared here. FillInfo always gets this panel's own id,
		/// so any unit's upgrade redraws this panel and rechecks the hire state.
		/// </summary>
		void OnAnyUnitUpdate(int obj)
		{
			FillInfo(UnitId);
			CheckButtonState();
		}

		public void Deinit()
		{
			gradeButton.OnGradeButtonClick -= OnButtonTap;
			GameController.UnitController.OnUnitUpgrade -= OnAnyUnitUpdate;
		}

		void Start()
		{
			TryCheckButtonState();
		}

		/// <summary>
		/// Reads the price of the next grade. If that grade is above the maximum, or the price
		/// cannot be paid, the mini bank opens with that price. Example: level 3 with max 5 checks
		/// the grade 4 price.
		/// </summary>
		void OnButtonTap()
		{
			//проверка что можно апгрейдиться
			var price = unit.UnitParam.producedResource.GetByGradeLevel(unit.UnitData.resourceLevel + 1).gradePrice;
			if (unit.UnitData.resourceLevel + 1 > unit.UnitParam.producedResource.GetMaxGrade() || !GameController.ResourceController.CanUseResource(price))
			{
				GameController.utils.ShowMiniBank(price, "UnitUpgrade");
				return;
			}

			// Records the action, upgrades, then redraws with the new level.
			GameController.PushManager.UpdateLastUserAction(LastUserAction.UnitGrade);
			GameController.UnitController.UpgradeUnit(unit);
			FillInfo(UnitId);
		}

       

		/// <summary>
		/// Ignores ids other than the bound UnitId. At max grade it hides the next-state block and
		/// uses the no-upgrade token. Example: level 5 with max 5 hides it, and level 4 shows the
		/// next output and time.
		/// </summary>
		public void FillInfo(int id)
		{
			if (id != UnitId)
				return;

            gradeButton.FillButtonState(unit.UnitParam.producedResource, unit.UnitData.resourceLevel);

			currentDrawer.Draw(unit.UnitParam.BaseProduceResource.type, unit.GradableData.producedResource.GetValue());
			currentTime.SetAliquotTimeParams(unit.GradableData.billingTime.GetValue());

			if (unit.UnitData.resourceLevel >= unit.UnitParam.producedResource.GetMaxGrade())
			{
				nextState.SetActive(false);
				nextStateDash.SetActive(false);
                currentText.SetNewToken(currentTokenWithoutUpgrade);
            }
			else
			{
                nextStateDash.SetActive(true);
				nextState.SetActive(true);
                currentText.SetNewToken(currentTokenWithUpgrade);
                afterDrawer.Draw(unit.UnitParam.BaseProduceResource.type, unit.GradableData.producedResource.GetValueByNextLevel());
				afterTime.SetAliquotTimeParams(unit.GradableData.billingTime.GetValueByNextLevel());
			}


			var iconSprite = GameController.IconsManager.GetIcon(unit.UnitParam.GetIconName());
			icon.sprite = iconSprite;
		}

		/// <summary>
		/// CheckButtonState sets animator triggers on the hire button, so it is delayed until that
		/// animator reports isInitialized. Until then, Update retries every frame.
		/// </summary>
		private bool needPostInitHook = false;
		void TryCheckButtonState()
		{
			if (hireBtn.animator.isInitialized)
			{
				CheckButtonState();
				needPostInitHook = false;
			}
			else
			{
				needPostInitHook = true;
			}
		}

		void Update()
		{
			if (needPostInitHook)
			{
				TryCheckButtonState();
			}
		}

		/// <summary>
		/// Checks run in order: locked first, then money, then a free workplace. An unlocked,
		/// affordable unit with no free workplace therefore gets the no-place panel.
		/// </summary>
		public void CheckButtonState()
		{
			if (!GameController.UnitController.IsUnitUnlockForHire(UnitId))
			{
				MakePanelLock();
			}
			else if (!GameController.UnitController.IsEnoughMoneyForHire(UnitId))
			{
				MakeNoMoneyPanel();
			}
            else if (!GameController.UnitController.IsEnoughWorkplace())
			{
				MakeNoPlacePanel();
			}
			else
			{
				MakePanelAvailable();
			}
		}

        private void MakeGrey(bool grey)
        {
           normalCostLabel.SetActive(!grey);
           grayCostLabel.SetActive(grey);
        }

		/// <summary>
		/// The only state that shows InfoImage, which TapOnHireButton uses to show the lock
		/// balloon; the hire flags are left as they were.
		/// </summary>
		public void MakePanelLock()
		{
           MakeGrey(true);
			SetButtonTriggers(true);
			DrawHirePrice();
			InfoImage.gameObject.SetActive(true);
		}

		public void MakeNoMoneyPanel()
		{
			canHire = false;
			noMoney = true;
			noPlace = false;

			SetButtonTriggers(false);

            MakeGrey(false);

			DrawHirePrice();
			InfoImage.gameObject.SetActive(false);
		}

        /// <summary>
        /// A unit whose hire is free is drawn with count 0 but keeps its price type.
        /// </summary>
        void DrawHirePrice()
        {
            if (gradableData != null)
            {
                var isFree = GameController.FreeActivitiesController.IsFree(FreeActivityType.UnitHire, UnitId);
                var resource = new UseResource { count = isFree ? 0 : gradableData.UnitParam.hirePrice.count, type = gradableData.UnitParam.hirePrice.type };
                hireResource.Draw(resource);
            }
        }

		public void MakeNoPlacePanel()
		{
			noPlace = true;

			SetButtonTriggers(false);

            DrawHirePrice();

			InfoImage.gameObject.SetActive(false);

            MakeGrey(false);
		}


		public void MakePanelAvailable()
		{
			canHire = true;
			noPlace = false;
			noMoney = false;

			SetButtonTriggers(false);

           
            DrawHirePrice();

			InfoImage.gameObject.SetActive(false);
			MakeGrey(false);
		}

		/// <summary>
		/// Acts only when the normal trigger changes. It resets the other state's normal trigger
		/// before setting the new one, and swaps the highlighted and pressed trigger names to
		/// match.
		/// </summary>
		void SetButtonTriggers(bool isLock)
		{
			string noraml = isLock ? "NormalLockButtonState" : "Normal";
			if (hireBtn.animationTriggers.normalTrigger != noraml)
			{
				hireBtn.animationTriggers.normalTrigger = noraml;
				hireBtn.animator.ResetTrigger(isLock ? "Normal" : "NormalLockButtonState");
				hireBtn.animator.SetTrigger(hireBtn.animationTriggers.normalTrigger);
				hireBtn.animationTriggers.highlightedTrigger = isLock ? "HiglightedLock" : "Highlighted";
				hireBtn.animationTriggers.pressedTrigger = isLock ? "PressedLock" : "Pressed";
			}
		}

		/// <summary>
		/// A hired unit shows the grade button and hired image and hides the hire button. Plate and
		/// text colours swap between the two layouts.
		/// </summary>
		public void SwithPanelState()
		{
			hireButton.SetActive(!isHired);
			gradeButton.gameObject.SetActive(isHired);
			hiredImage.SetActive(isHired);

			TryCheckButtonState();

			plateImage.color = isHired ? hiredPlateColor : Color.white;
			currentText.gameObject.GetComponent<Text>().color = isHired ? Color.white : hiredParamColor;
			afterText.color = isHired ? Color.white : hiredParamColor;
		}

		public void TapOnHireButton()
		{
		    if (noMoney && GameController.UnitController.IsEnoughWorkplace())
		    {
		        GameController.utils.ShowMiniBank(gradableData.UnitParam.hirePrice, "FireUnit");
                return;
            }

			// InfoImage is active only after MakePanelLock, so a locked unit shows what it still
			// needs instead of being hired.
			if (InfoImage.gameObject.activeSelf)
			{
				var locksForHire = GameController.UnitController.GetHireLockFromId(UnitId);
				var allLock = GameController.GradeController.GetAllLocks(locksForHire);
				BalloonManager.Open(InfoImage.GetComponent<RectTransform>(), "NEED_TO_HIRE", allLock, locksForHire, BallonDirection.Right);
				return;
			}

			isHired = true;

			// A taken saved workplace falls back to the first empty one. If there is none,
			// workplaceId stays -1.
			if (!GameController.UnitController.IsWorkplaceFree(workplaceId))
			{
				workplaceId = -1;
			}

			if (workplaceId < 0)
			{
				var list = GameController.UnitController.GetEmptyWorplaces();
				if (list.Count > 0)
				{
					workplaceId = list[0];
				}
			}

			if (!GameController.UnitController.IsEnoughWorkplace())
			{
				MessageBoxWindowData data = null;

				// With fewer units than the CountGrade value, the message points to a grade;
				// otherwise it points to the location.
				if (GameController.Player.UnitsCounts.GetValue() < GameController.LocationController.CountGrade.GetValue())
				{
					data = new MessageBoxWindowData { headerKey = "MessageBox_Header_NoPlaceForUnit", bodyKey = "NO_FREE_UNIT_WORKPLACES_GRADE", needOKButton = true, needMoneyButton = false, needCancleButton = false , customIconName = "NoUnitPlaces_icon", OnOKClick = OnOkNoFreeClick };
					
				}
				else
				{
					data = new MessageBoxWindowData { headerKey = "MessageBox_Header_NoPlaceForUnit", bodyKey = "NO_FREE_UNIT_WORKPLACES_LOCATION", needOKButton = true, needMoneyButton = false, needCancleButton = false , customIconName = "NoUnitPlacesLocation_icon", OnOKClick = OnOkNoFreeClick };
					
				}

				

				WindowManager.WindowManager.Open(WindowId.MessageBox, data);
				return;
			}

			// After hiring, the panel switches to the hired layout and the hire state is checked
			// again.
			GameController.UnitController.HireUnitOnWorkplace(gradableData.ID, workplaceId);
			GameController.PushManager.UpdateLastUserAction(LastUserAction.BuyUnit);
			SwithPanelState();

			CheckButtonState();
		}

		private void OnOkNoFreeClick()
		{
			// Leaving the no-workplace message with OK opens the location upgrade window after
			// resetting the open windows.
			WindowManager.WindowManager.OpenWithResetAll(WindowId.UpgradeLocation, null);
		}
	}
}
