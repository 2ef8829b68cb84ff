using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Quests;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Game.UI.Components;
using Assets.Scripts.UI.Components;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows.Quests;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Host.Scenes;

namespace Game.Tests
{
	public class TutorialTests
	{
		/// <summary>
		/// The tutorial quest's id. It is still in progress after the tutorial ends and the game
		/// restarts.
		/// </summary>
		const int TutorQuestId = -100500;

		static TutorialController Tutor { get { return GameController.TutorialController; } }

		static TutorialHead Head(HeadPosition position)
		{
			// FindObjectsOfTypeAll also returns inactive heads, which the tests need in order to
			// assert that a head is hidden. First throws if no head has that position.
			return Resources.FindObjectsOfTypeAll(typeof(TutorialHead)).Cast<TutorialHead>().First(h => h.Position == position);
		}

		/// <summary>
		/// FindObjectOfType returns active objects only, so this is null while the page is hidden.
		/// </summary>
		static TutorialPage Page { get { return Object.FindObjectOfType<TutorialPage>(); } }

		// a tap on the page's blocking image: the page hands it on only to the step's target
		static void TapBlocker(TutorialPage page)
		{
			var blocker = Get<Image>(page, "blockImage").GetComponent<EventTrigger>();
			// Down, then up, in the order a real tap sends them. The event data is null, as the
			// trigger's handlers get nothing else here.
			blocker.OnPointerDown(null);
			blocker.OnPointerUp(null);
		}

		// a tap on the step's target through the hole: what the page does once its raycast hits the target
		static void TapTarget(GameRun run)
		{
			// Both the target's listener and the controller's handler are called, because the page
			// would raise both. Two frames then let the step change settle.
			Tutor.uiElements[Tutor.stepConfig.blackHoleIdentifier].TargetGameObject.GetComponent<PointerClickListener>().OnPointerClick(null);
			Tutor.OnBlackHoleElemClick();
			run.Frames(2);
		}

		// the first step waits for the offer that the game starts on its first frames (well before its auto skip)
		static void OfferStarted(GameRun run)
		{
			// The tutorial starts on step 6 and must leave it within 10, landing on step 1 with
			// the offer already running.
			Assert.True(run.Until(() => Tutor.stepConfig.id != 6, 10));
			Assert.True(GameController.OfferController.OfferIsActive);
			Assert.Equal(1, Tutor.stepConfig.id);
		}

		static void ClickHead(GameRun run, HeadPosition position)
		{
			Head(position).GetComponent<Button>().onClick.Invoke();
			run.Frames(2);
		}

