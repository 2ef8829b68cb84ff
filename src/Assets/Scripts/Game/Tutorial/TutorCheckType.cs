namespace Assets.Scripts.Game.Tutorial
{
	/// <summary>
	/// What completes a tutorial step (OneTutorialStep.checker) or starts a sequence (TutorSequence.checker).
	/// </summary>
	public enum TutorCheckType
	{
		None,
		ClickHead,
		ClickBlackHole,
		ClickBlackHoleElem,
		ClickBlackHoleSceneElem,
		CustomLogic,
		CompleteQuest,
		CarInShop,
		OfferStart
	}
}
