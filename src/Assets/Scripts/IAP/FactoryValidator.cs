using UnityEngine;

namespace Assets.Scripts.IAP
{
	public class FactoryValidator
	{
		public static BaseValidator CreateValidator()
		{
			BaseValidator result = null;
#if UNITY_EDITOR
			result = new EditorValidator();
#else
			result = new AndroidValidator();
#endif
			return result;
		}
	}
}