		[Fact]
		public void ANewSaveRunsThroughTheTutorialToItsEndAndTheNextStartDoesNotBeginItAgain()
		{
			using (var run = new GameRun())
			{
				// Only events raised after this count are checked for the tutorial's end.
				var analytics = GameAnalytics.Events.Count;
				// the tutorial's extra resources come with the new save
				Assert.Equal(50, GameController.ResourceController.GetResource(TypeResources.Money));
				Assert.True(Tutor.isTutorStarted);
				Assert.Equal(6, Tutor.stepConfig.id);
				Assert.False(GameController.OfferController.OfferIsActive);
				OfferStarted(run);
				Assert.True(Head(HeadPosition.BOTTOM).gameObject.activeSelf);
				Assert.StartsWith("Welcome to your garage", Get<Assets.Scripts.Game.Locale.UILocale>(Head(HeadPosition.BOTTOM), "headText").GetComponent<Text>().text);
				// While the tutorial runs, the start view is the player's view. Once it is
				// skipped, the controller's default view is used.
				Assert.Equal(ViewPathType.ToPlayer, Tutor.GetStartView());

				ClickHead(run, HeadPosition.BOTTOM);
				Assert.Equal(2, Tutor.stepConfig.id);
				// the tutorial quest comes at this step, and its pin on the map is the step's target
				Assert.True(run.Until(() => Tutor.uiElements.ContainsKey("Tutor_Quest_pin") && Tutor.maskArea != null));
				Assert.True(Head(HeadPosition.TOP).gameObject.activeSelf);

				TapTarget(run);
				Assert.True(WindowManager.Instance.IsWindowOpenOnTop(WindowId.QuestWindow));
				Assert.Equal(3, Tutor.stepConfig.id);

				// the window's accept button, then its close button
				var window = WindowManager.Instance.GetOpenWindow();
				// Single throws unless exactly one active blue button is shown.
				Get<List<QuestButton>>(window, "buttons").Single(b => b.gameObject.activeSelf && b.Type == QuestButtonType.Blue).GetComponent<Button>().onClick.Invoke();
				Assert.True(run.Until(() => Tutor.stepConfig.id == 4, 20));

				window.Close();
				Assert.True(run.Until(() => Tutor.stepConfig.id == 7, 20));
				// the hole over the manager's desk in the garage: a tap that misses its tap area does nothing
				Assert.NotNull(Tutor.maskArea);
				Assert.StartsWith("Tap the manager", Get<Assets.Scripts.Game.Locale.UILocale>(Head(HeadPosition.TOP), "headText").GetComponent<Text>().text);
				TapBlocker(Page);
				run.Frames(2);
				Assert.Equal(7, Tutor.stepConfig.id);
				Assert.False(WindowManager.Instance.IsWindowOpen(WindowId.Managers));
				// a tap on it (the tap area moved under the pointer) goes on, and the desk gets the tap: the managers open
				Tutor.sceneElements["Tutor_Manager_place"].transform.position = Camera.main.ScreenPointToRay(Input.mousePosition).GetPoint(10);
				TapBlocker(Page);
				Assert.True(run.Until(() => Tutor.stepConfig.id == 5, 20));
				Assert.True(run.Until(() => WindowManager.Instance.IsWindowOpen(WindowId.Managers), 20));
				// The last step hides the skip button, so only the head's click can end it.
				Assert.False(Get<GameObject>(Head(HeadPosition.BOTTOM), "skipButton").activeSelf);

				ClickHead(run, HeadPosition.BOTTOM);
				Assert.False(Tutor.isTutorStarted);
				Assert.True(GameController.UserData.tutorialData.isTutorFinished);
				Assert.Contains(GameAnalytics.Events.Skip(analytics), e => e.Contains("Tutorial") && e.Contains("End"));
				Assert.True(run.Until(() => WindowManager.Instance.IsWindowOpen(WindowId.DailyBonus), 20));

				// The restart reloads from the save, so the finished flag must have been stored.
				run.Restart();
				Assert.False(Tutor.isTutorStarted);
				Assert.Null(Tutor.stepConfig);
				Assert.Equal(QuestState.InProgress, GameController.QuestController.GetQuestByID(TutorQuestId).state);
			}
		}

		[Fact]
		public void OnlyTheStepsOwnCheckCompletesItAndInputOutsideTheTargetIsHeldBack()
		{
			using (var run = new GameRun())
			{
				OfferStarted(run);
				// a head step: nothing is cut out, the head's image blocks the screen, a tap elsewhere does nothing
				Assert.Null(Tutor.maskArea);
				Assert.True(Get<GameObject>(Head(HeadPosition.BOTTOM), "blockImage").activeSelf);
				Assert.False(Get<Image>(Page, "test").gameObject.activeSelf);
				TapBlocker(Page);
				// None of the controller's click or offer handlers may complete a head step. Only
				// the head's own click does.
				Tutor.OnBlackHoleElemClick();
				Tutor.OnBlackHoleClick();
				Tutor.OnBlackHoleSceneClick();
				Tutor.OnOfferStart(1);
				run.Frames(10);
				Assert.Equal(1, Tutor.stepConfig.id);
				Assert.True(Tutor.IsInputPassed());

				ClickHead(run, HeadPosition.BOTTOM);
				// a new step holds all input back for a moment
				Assert.False(Tutor.IsInputPassed());
				Assert.True(run.Until(() => Tutor.maskArea != null));
				// a target step: the mask and the finger are over the pin; a tap that misses it and the head do nothing
				Assert.True(Get<Image>(Page, "test").gameObject.activeSelf);
				Assert.True(Get<Image>(Page, "blockImage").raycastTarget);
				Assert.True(Get<GameObject>(Object.FindObjectOfType<TutorialFingerController>(), "finger").activeSelf);
				TapBlocker(Page);
				Head(HeadPosition.TOP).OnClick();
				run.Frames(10);
				Assert.Equal(2, Tutor.stepConfig.id);
				Assert.False(WindowManager.Instance.IsWindowOpen(WindowId.QuestWindow));

				TapTarget(run);
				// a step of the player's own input: the page lets taps through, the custom logic waits for the quest
				Assert.Equal(3, Tutor.stepConfig.id);
				Assert.False(Get<Image>(Page, "blockImage").gameObject.activeInHierarchy);
				Assert.False(Head(HeadPosition.TOP).gameObject.activeSelf);
				// Step 3 has no head, so a head click must not advance it either.
				Tutor.OnHeadClick();
				run.Frames(10);
				Assert.Equal(3, Tutor.stepConfig.id);
				Assert.True(Tutor.IsInputPassed());
			}
		}

