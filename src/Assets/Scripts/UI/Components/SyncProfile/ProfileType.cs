/*
 * Profile source: Local or Cloud.
 */
namespace UI.Components.SyncProfile
{
    public enum ProfileType
    {
        Local,
        Cloud
    }
}
