/*
 * Lists the conditions that finish a tutorial step or start a sequence; every value but None has a
 * handler in TutorialController.
 */
namespace Assets.Scripts.Game.Tutorial
{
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
