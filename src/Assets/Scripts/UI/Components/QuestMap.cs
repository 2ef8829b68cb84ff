/*
 * Keeps a pool of QuestPin objects on a map and binds each active quest from QuestController to a
 * free pin. Awake picks the anchor list for the current location grade, creates one hidden pin per
 * anchor and then assigns quests. Pins are matched to quests by reference, and a pin's position in
 * questPins always equals the index of its anchor. That index is passed to the pin and sent back
 * through OnSelectPin, so the map can record SelectPinIndex and clear the highlight on every other
 * pin. Each QuestPin redraws its labels, timer and progress every frame from its quest's state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Quests;
using Assets.Scripts.Game.Logic.Quests.Quests;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.Quest;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.UI.Windows.WindowData;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class QuestMap : MonoBehaviour
    {
        [SerializeField] 
        private GameObject pinPrefab;
        [SerializeField] 
        private GameObject pinContainer;
        /// <summary>
        /// Anchor lists, one per location grade. The active list's length sets how many pins the
        /// pool needs, and each anchor must carry a QuestPinLocale that supplies its city token.
        /// </summary>
        [SerializeField] 
        private List<Transform> pinPositionsTier1;
        [SerializeField] 
        private List<Transform> pinPositionsTier2;
        [SerializeField] 
        private List<Transform> pinPositionsTier3;
        [SerializeField] 
        private List<Transform> pinPositionsTier4;
        /// <summary>
        /// Shown by OpenBallon and hidden again by the next UI click.
        /// </summary>
        [SerializeField] 
        private GameObject balloon;
        [SerializeField]
        private UILocale ballonText;
        /// <summary>
        /// Passed to each pin's Init, where it chooses which tutorial target ID the tutorial
        /// quest's pin gets.
        /// </summary>
        [SerializeField]
        private bool isInWindowMap;

        /// <summary>
        /// The active tier list; anchor i is where questPins[i] sits.
        /// </summary>
        private List<Transform> pinPositions;
        /// <summary>
        /// The pool grows when a tier has more anchors than before, and no code here removes pins
        /// from it.
        /// </summary>
        private List<QuestPin> questPins;

		/// <summary>
		/// The index of the last pin reported through OnSelectPin; SelectPin uses it to select that
		/// pin again.
		/// </summary>
		public int SelectPinIndex;

        private void Awake()
        {
            questPins = new List<QuestPin>();
            // The city names are cached on each pin, so they have to be refreshed whenever the
            // locale changes.
            Locale.Instance.OnChangeLocale += UpdateCityNameLocale;
            GameController.LocationController.OnGradeLocation += UpgradePinsPositions;
            
            // Any grade other than 2, 3 or 4 falls back to tier 1, so grade 0 or 7 uses
            // pinPositionsTier1.
            var gradeLevel = GameController.UserData.locationData.gradeLevel;
            pinPositions = gradeLevel == 2 ? pinPositionsTier2
                : gradeLevel == 3 ? pinPositionsTier3
                : gradeLevel == 4 ? pinPositionsTier4
                : pinPositionsTier1;

            // Pins must exist before UpdatePinPool runs, because it only hands quests to pins
            // already in questPins.
            InitPinGameObjects();
            UpdatePinPool();
            // Subscribed after the first pass, so later quest state changes rebind pins through
            // the same method.
            GameController.QuestController.OnUpdateStateQuest += UpdatePinPool;
        }

        private void OnDestroy()
        {
            Locale.Instance.OnChangeLocale -= UpdateCityNameLocale;
            GameController.QuestController.OnUpdateStateQuest -= UpdatePinPool;
            GameController.LocationController.OnGradeLocation -= UpgradePinsPositions;
            // CloseBallon is removed here as well, in case the balloon is still open when the map
            // is destroyed.
            GameController.InputController.OnClickUIItems -= CloseBallon;
        }

        public void UpdateCityNameLocale()
        {
            for (var i = 0; i < questPins.Count; i++)
            {
                questPins[i].SetLocaleCity();
            }
        }

        /// <summary>
        /// Re-selects the anchor list for a new location grade, moves the pins and then raises
        /// OnPinPoolGrade.
        /// </summary>
        public void UpgradePinsPositions()
        {
            var gradeVehicle = GameController.UserData.locationData.gradeLevel;
            
            // Unlike Awake, a grade outside 1 to 4 matches no case and leaves the current anchor
            // list in place.
            switch (gradeVehicle)
            {
                case 1:
                    pinPositions = pinPositionsTier1;
                    break;
                case 2:
                    pinPositions = pinPositionsTier2;
                    break;
                case 3:
                    pinPositions = pinPositionsTier3;
                    break;
                case 4:
                    pinPositions = pinPositionsTier4;
                    break;
            }
            
            RelocatePins();
            // Raised after RelocatePins, so listeners see pins that are already in their new
            // positions.
            GameController.LocationController.OnPinPoolGrade.SafeInvoke();
        }

        /// <summary>
        /// Creates one hidden pin per anchor and names it from that anchor's QuestPinLocale token.
        /// </summary>
        private void InitPinGameObjects()
        {
            for (var i = 0; i < pinPositions.Count; i++)
            {
                var go = ObjectPool.Instantiate(pinPrefab, pinPositions[i].position, Quaternion.identity, false);
                // Parenting under pinContainer can change the pin's scale, so the scale is reset
                // to one right after.
                go.transform.SetParent(pinContainer.transform);
                go.transform.localScale = Vector3.one;
                // New pins start hidden; UpdatePinPool treats an inactive pin as free and
                // activates it only when it gets a quest.
                go.SetActive(false);
                var pin = go.GetComponent<QuestPin>();
                var localeCity = pinPositions[i].gameObject.GetComponent<QuestPinLocale>().CityLocale;
                pin.SetName(localeCity);
                questPins.Add(pin);
            }
        }

        /// <summary>
        /// Moves pin i onto anchor i of the new tier and then adds hidden pins for any extra
        /// anchors. For example, going from 4 anchors to 6 moves pins 0 to 3 and creates pins 4 and
        /// 5.
        /// </summary>
        private void RelocatePins()
        {
            for (var i = 0; i < questPins.Count; i++)
            {
                questPins[i].gameObject.transform.position = pinPositions[i].position;
            }

            // Only adds pins; when the new tier has fewer anchors, no pins are taken away here.
            if (pinPositions.Count > questPins.Count)
            {
                var poolDelta = pinPositions.Count - questPins.Count;
                var startInd = questPins.Count;
                for (var i = 0; i < poolDelta; i++)
                {
                    var go = ObjectPool.Instantiate(pinPrefab, pinPositions[startInd + i].position, Quaternion.identity,
                        false);
                    go.transform.SetParent(pinContainer.transform);
                    go.transform.localScale = Vector3.one;
                    go.SetActive(false);
                    var pin = go.GetComponent<QuestPin>();
                    var localeCity = pinPositions[startInd + i].gameObject.GetComponent<QuestPinLocale>().CityLocale;
                    pin.SetName(localeCity);
                    questPins.Add(pin);
                }
            }
        }

        /// <summary>
        /// Each call adds CloseBallon to OnClickUIItems, and CloseBallon removes itself, so the
        /// balloon closes on the next UI click.
        /// </summary>
        public void OpenBallon()
        {
            balloon.SetActive(true);

            GameController.InputController.OnClickUIItems += CloseBallon;
        }
        
        private void CloseBallon()
        {
            balloon.SetActive(false);

            GameController.InputController.OnClickUIItems -= CloseBallon;
        }

        /// <summary>
        /// Runs in two passes. First it frees every pin whose quest is no longer in QuestList. Then
        /// it gives each quest that has no pin the first inactive pin.
        /// </summary>
        private void UpdatePinPool()
        {
            var quests = GameController.QuestController.QuestList;
            for (var i = 0; i < questPins.Count; i++)
            {
                // Pins with no quest are skipped, so only pins that were bound to a quest that has
                // now left the list get reset.
                if (questPins[i].CurrentQuest != null && !quests.Contains(questPins[i].CurrentQuest))
                {
                    questPins[i].CurrentQuest = null;
                    // Unsubscribing here stops a pin that is later reused from adding
                    // UnselectAllPin to its event a second time.
                    questPins[i].OnSelectPin -= UnselectAllPin;
                    // Resetting this flag lets the next quest on this pin open its window once
                    // with the completion flag.
                    questPins[i].isCongratulationSoundPlay = false;
                    // Hiding the pin marks it as free for the second pass, which looks for pins
                    // that are not activeSelf.
                    questPins[i].gameObject.SetActive(false);
                }
            }

            for (var j = 0; j < quests.Count; j++)
            {
                // Quests are compared by reference, so a quest already shown on a pin keeps that
                // pin and its place on the map.
                if (questPins.FirstOrDefault(pin => pin.CurrentQuest == quests[j]) == null)
                {
                    var pin = questPins.FirstOrDefault(questPin => !questPin.gameObject.activeSelf);
                    if (pin==null)
                    {
                        Debug.Log("No free pin for quest");
                        // The method returns instead of continuing, so any quests later in
                        // QuestList stay without a pin until the next call.
                        return;
                    }
                    // The pin is activated before Init. Its CurrentQuest is still null at this
                    // point, so its OnEnable skips drawing and Init does the first draw.
                    pin.gameObject.SetActive(true);
                    pin.Init(quests[j], questPins.IndexOf(pin), isInWindowMap);
                    pin.OnSelectPin += UnselectAllPin;
                }
            }
        }

        /// <summary>
        /// Selects the pin at SelectPinIndex. The pin then raises OnSelectPin, which ends in
        /// UnselectAllPin.
        /// </summary>
        public void SelectPin()
        {
            questPins[SelectPinIndex].Select();
        }

        /// <summary>
        /// Records the selected index and clears the highlight on every other active pin. The index
        /// here is the pin's position in questPins, which is the value it was given in Init.
        /// </summary>
        private void UnselectAllPin(int index)
        {
			SelectPinIndex = index;
			foreach (var pin in questPins)
            {
                if (pin.gameObject.activeSelf && questPins.IndexOf(pin) != index)
                {
                    pin.Unselect();
                }
            }
        }

        /// <summary>
        /// Clicks every pin whose quest has this id, just as a user click would; nothing happens if
        /// no pin matches.
        /// </summary>
        public void OpenQuestWindow(int questId)
        {
            if (questPins != null)
            {
                for (var i = 0; i < questPins.Count; i++)
                {
                    if (questPins[i].CurrentQuest != null && questPins[i].CurrentQuest.id == questId)
                    {
                        questPins[i].OnClick();
                    }
                }
            }
        }
    }

    /// <summary>
    /// One map pin for one quest. It shows the state graphic, city, timer, progress and price, and
    /// it opens or fills the quest window when clicked.
    /// </summary>
    public class QuestPin : MonoBehaviour
    {
        /// <summary>
        /// Locale keys that the state label shows for finished, failed and timeless states.
        /// </summary>
        private const string completeLocaleKey = "Quest_CompleteStatus";
        private const string failLocaleKey = "Quest_FailStatus";
        private const string timelessLocaleKey = "QuestWindow_NoTime";

        /// <summary>
        /// Carries the pin's pool index. QuestMap uses it to record the selection and clear the
        /// other highlights.
        /// </summary>
        public event Action<int> OnSelectPin;

        /// <summary>
        /// State graphics for normal quests; flagStates is the matching list used when the quest is
        /// a SimpleRace.
        /// </summary>
        [SerializeField] 
        private List<QuestPinState> pinsStates;
        
        [SerializeField] 
        private List<QuestPinState> flagStates;
        
        [SerializeField] 
        private GameObject pinsContainer;
        
        [SerializeField] 
        private GameObject flagsContainer;
        
        [SerializeField] 
        private GameObject selected;
        
        [SerializeField] 
        private UILocale timeLabel;
        
        [SerializeField] 
        private UILocale cityLabel;
        
        [SerializeField] 
        private UILocale stateLabel;
        
        [SerializeField] 
        private UILocale progressValues;
        
        [SerializeField] 
        private Image progressImage;
        
        [SerializeField] 
        private GameObject progress;
        
        [SerializeField]
        private PointerClickListener pointerClickListener;
        [SerializeField] 
        private GameObject timer;
        
        [SerializeField] 
        private UniversalResourceDrawer price;
        
        /// <summary>
        /// The last state drawn. UpdateState compares it with the quest's state to decide when to
        /// rebuild the layout.
        /// </summary>
        private QuestState currentState;
        public BaseQuest CurrentQuest { get; set; }
        /// <summary>
        /// Set after the window has been opened once with the completion flag, so later clicks open
        /// it without the flag.
        /// </summary>
        public bool isCongratulationSoundPlay = false;

        /// <summary>
        /// This pin's position in QuestMap's pool, passed in by Init.
        /// </summary>
        private int index;
        private string cityName;
        /// <summary>
        /// The sum of the target maximums. GetSumMax fills it only when ChangeState enters
        /// Complete, or InProgress for a quest that is not a race.
        /// </summary>
        private int maxCount;

        /// <summary>
        /// When a pin that still holds a quest is shown again, this redraws it from that quest's
        /// current state.
        /// </summary>
        public void OnEnable()
        {
            if (CurrentQuest != null)
            {
                ChangeState(CurrentQuest.state);
                UpdateState();
            }
        }

        /// <summary>
        /// Binds a quest to this pin, chooses the flag or pin graphics by quest type, draws the
        /// current state and wires up clicks and the tutorial target.
        /// </summary>
        public void Init(BaseQuest quest, int index, bool isWindowPin)
        {
            this.index = index;
            CurrentQuest = quest;

            // Race quests use flag graphics and hide the numeric progress values; all other quest
            // types use pin graphics and show them.
            if (CurrentQuest.Type == QuestType.SimpleRace)
            {
                pinsContainer.SetActive(false);
                flagsContainer.SetActive(true);
                progressValues.gameObject.SetActive(false);
            }
            else
            {
                pinsContainer.SetActive(true);
                flagsContainer.SetActive(false);
                progressValues.gameObject.SetActive(true);
            }
            
            ChangeState(CurrentQuest.state);
            UpdateState();

            // Reset is called before OnClick is added, and this runs each time a pooled pin is
            // given a new quest.
            pointerClickListener.Reset();
            pointerClickListener.onClick += OnClick;

            // Only the quest named in the tutorial config gets a TutorTargetButton. An existing
            // one is reused, and its ID depends on whether this pin is on the window map.
            if(quest.id == GameController.ConfigManager.TutorialConfig.questForTutorial.ID)
            {
                var target = GetComponent<TutorTargetButton>();
                if (target == null)
                    target = gameObject.AddComponent<TutorTargetButton>();

                target.ID = isWindowPin ? "Tutor_QuestWindow_pin" : "Tutor_Quest_pin";
                target.elem = GetComponent<RectTransform>();
                target.Init();
            }
        }

        /// <summary>
        /// Stores the city token on the label and caches its localized text in cityName, which is
        /// later passed to the quest windows.
        /// </summary>
        public void SetName(string name)
        {
            cityLabel.SetNewToken(name);
            SetLocaleCity();
        }

        public void SetLocaleCity()
        {
            cityName = Locale.Instance.GetLocale(cityLabel.token);
        }

        /// <summary>
        /// The state is polled every frame, so the timer text and progress fill update without any
        /// event from the quest.
        /// </summary>
        private void Update()
        {
            UpdateState();
        }

        /// <summary>
        /// Only SimpleRace quests have a price; it is drawn from the race template, and for every
        /// other type the price is hidden.
        /// </summary>
        private void ShowPrice()
        {
            if (CurrentQuest.Type == QuestType.SimpleRace)
            {
                price.gameObject.SetActive(true);
                var simpleRaceQuest = (SimpleRaceQuest)CurrentQuest;
                price.Draw(simpleRaceQuest.raceTemplate.price);
            }
            else
            {
                HidePrice();
            }
        }

        private void HidePrice()
        {
            price.gameObject.SetActive(false);
        }

        /// <summary>
        /// Redraws the timer and progress for the quest's current state. It calls ChangeState first
        /// if the state changed, so maxCount and the visible parts match the state before values
        /// are written.
        /// </summary>
        private void UpdateState()
        {
            if (CurrentQuest == null)
            {
                return;
            }
            
            if (CurrentQuest.state != currentState)
            {
                ChangeState(CurrentQuest.state);
            }

            // The timer only runs for Waiting, InProgress and LockedProgress. In any other state
            // endTimer stays 0 and the timeless label is shown.
            var endTimer = 0;
            if (CurrentQuest.state==QuestState.Waiting)
            {
                endTimer = CurrentQuest.endReadyTime;
            }
            else if (CurrentQuest.state==QuestState.InProgress)
            {
                endTimer = CurrentQuest.endTime;
                // The current amount is capped at maxCount. For example, amounts of 7 and 5 with a
                // maximum of 10 give 10/10 and a full fill.
                float currentCount = GetCurrentAmount();
                
                progressValues.SetParams(new object[] {currentCount, maxCount});
                var value = currentCount / maxCount;
                progressImage.fillAmount = value;
            }
            else if (CurrentQuest.state==QuestState.LockedProgress)
            {
                // A LockedProgress quest is cast to SimpleRaceQuest. Its fill is the race time
                // over the lock span: with a start of 1000, an end of 1600 and a current time of
                // 300, the fill is 300/600 = 0.5.
                var raceQuest = (SimpleRaceQuest) CurrentQuest;
                endTimer = raceQuest.endLockTime;
                var resultTime = raceQuest.endLockTime - raceQuest.raceStartTime;
                var value = raceQuest.currentRaceTime / (float) resultTime;
                progressImage.fillAmount = value;
            }
            
            if (endTimer > 0)
            {
                // The timer and state label are swapped only when the timer's visibility actually
                // changes, so the state label's token is not reset every frame.
                if (!timer.activeSelf)
                {
                    timer.SetActive(true);
                    stateLabel.gameObject.SetActive(false);
                }
                // Hours include whole days. For example, 90061 seconds left is 1 day, 1 hour, 1
                // minute and 1 second, which shows as 25, 1, 1.
                var ts = TimeSpan.FromSeconds(endTimer-GameController.CurrentUnixTime);
                var hours = ts.Hours+(24*ts.Days);
                var minutes = ts.Minutes;
                var seconds = ts.Seconds;
                timeLabel.SetParams(new object[] {hours, minutes, seconds});
            }
            else
            {
                // When the countdown no longer applies, the timer is replaced by the timeless
                // text, but only once, on the frame it switches.
                if (timer.activeSelf)
                {
                    timer.SetActive(false);
                    stateLabel.gameObject.SetActive(true);
                    stateLabel.SetNewToken(timelessLocaleKey);
                }
            }
        }
        
        /// <summary>
        /// Adds up the current amounts of all targets and caps the total at maxCount, so the
        /// progress values never show more than the maximum.
        /// </summary>
        private int GetCurrentAmount()
        {
            var currentCount = 0;
            for (var i = 0; i < CurrentQuest.GetTemplateDataCount(); i++)
            {
                currentCount += CurrentQuest.GetTemplateDataCurrentAmount(i);
            }

            return currentCount > maxCount ? maxCount : currentCount;
        }
        
        /// <summary>
        /// Adds up the maximum amounts of all targets into maxCount, which is the divisor for the
        /// InProgress fill.
        /// </summary>
        private void GetSumMax()
        {
            maxCount = 0;
            for (var i = 0; i < CurrentQuest.GetTemplateDataCount(); i++)
            {
                maxCount += CurrentQuest.GetTemplateDataMaxAmount(i);
            }
        }

        /// <summary>
        /// Records the state, switches the state graphic and sets which of progress, city, timer,
        /// state label and price are visible. UpdateState then fills in the values for that state.
        /// </summary>
        private void ChangeState(QuestState state)
        {
            currentState = state;
            SetPinState(state);
            switch (state)
            {
                case QuestState.Waiting:
                    progress.SetActive(false);
                    cityLabel.gameObject.SetActive(true);
                    timer.SetActive(true);
                    stateLabel.gameObject.SetActive(false);
                    ShowPrice();
                    break;
                case QuestState.InProgress:
                    if (CurrentQuest.Type == QuestType.SimpleRace)
                    {
                        progress.SetActive(false);
                        timer.SetActive(false);
                        cityLabel.gameObject.SetActive(true);
                        stateLabel.gameObject.SetActive(true);
                        stateLabel.SetNewToken(((SimpleRaceQuest)CurrentQuest).GetRaceNameToken());
                    }
                    else
                    {
                        progress.SetActive(true);
                        progressValues.gameObject.SetActive(true);
                        cityLabel.gameObject.SetActive(false);
                        timer.SetActive(true);
                        // maxCount is recalculated on entering InProgress, so a quest newly bound
                        // to this pin does not use the previous quest's total.
                        GetSumMax();
                        stateLabel.gameObject.SetActive(false);
                    }
                    ShowPrice();
                    break;
                case QuestState.Complete:
                    progress.SetActive(true);
                    cityLabel.gameObject.SetActive(false);
                    GetSumMax();
                    // The count is written only if the values label is visible; race quests hide
                    // that label in Init.
                    if (progressValues.gameObject.activeSelf)
                    {
                        progressValues.SetParams(new object[] {maxCount, maxCount});    
                    } 

                    progressImage.fillAmount = 1;
                    timer.SetActive(false);
                    stateLabel.gameObject.SetActive(true);
                    stateLabel.SetNewToken(completeLocaleKey);
                    HidePrice();
                    break;
                
                case QuestState.LockedProgress:
                    progress.SetActive(true);
                    progressValues.gameObject.SetActive(false);
                    cityLabel.gameObject.SetActive(false);
                    timer.SetActive(true);
                    stateLabel.gameObject.SetActive(false);
                    HidePrice();
                    break;
                
                case QuestState.Fail:
                    progress.SetActive(false);
                    cityLabel.gameObject.SetActive(true);
                    timer.SetActive(false);
                    stateLabel.gameObject.SetActive(true);
                    stateLabel.SetNewToken(failLocaleKey);
                    HidePrice();
                    break;
            }
        }
        
        /// <summary>
        /// Shows only the graphics whose configured state equals the given state, taken from
        /// flagStates for races and pinsStates for everything else.
        /// </summary>
        private void SetPinState(QuestState state)
        {
            if(CurrentQuest.Type==QuestType.SimpleRace)
            {
                for (var i = 0; i < flagStates.Count; i++)
                {
                    flagStates[i].gameObject.SetActive(flagStates[i].state == state);
                }
            }
            else
            {
                for (var i = 0; i < pinsStates.Count; i++)
                {
                    pinsStates[i].gameObject.SetActive(pinsStates[i].state == state);
                }
            }
        }
        
        public void Unselect()
        {
            selected.SetActive(false);
        }
        
        /// <summary>
        /// The event is raised before the highlight is turned on, so QuestMap can clear the other
        /// pins first.
        /// </summary>
        public void Select()
        {
            OnSelectPin.SafeInvoke(index);
            selected.SetActive(true);
        }

        /// <summary>
        /// A pin that is hidden or freed loses its highlight.
        /// </summary>
        private void OnDisable()
        {
            Unselect();
        }
        
        /// <summary>
        /// If no window is open, or the open window is not the quest window, this opens the quest
        /// window for this quest. Otherwise it selects the pin and loads the quest into the window
        /// that is already open.
        /// </summary>
        public void OnClick()
        {
            if (WindowManager.WindowManager.Instance.GetOpenWindow() == null || WindowManager.WindowManager.Instance.GetOpenWindow().WindowId != WindowId.QuestWindow)
            {
                // The completion flag is true only for a Complete or Fail quest whose window has
                // not yet been opened with it.
                var complete = (CurrentQuest.state == QuestState.Complete || CurrentQuest.state == QuestState.Fail) && isCongratulationSoundPlay == false;
                OnSelectPin.SafeInvoke(index);
                WindowManager.WindowManager.Open(WindowId.QuestWindow,
                    new QuestWindowData(DashBoardItemState.Empty, CurrentQuest, complete, cityName));
                GAHelper.Instance.DesignEvent(new[] {"SelectContract_id", CurrentQuest.id.ToString()});
                // The flag is set after the window opens, so only the first such opening passes
                // complete as true.
                if(complete)
                    isCongratulationSoundPlay = true;
            }
            else
            {
                Select();
                // The open window here is the one with WindowId.QuestWindow, and it is cast to
                // QuestDetailsWindows to load this quest and city.
                var detailsWindow = (QuestDetailsWindows)WindowManager.WindowManager.Instance.GetOpenWindow();
                detailsWindow.LoadInfo(CurrentQuest, cityName);
                GAHelper.Instance.DesignEvent(new[] {"SelectContract_id", CurrentQuest.id.ToString()});
            }
        }
    }
}
