/*
 * Three kinds: GradeLocation, HiredUnit and HiredManager.
 */
namespace Assets.Scripts.UI.Windows
{
    public enum CongratulationWindowType
    {
        GradeLocation,
        HiredUnit,
        HiredManager
    }
}
