/*
 * Contract with two calls: Init taking PlateData, and Destroy.
 */
namespace Assets.Scripts.UI.Components.Bank
{
	public interface IBankPlate
	{
		void Init(PlateData data);
		void Destroy();
	}
}
