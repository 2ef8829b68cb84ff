/*
 * Push notification kinds; None is first and so is the default value zero. The rest cover craft,
 * calendar, salary, contract, offer and bank events.
 */
namespace Assets.Scripts.Game.Configs.PushNotification
{
    public enum NotificationType
    {
        None,
        CraftCar,
        CalendarRegular,
        CalendarUnActive,
        CalendarActive,
        CalendarHoliday,
        WithoutSalaryUnit,
        WithoutSalaryManager,
        NearlyContract,
        EndContract,
        NearlyOffer,
        EndOffer,
        BankDiscount,
        BankDrop
    }
}
