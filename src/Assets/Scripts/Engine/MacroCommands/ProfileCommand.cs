/*
 * Finishes at once unless the player is logged in and the saved scheme preference is above zero;
 * in that case it waits for the profile controller's update callback and then finishes, whatever
 * the result.
 */
namespace Assets.Scripts.Engine.MacroCommands
{
	using Assets.Scripts.Game.Logic;
	using Assets.Scripts.Social;
	using UnityEngine;

	public class ProfileCommand : BaseCommand
	{
		public override void Start()
		{
			if (SocialHelper.Instance.IsLoggedIn())
			{
				var curSheme = PlayerPrefs.GetInt(Constants.PrefNames.COMPLETE_BLOCK_SHEME, 0);
				if (curSheme > 0)
				{
					// Subscribe before the check so a callback raised during CheckStartProfile
					// still reaches this command.
					GameController.ProfileController.OnCompleteUpdateProfile += OnCompleteUpdateProfile;
					GameController.ProfileController.CheckStartProfile();

					return;
				}
				else
				{
					Finish();
				}
			}
			else
			{
				Finish();
			}
		}

		private void OnCompleteUpdateProfile(bool success)
		{
			if (!success)
			{
				//it's okay!
			}

			Finish();
		}

		public override float GetPercentage()
		{
			return 1f;
		}
	}
}
