/*
 * Drives quest generation from the quest tree config and the saved quest data. Setup waits for the
 * first frame. Until the tutorial race quest is completed, it serves only that quest. After that,
 * it generates the queued quests and one tree per root of the current location. When a quest ends,
 * GenerateNextTreeQuest drops the quest's saved entry, records it on Finalize and follows the
 * matching branch of its tree node. Each event handler first checks that controller.generator is
 * still this instance, and the subscribed handlers unsubscribe when it is not.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.UserData.Quest;
using UnityEngine;

namespace Assets.Scripts.Game.Logic.Quests
{
	public class QuestGenerator
	{
		#region Fields

		private readonly QuestController controller;
		private readonly QuestFactory factory;

		#endregion

		public QuestGenerator(QuestController controller, QuestFactory factory)
		{
			this.controller = controller;
			this.factory = factory;

			// the game is not fully built while the quest controller is created: start on the first frame
			GameController.instance.UpdateAction += OnFirstUpdate;
		}

		#region Properties

		private QuestData Data
		{
			get { return GameController.UserData.questData; }
		}

		private QuestTreeConfig Tree
		{
			get { return GameController.ConfigManager.QuestGeneratorConfig.tree; }
		}

		private RaceQuestQueueParams TutorialQuest
		{
			get { return GameController.ConfigManager.TutorialConfig.questForTutorial; }
		}

		/// <summary>
		/// True when no tutorial quest is configured, or when saved data lists it as completed
		/// under the configured type.
		/// </summary>
		private bool IsTutorialQuestDone
		{
			get
			{
				var tutorialQuest = TutorialQuest;
				return tutorialQuest == null ||
				       Data.WasComplete(GameController.ConfigManager.TutorialConfig.questForTutorialType, tutorialQuest.ID);
			}
		}

		#endregion

		/// <summary>
		/// Runs once, because it unsubscribes itself first. While the tutorial quest is pending,
		/// the race is given at once if the tutorial hasn't started or StepForQuestsID is 0.
		/// Otherwise OnTutorialStep waits for that step.
		/// </summary>
		private void OnFirstUpdate()
		{
			GameController.instance.UpdateAction -= OnFirstUpdate;
			if (controller.generator != this)
			{
				return;
			}

			GameController.LocationController.OnGradeLocation += OnGradeLocation;

			if (!IsTutorialQuestDone)
			{
				GameController.TutorialController.OnNewStep += OnTutorialStep;
				if (!GameController.TutorialController.isTutorStarted || GameController.ConfigManager.TutorialConfig.StepForQuestsID == 0)
				{
					GenerateTutorialQuest();
				}
				return;
			}

			GenerateTrees();
		}

		private void OnGradeLocation()
		{
			if (controller.generator != this)
			{
				GameController.LocationController.OnGradeLocation -= OnGradeLocation;
				return;
			}

			// the trees of the new location start at once
			if (IsTutorialQuestDone)
			{
				GenerateTrees();
			}
		}

		private void OnTutorialStep(OneTutorialStep step, int sequenceID)
		{
			if (controller.generator != this || IsTutorialQuestDone)
			{
				GameController.TutorialController.OnNewStep -= OnTutorialStep;
				return;
			}

			// A null step also gives the tutorial quest.
			if (step == null || step.id == GameController.ConfigManager.TutorialConfig.StepForQuestsID)
			{
				GenerateTutorialQuest();
			}
		}

		/// <summary>
		/// Skips creation when the controller already holds a quest with this ID, so repeated
		/// triggers do not duplicate it.
		/// </summary>
		private void GenerateTutorialQuest()
		{
			var tutorialQuest = TutorialQuest;
			if (controller.GetQuestByID(tutorialQuest.ID) != null)
			{
				return;
			}

			new RaceQuestGenerator().GenerateQuest(controller, factory, tutorialQuest);
		}

		/// <summary>
		/// Example: a Fail outcome for a quest saved at node 4 looks up node 4 under the entry's
		/// RootId and generates that node's FailTree under the same root. A quest without a saved
		/// entry still triggers the refresh at the end.
		/// </summary>
		public void GenerateNextTreeQuest(int questId, QuestType type, QuestState outcome)
		{
			var current = Data.currentQuests.FirstOrDefault(q => q.GetCurrentQuestData(questId, type) != null);
			if (current != null)
			{
				Data.currentQuests.Remove(current);
				Data.Invalidate();

				if (outcome == QuestState.Finalize)
				{
					AddFinishedQuestToData(questId, type);
				}

				var node = FindNode(current.RootId, current.treeNodeId);
				var next = node != null ? GetNextNode(node, outcome) : null;
				if (next != null)
				{
					next.RootId = current.RootId;
					next.TryToGenerate(Tree);
				}
			}

			if (IsTutorialQuestDone)
			{
				GenerateTrees();
			}
			else if (questId == TutorialQuest.ID && type == GameController.ConfigManager.TutorialConfig.questForTutorialType)
			{
				// the tutorial race was failed or left to expire: give it again
				new RaceQuestGenerator().GenerateQuest(controller, factory, TutorialQuest);
			}
		}

		/// <summary>
		/// Adds the ID once per type, creating the type's list on first use, and removes any
		/// current entry saved for it.
		/// </summary>
		public void AddFinishedQuestToData(int questId, QuestType type)
		{
			if (!Data.completedQuests.ContainsKey(type))
			{
				Data.completedQuests[type] = new List<int>();
			}

			if (!Data.completedQuests[type].Contains(questId))
			{
				Data.completedQuests[type].Add(questId);
			}

			Data.currentQuests.RemoveAll(q => q.GetCurrentQuestData(questId, type) != null);
			Data.Invalidate();
		}

		public void GenerateTreeAfterTutorialQuest()
		{
			GenerateTrees();
		}

		#region Trees

		/// <summary>
		/// Queue entries go first. Then each root gets a tree unless a saved quest already carries
		/// its RootId, which keeps one active tree per root.
		/// </summary>
		private void GenerateTrees()
		{
			GenerateQueue();

			var roots = Tree != null ? Tree.GetTreesForCurrentLocation() : null;
			if (roots == null)
			{
				return;
			}

			foreach (var root in roots)
			{
				if (Data.currentQuests.Any(q => q.RootId == root.ID))
				{
					continue;
				}

				root.RootId = root.ID;
				root.TryToGenerate(Tree);
			}
		}

		/// <summary>
		/// Loops over copies of the keys and IDs because entries are removed during the loop.
		/// Entries with no config, or that are already current, are dropped. Generated entries are
		/// saved with treeNodeId and RootId -1, which keeps them outside any tree. Entries that
		/// fail to generate stay queued for the next call.
		/// </summary>
		private void GenerateQueue()
		{
			if (Tree == null)
			{
				return;
			}

			foreach (var type in Data.queue.Keys.ToList())
			{
				foreach (var id in Data.queue[type].ToList())
				{
					var queueParams = GetQueueParams(type, id);
					if (queueParams == null || Data.IsCurrentQuest(id, type))
					{
						Data.queue[type].Remove(id);
						Data.Invalidate();
						continue;
					}

					if (queueParams.Generate(type))
					{
						Data.queue[type].Remove(id);
						Data.AddCurrentQuest(new CurrentQuestData
						{
							questId = id,
							QuestType = type,
							treeNodeId = -1,
							locactionGrade = GameController.UserData.locationData.gradeLevel,
							RootId = -1,
							treeVersion = Constants.Quests.CurrentTreeVersion
						});
						Data.Invalidate();
					}
				}
			}
		}

		private BaseQueueParams GetQueueParams(QuestType type, int id)
		{
			switch (type)
			{
				case QuestType.CraftDetails:
					return Tree.details == null ? null : Tree.details.FirstOrDefault(q => q.ID == id);
				case QuestType.CraftCar:
					return Tree.cars == null ? null : Tree.cars.FirstOrDefault(q => q.ID == id);
				case QuestType.ClickResource:
					return Tree.clicks == null ? null : Tree.clicks.FirstOrDefault(q => q.ID == id);
				case QuestType.SimpleRace:
					return Tree.races == null ? null : Tree.races.FirstOrDefault(q => q.ID == id);
			}
			return null;
		}

		private TreeElem FindNode(int rootId, int nodeId)
		{
			var root = Tree.GetTreeRootForCurrentLocation(rootId);
			return root != null ? FindNode(root, nodeId) : null;
		}

		/// <summary>
		/// Searches depth-first through the complete, fail and then ignore branches, and returns
		/// the first node whose ID matches.
		/// </summary>
		private static TreeElem FindNode(TreeElem elem, int nodeId)
		{
			if (elem == null)
			{
				return null;
			}

			if (elem.ID == nodeId)
			{
				return elem;
			}

			return FindNode(elem.CompleteTree, nodeId) ?? FindNode(elem.FailTree, nodeId) ?? FindNode(elem.IgnoreTree, nodeId);
		}

		/// <summary>
		/// Finalize and Complete share the complete branch, and Fail and Discard share the fail
		/// branch.
		/// </summary>
		private static TreeElem GetNextNode(TreeElem node, QuestState outcome)
		{
			switch (outcome)
			{
				case QuestState.Finalize:
				case QuestState.Complete:
					return node.CompleteTree;
				case QuestState.Fail:
				case QuestState.Discard:
					return node.FailTree;
				case QuestState.Ignore:
					return node.IgnoreTree;
				default:
					Debug.LogErrorFormat("No quest tree branch for {0}", outcome);
					return null;
			}
		}

		#endregion
	}
}
