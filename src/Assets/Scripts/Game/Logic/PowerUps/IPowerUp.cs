namespace Assets.Scripts.Game.Logic.PowerUps
{
	/// <summary>A power-up as the HUD sees it (PowerUpUIController, PowerUpUIDescriptionSmall), ticked by PowerUpsController.</summary>
	public interface IPowerUp
	{
		void Activate();

		void Update();

		bool IsAvailable();

		string GetName();

		bool IsActive();

		int TimeToActive();

		int TimeToEnd();

		bool CanActivate();

		int GetLevel();

		bool CanGradeUp();

		void GradeUp();
	}
}
