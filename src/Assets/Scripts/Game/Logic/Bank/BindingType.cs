namespace Assets.Scripts.Game.Logic.Bank
{
    /// <summary>
    /// Three binding kinds numbered 0 to 2: Calendar, LifeTime, TansactionTime.
    /// </summary>
    public enum BindingType
    {
        Calendar,
        LifeTime,
        TansactionTime
    }
}
