/*
 * Builds a localized string from command tokens and their matching argument objects.
 */
namespace Assets.Scripts.Engine.Locale {
    interface ILocaleProcessor {
        string Process(string[] commands, object[] objects);
    }
}