		[Fact]
		public void ARestartGoesOnAtTheSavedStepAndSkipEndsTheTutorialForGood()
		{
			using (var run = new GameRun())
			{
				// The money is read before the restart, so a second grant of the tutorial's extra
				// resources would show up.
				var money = GameController.ResourceController.GetResource(TypeResources.Money);
				OfferStarted(run);
				ClickHead(run, HeadPosition.BOTTOM);
				Assert.Equal(2, Tutor.stepConfig.id);

				run.Restart();
				Assert.True(Tutor.isTutorStarted);
				Assert.Equal(2, Tutor.stepConfig.id);
				// the tutorial's extra resources come once, on the new save only
				Assert.Equal(money, GameController.ResourceController.GetResource(TypeResources.Money));

				var analytics = GameAnalytics.Events.Count;
				Get<GameObject>(Head(HeadPosition.TOP), "skipButton").GetComponent<Button>().onClick.Invoke();
				run.Frames(2);
				Assert.False(Tutor.isTutorStarted);
				Assert.False(Head(HeadPosition.TOP).gameObject.activeSelf);
				Assert.Contains(GameAnalytics.Events.Skip(analytics), e => e.Contains("Tutorial") && e.Contains("End"));
				Assert.True(run.Until(() => WindowManager.Instance.IsWindowOpen(WindowId.DailyBonus), 20));

				run.Restart();
				Assert.False(Tutor.isTutorStarted);
				Assert.Equal(GameController.ViewPathController.defaultView, Tutor.GetStartView());
			}
		}

		[Fact]
		public void AnInGameSequenceStartsOnItsTriggerOnlyAfterTheMainTutorialAndOnlyOnce()
		{
			using (var run = new GameRun())
			{
				// during the main tutorial a car in the shop starts nothing
				GameController.TutorialController.OnCarInShop();
				Assert.Equal(6, Tutor.stepConfig.id);
				run.SkipTutorial();

				GameController.TutorialController.OnCarInShop();
				Assert.True(Tutor.isTutorStarted);
				Assert.Equal(1, Tutor.stepConfig.id);
				Assert.True(Head(HeadPosition.BOTTOM).gameObject.activeSelf);
				// its step goes on by itself after its wait
				Assert.True(run.Until(() => !Tutor.isTutorStarted, 100, 0.3f));
				Assert.False(Head(HeadPosition.BOTTOM).gameObject.activeSelf);

				// the tutorial race done: a tap in the hole over its pin ends the sequence
				Tutor.OnCompleteQuest(GameController.QuestController.GetQuestByID(TutorQuestId));
				Assert.Equal(2, Tutor.stepConfig.id);
				Assert.True(GameController.UserData.tutorialData.wasQuest);
				// The hole over the pin needs these frames before the tap can hit it.
				run.Frames(2);
				TapBlocker(Page);
				Assert.False(Tutor.isTutorStarted);

				run.Restart();
				// The saved flag keeps the trigger from starting the sequence a second time.
				GameController.TutorialController.OnCarInShop();
				Assert.False(Tutor.isTutorStarted);
				Assert.True(GameController.UserData.tutorialData.wasQuest);
			}
		}
	}
}
