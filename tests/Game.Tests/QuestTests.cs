using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Quests;
using Assets.Scripts.Game.Logic.Quests.Quests;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.UI.Windows.Quests;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Quest timers run on the device clock, so waiting tests take real seconds.
	/// </summary>
	public class QuestTests
	{
		const int TutorialRaceId = -100500;

		#region Helpers
		static QuestController Quests { get { return GameController.QuestController; } }
		static int Money { get { return GameController.ResourceController.GetResource(TypeResources.Money); } }

		static BaseQuest Quest(int id) { return Quests.GetQuestByID(id); }

		// the main screen's map pin that shows the quest
		static QuestPin Pin(BaseQuest quest)
		{
			// Resources.FindObjectsOfTypeAll also finds inactive objects, so the map is reached
			// while its window is hidden.
			var map = Scenes.Get<QuestMap>((QuestPanelWindow)Resources.FindObjectsOfTypeAll(typeof(QuestPanelWindow)).First(), "questMap");
			// Returns null when no active pin shows the quest.
			return Scenes.Get<List<QuestPin>>(map, "questPins").FirstOrDefault(p => p.gameObject.activeSelf && p.CurrentQuest == quest);
		}

		/// <summary>
		/// Null whenever the top window is not a quest window.
		/// </summary>
		static QuestDetailsWindows Window { get { return WindowManager.Instance.GetOpenWindow() as QuestDetailsWindows; } }

		// taps the quest window's button of that colour
		static void Press(GameRun run, QuestButtonType type)
		{
			// Single throws unless exactly one active button has that colour.
			var button = Scenes.Get<List<QuestButton>>(Window, "buttons").Single(b => b.gameObject.activeSelf && b.Type == type);
			button.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
			run.Frames(3);
		}

		static void OpenFromMap(GameRun run, BaseQuest quest)
		{
			Pin(quest).GetComponent<PointerClickListener>().OnPointerClick(null);
			Assert.True(run.Until(() => Window != null, 20), "the quest window did not open");
		}

		// quest timers run on the device clock: frames go on while real time passes
		static bool WaitReal(GameRun run, Func<bool> condition, double seconds)
		{
			// Sleeping between frames lets real time pass. The last check after the deadline
			// counts a state reached in the final frame.
			var end = DateTime.Now.AddSeconds(seconds);
			while (DateTime.Now < end)
			{
				if (condition()) return true;
				run.Frames(1);
				Thread.Sleep(50);
			}
			return condition();
		}

		// from the map: accept the race, take the showroom's car, no boost, race, collect
		static SimpleRaceQuest RunRace(GameRun run, int id, int boosts = 0, bool restart = false)
		{
			var race = (SimpleRaceQuest)Quest(id);
			OpenFromMap(run, race);
			// A race already accepted, as after a restart, skips the accept step.
			if (race.state == QuestState.Waiting)
				Press(run, QuestButtonType.Blue);             // accept
			Assert.Equal(QuestState.InProgress, race.state);
			Press(run, QuestButtonType.Green);                // this car
			ChooseBoosts(boosts);
			Press(run, QuestButtonType.Green);                // start
			Assert.Equal(QuestState.LockedProgress, race.state);
			// the racers' tiles name each racer, the player's own as the player
			var tiles = Window.GetComponentsInChildren<QuestRaceTile>();
			Assert.Contains(tiles, t => Scenes.Get<UILocale>(t, "name").CachedText.text == "Player");
			Assert.DoesNotContain(tiles, t => string.IsNullOrEmpty(Scenes.Get<UILocale>(t, "name").CachedText.text));
			if (restart)
			{
				run.Restart();
				MainScreen(run);
				// The restart loads new quest objects, so the race is fetched again by id.
				race = (SimpleRaceQuest)Quest(id);
				Assert.Equal(QuestState.LockedProgress, race.state);
			}
			Assert.True(WaitReal(run, () => race.state == QuestState.Complete, 6), "the race did not finish");
			if (restart)
				OpenFromMap(run, race);
			run.Frames(3);
			Press(run, QuestButtonType.Green);                // collect
			return race;
		}

		// the boost step's first boosts, as their buttons select them
		static void ChooseBoosts(int boosts)
		{
			var step = Scenes.Get<List<Assets.Scripts.UI.Windows.Quests.Races.BaseRaceContainer>>(
				Scenes.Get<List<BaseQuestContainer>>(Window, "questContainers").OfType<RaceQuestContainer>().Single(), "raceContainers")[2];
			foreach (var boost in Scenes.Get<Transform>(step, "root").GetComponentsInChildren<Assets.Scripts.UI.Windows.Quests.Races.OneBoosterComponent>().Take(boosts))
				boost.OnUnselectButtonPressed();
		}

		static GameRun Start()
		{
			var run = new GameRun();
			run.SkipTutorial();
			MainScreen(run);
			return run;
		}

		// the main screen's tap button and quest map, back with the camera at the start view (the bottom panel's player item)
		static void MainScreen(GameRun run)
		{
			UnityEngine.Object.FindObjectsOfType<Assets.Scripts.UI.BottomPanel.AnimatorItem>().First(i => i.Type == Assets.Scripts.Game.CameraController.ViewPathType.ToPlayer).OnClick();
			Assert.True(run.Until(() => WindowManager.Instance.IsOpenUnmodalWindow(WindowId.QuestPanelWindow), 200, 0.2f));
		}

		static string Text(Component owner, string label) { return Scenes.Get<UILocale>(owner, label).CachedText.text; }

		static void Taps(GameRun run, int count)
		{
			MainScreen(run);
			var button = UnityEngine.Object.FindObjectOfType<Assets.Scripts.Game.UI.TapnHoldButton>();
			for (int i = 0; i < count; i++)
			{
				button.OnTapButtonDown();
				button.OnTapButtonUp();
			}
			run.Frames(2);
		}

		// the pin's look for the state its quest is in
		static QuestState PinLook(QuestPin pin)
		{
			return Scenes.Get<List<QuestPinState>>(pin, "pinsStates").Single(s => s.gameObject.activeSelf).state;
		}

		// the tutorial race comes first; the quest trees of the garage start once it is collected
		static GameRun StartTrees(Action<Assets.Scripts.Game.Configs.QuestGeneratorConfig> config = null)
		{
			var run = Start();
			// The config is changed before the tutorial race so the trees generated after it use
			// the change. The race needs a showroom car.
			if (config != null) config(GameController.ConfigManager.QuestGeneratorConfig);
			GameController.ShopCarsController.AddCarsFromPackage(1);
			RunRace(run, TutorialRaceId);
			run.SkipTutorial();   // the hint that follows the tutorial race
			return run;
		}
		#endregion

		[Fact]
		public void TheTutorialRaceRunsFromTheMapToItsResultAndAward()
		{
			using (var run = Start())
			{
				Assert.True(Pin(Quest(TutorialRaceId)).gameObject.activeInHierarchy);
				// the race's info: the places of each award
				OpenFromMap(run, Quest(TutorialRaceId));
				var info = Window.GetComponentInChildren<Assets.Scripts.UI.Windows.Quests.Races.FirstStepRaceContainer>();
				var award = ((SimpleRaceQuest)Quest(TutorialRaceId)).raceTemplate.rewards[0];
				Assert.Equal("Places " + award.minPlace + "-" + award.maxPlace, Scenes.Get<List<UILocale>>(info, "placeInfos")[0].CachedText.text);
				WindowManager.Instance.Close(WindowId.QuestWindow);
				GameController.ShopCarsController.AddCarsFromPackage(1);
				var money = Money;

				// the race goes on while the game is closed and reopened
				var race = RunRace(run, TutorialRaceId, 0, true);

				Assert.Null(Quest(TutorialRaceId));
				Assert.Null(Window);
				Assert.InRange(race.resultPlace, 1, 3);
				Assert.Equal(race.raceTemplate.GetRewardByPlace(race.resultPlace).count, Money - money);
				Assert.False(GameController.UserData.inventoryData.cars[0].isInRace);
				Assert.True(GameController.UserData.tutorialData.wasQuest);
			}
		}
	

		[Fact]
		public void GeneratedQuestsAreAcceptedOnTheMapCompletedInPlayCollectedAndSaved()
		{
			using (var run = StartTrees())
			{
				var quest = Quest(201);
				var pin = Pin(quest);
				Assert.Equal(QuestState.Waiting, PinLook(pin));
				// 600 s shows as 10:00. 09:5x allows the seconds that pass before the label is
				// read.
				Assert.Matches("^00:(09:5.|10:00)$", Scenes.Get<UILocale>(pin, "timeLabel").CachedText.text);   // waits 600 s

				OpenFromMap(run, quest);
				var targets = Scenes.Get<List<BaseQuestContainer>>(Window, "questContainers").OfType<TargetsQuestContainer>().Single();
				Assert.True(targets.gameObject.activeSelf);
				// the window shows the award and the target: 10 details needed
				Assert.Equal("30", Text(Scenes.Get<ResourceDrawer>(targets, "award"), "label"));
				var tile = targets.GetComponentsInChildren<QuestTile>().Single();
				Assert.Equal("Needed:", Text(tile, "leftAmountLabel"));
				Assert.Equal("10", Text(tile, "leftAmount"));
				Press(run, QuestButtonType.Blue);                 // accept
				Assert.Equal(QuestState.InProgress, quest.state);
				WindowManager.Instance.Close(WindowId.QuestWindow);
				run.Frames(2);
				Assert.Equal(QuestState.InProgress, PinLook(pin));

				// 9 of 10 details keep the quest in progress. The tenth completes it.
				Taps(run, 9);
				Assert.Equal(QuestState.InProgress, quest.state);
				Assert.Equal("9/10", Scenes.Get<UILocale>(pin, "progressValues").CachedText.text);
				Taps(run, 1);
				Assert.Equal(QuestState.Complete, quest.state);
				Assert.Equal(QuestState.Complete, PinLook(pin));

				var money = Money;
				OpenFromMap(run, quest);
				Press(run, QuestButtonType.Green);                // collect
				Assert.Equal(money + 30, Money);
				Assert.Null(Quest(201));
				// The collected quest object stays, in Finalize, after it leaves the list.
				Assert.Equal(QuestState.Finalize, quest.state);
				// its tree goes on along CompleteTree: a detail quest of pool 2
				var next = Quests.QuestList.Single(q => q.Type == QuestType.CraftDetails);
				Assert.NotNull(Pin(next));

				run.Restart();
				Assert.Equal(money + 30, Money);
				Assert.Null(Quest(201));
				Assert.Equal(next.id, Quests.QuestList.Single(q => q.Type == QuestType.CraftDetails).id);
				Assert.Equal(1, GameController.UserData.questData.userStory.completeCount[(int)QuestType.ClickResource]);

				// the detail quest: a crafted detail of its kind, tier and craft params reaching the storage completes it
				var details = (CraftDetailsQuest)Quests.QuestList.Single(q => q.Type == QuestType.CraftDetails);
				var target = details.detailTemplate.data[0];
				MainScreen(run);
				OpenFromMap(run, details);
				Press(run, QuestButtonType.Blue);                 // accept
				WindowManager.Instance.Close(WindowId.QuestWindow);
				GameController.Inventory.AddItem(target.tier == 1 ? 1 : 3, 1, target.detailType);
				Assert.Equal(QuestState.Complete, details.state);
				money = Money;
				MainScreen(run);
				OpenFromMap(run, details);
				Press(run, QuestButtonType.Green);                // collect
				Assert.Equal(money + details.Award.count, Money);
				// Collecting takes the delivered detail out of the storage.
				Assert.Equal(0, GameController.Inventory.GetCountDetails(target));
			}
		}
	

		[Fact]
		public void ProgressCountsOnlyItsOwnTriggerWhileInProgressAndACarQuestTakesTheShowroomCar()
		{
			// the car quest with two targets: award and penalty are per target
			using (var run = StartTrees(c => c.tree.cars[0].targetsAny.Add(new CarsAnyGeneratorParams { count = 1, tier = 1 })))
			{
				var clicks = (ClickResourceQuest)Quest(201);
				// Taps before StartQuest do not count. After it, the units' resource work and a
				// crafted detail do not count either.
				Taps(run, 3);                                      // not yet accepted
				Quests.StartQuest(clicks);
				Quests.CheckQuest(QuestTrigger.Resource, new object[] { true, 50 });   // the units' work
				Quests.CheckQuest(QuestTrigger.CraftDetail);
				Assert.Equal(0, clicks.GetTemplateDataCurrentAmount(0));
				Taps(run, 2);
				Assert.Equal(2, clicks.GetTemplateDataCurrentAmount(0));

				run.Restart();
				clicks = (ClickResourceQuest)Quest(201);
				Assert.Equal(QuestState.InProgress, clicks.state);
				Assert.Equal(2, clicks.GetTemplateDataCurrentAmount(0));

				// the tutorial race's car stays in the showroom: any tier 1 car completes the car quest at once
				var cars = Quest(301);
				// With two targets, the penalty is 20 and the award 200.
				Assert.Equal(20, cars.Penalty.count);
				Quests.StartQuest(cars);
				Assert.Equal(QuestState.Complete, cars.state);
				var money = Money;
				Quests.FinalizeQuest(cars);
				Assert.Equal(money + 200, Money);
				// Finalizing takes the showroom car that completed the quest.
				Assert.Empty(GameController.UserData.inventoryData.cars);
				// its tree goes on to the race
				Assert.NotNull(Quest(401));
			}
		}

		[Fact]
		public void AQuestFailsWhenItsTimeRunsOutAndAnUnacceptedOneExpiresAndEachTreeGoesOn()
		{
			// A 1 s timer and 1 s of waiting make both quests run out well inside the 6 s of real
			// time.
			using (var run = StartTrees(c => { c.tree.clicks[0].timer = 1; c.tree.cars[0].waiting = 1; }))
			{
				var clicks = Quest(201);
				var cars = Quest(301);
				OpenFromMap(run, clicks);
				Press(run, QuestButtonType.Blue);                 // accept
				WindowManager.Instance.Close(WindowId.QuestWindow);
				MainScreen(run);
				// The expired car quest is replaced by a new object under the same id.
				Assert.True(WaitReal(run, () => clicks.state == QuestState.Fail && Quest(301) != cars, 6));
				Assert.Equal(QuestState.Fail, PinLook(Pin(clicks)));
				Assert.Equal(QuestState.Waiting, Quest(301).state);   // the car tree started again

				var money = Money;
				OpenFromMap(run, clicks);
				Press(run, QuestButtonType.Blue);                 // take the penalty
				Assert.Equal(money - 5, Money);
				// FailTree: the click pool again, a new quest
				var again = Quest(201);
				Assert.NotSame(clicks, again);
				Assert.Equal(QuestState.Waiting, again.state);
				// The failed quest is replaced, not kept beside the new one.
				Assert.Equal(1, GameController.UserData.questData.currentQuests.Count(q => q.questId == 201));
			}
		}

		[Fact]
		public void AUserStoryGateAndTheGaragesQuestLimitQueueQuestsUntilTheyPass()
		{
			// Gate id 99 holds the click quest in the queue. A limit of 1 per garage lets only one
			// quest in.
			using (var run = StartTrees(c => { c.tree.clicks[0].userStoryID = 99; c.maxQuestsPerGarage = Enumerable.Repeat(1, 5).ToList(); }))
			{
				var queue = GameController.UserData.questData.queue;
				Assert.Null(Quest(201));
				Assert.Contains(201, queue[QuestType.ClickResource]);
				var cars = Quest(301);
				Assert.Single(Quests.QuestList);

				// -1 lifts the gate, but the race 401 has already filled the one place.
				GameController.ConfigManager.QuestGeneratorConfig.tree.clicks[0].userStoryID = -1;
				Quests.StartQuest(cars);
				Quests.FinalizeQuest(cars);
				// the car tree's race takes the one place; the click quest, past its gate now, waits for room
				Assert.Equal(new[] { 401 }, Quests.QuestList.Select(q => q.id));
				Assert.Contains(201, queue[QuestType.ClickResource]);

				// the queue is saved; on the next start (the config's own limit of 4) it is served first
				run.Restart();
				// After the restart the config's own limit of 4 applies. The queued quest comes
				// out with tree node -1.
				Assert.Equal(new[] { 401, 201 }, Quests.QuestList.Select(q => q.id));
				Assert.Equal(-1, GameController.UserData.questData.currentQuests.Single(q => q.questId == 201).treeNodeId);
				Assert.Empty(GameController.UserData.questData.queue[QuestType.ClickResource]);
			}
		}

		[Fact]
		public void RaceBoostsAreChargedAndMoveThePlayerUpAndDoubleTheAward()
		{
			using (var run = Start())
			{
				var race = (SimpleRaceQuest)Quest(TutorialRaceId);
				OpenFromMap(run, race);
				Press(run, QuestButtonType.Blue);                 // accept
				// Without a showroom car no slot is reserved, so carSlotReserved stays -1.
				Press(run, QuestButtonType.Green);                // no car in the showroom: the game says so
				Assert.Equal(WindowId.MessageBox, WindowManager.Instance.GetOpenWindow().WindowId);
				Assert.Equal(-1, race.carSlotReserved);
				WindowManager.Instance.Close(WindowId.MessageBox);
				MainScreen(run);

				GameController.ShopCarsController.AddCarsFromPackage(1);
				var money = Money;

				// 5 money for boosts of 10: the start opens the mini bank, takes nothing and applies no boost
				OpenFromMap(run, race);
				Press(run, QuestButtonType.Green);                // this car
				ChooseBoosts(2);
				// The money is cut after the boosts are picked. The start then fails at 5 against
				// the 10 the boosts cost.
				GameController.ResourceController.SetResource(TypeResources.Money, 5);
				Press(run, QuestButtonType.Green);                // start
				Assert.Equal(WindowId.MiniBank, WindowManager.Instance.GetOpenWindow().WindowId);
				Assert.Equal(5, Money);
				Assert.Equal(QuestState.InProgress, race.state);
				Assert.Empty(race.activeBoosters);
				WindowManager.Instance.CloseTopWindow();
				run.Frames(3);
				Window.Close();
				GameController.ResourceController.SetResource(TypeResources.Money, money);
				MainScreen(run);

				RunRace(run, TutorialRaceId, 2);                            // speedUp and revardX2, 5 each
				Assert.Equal(new[] { BoostType.speedUp, BoostType.revardX2 }, race.activeBoosters);
				// revardX2 doubles the award and the boosts cost 10, so the gain plus 10 is twice
				// the award.
				Assert.Equal(2 * race.raceTemplate.GetRewardByPlace(race.resultPlace).count, Money - money + 10);
				// places 1..3 by the car's speed, one up with speedUp
				Assert.InRange(race.resultPlace, 1, 2);
				Assert.Equal(1, GameController.UserData.questData.userStory.generatedRaceCount[RaceType.Sprint]);
			}
		}
	

		[Fact]
		public void TheTargetTileCountsDownTheCarsLeftWhenTheQuestIsAccepted()
		{
			// the player opens the car quest for two cars with one in the showroom and accepts it
			using (var run = StartTrees(c => c.tree.cars[0].targetsAny[0].count = 2))
			{
				var cars = Quest(301);
				MainScreen(run);
				OpenFromMap(run, cars);
				var tile = Window.GetComponentInChildren<QuestTile>();
				Assert.Equal("2", Text(tile, "leftAmount"));
				// Of the 2 cars, the showroom's is delivered on accept, which leaves 1.
				Press(run, QuestButtonType.Blue);                 // accept: the showroom's car is delivered
				run.Frames(3);
				Assert.Equal(1, cars.GetTemplateDataCurrentAmount(0));
				Assert.Equal("1", Text(tile, "leftAmount"));
			}
		}

		[Fact]
		public void DiscardingPaysForTheMissingCarsOrOpensTheMiniBank()
		{
			using (var run = StartTrees(c => c.tree.cars[0].targetsAny[0].count = 2))
			{
				var cars = Quest(301);
				MainScreen(run);
				OpenFromMap(run, cars);
				Press(run, QuestButtonType.Blue);                 // accept: one of the two cars is in the showroom
				Assert.Equal(QuestState.InProgress, cars.state);
				// Discarding costs 10 for the one car still missing.
				Assert.Equal(10, cars.GetCurrentDiscardPrice());

				GameController.ResourceController.UseResource(TypeResources.Money, Money - 5);
				Press(run, QuestButtonType.Blue);                 // discard
				Assert.Equal(WindowId.MiniBank, WindowManager.Instance.GetOpenWindow().WindowId);
				Assert.Same(cars, Quest(301));

				GameController.ResourceController.AddResource(TypeResources.Money, 20);
				WindowManager.Instance.Close(WindowId.MiniBank);
				MainScreen(run);
				OpenFromMap(run, cars);
				Press(run, QuestButtonType.Blue);                 // discard
				// 5 + 20 = 25, and the 10 discard price leaves 15.
				Assert.Equal(15, Money);
				Assert.Empty(GameController.UserData.inventoryData.cars);   // the delivered car goes with it
				Assert.NotSame(cars, Quest(301));                   // the tree starts again
			}
		}
	}
}
