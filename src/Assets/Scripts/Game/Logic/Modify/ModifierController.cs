/*
 * Keeps every active modifier in one list: modifiers are added through the factory and removed in
 * bulk by owning decor id, and OnChangeModifiers is raised with the modifier type after each add
 * or removal. GetValue picks the modifiers matching a type and affected id, sorts them by
 * operation and then priority, and feeds the input through each one's GetParam in that order, so
 * each modifier acts on the previous result.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;

namespace Assets.Scripts.Game.Logic.Modify
{
	public class ModifierController
	{
		public delegate void ChangeModifiers(ModifierId type);

		private ModifierFactory modifyFactory;

		private List<BaseModifier> modifiers;

		public event ChangeModifiers OnChangeModifiers;

		public ModifierController()
		{
			modifyFactory = new ModifierFactory();
			modifiers = new List<BaseModifier>();
		}

		public void AddModifier(ModifierConfig config, int decorId)
		{
			modifiers.Add(modifyFactory.Create(decorId, config));

			if (OnChangeModifiers != null) {
				// Fires only when someone has subscribed, with the type of the modifier just
				// added.
				OnChangeModifiers(config.type);
			}
		}

		public void RemoveModifiers(int decorId)
		{
			for (int i = 0; i < modifiers.Count; i++) {
				if (modifiers[i].DecorId == decorId) {
                    ModifierId modifierId = modifiers[i].GetType();
					// Stepping i back after RemoveAt keeps the element that slid into slot i from
					// being skipped. The event fires once per removed modifier, so a decor owning
					// three modifiers raises it three times.
					modifiers.RemoveAt(i);
					i--;

					if (OnChangeModifiers != null) {
						OnChangeModifiers(modifierId);
					}
                }
			}
		}

		public float GetValue(ModifierId id, float value, int affectedID = -1)
		{
			float result = value;

			List<BaseModifier> sortedModifiers = GetSortedModifier(id, affectedID);

			// With no matching modifiers the input comes back unchanged. Otherwise every step
			// truncates to a whole number, so 10.7 through one modifier with multiplier 1 and
			// incrementer 0 becomes 10.
			for (int i = 0; i < sortedModifiers.Count; i++) {
				result = sortedModifiers[i].GetParam(result);
			}
			return result;
		}

		public List<BaseModifier> GetSortedModifier(ModifierId id, int affectedID)
		{
			List<BaseModifier> result = new List<BaseModifier>();
			for (int i = 0; i < modifiers.Count; i++) {
				// The affected id must match exactly, so the default of -1 selects only modifiers
				// whose config targets -1.
				if (modifiers[i].GetType() == id && modifiers[i].GetAffectedID() == affectedID) {
					result.Add(modifiers[i]);
				}
			}
			result.Sort(new ModifierComparer<BaseModifier>());

			return result;
		}
	}

	public class ModifierComparer<T> : IComparer<T> where T : BaseModifier
	{
		/// <summary>
		/// Orders by operation enum value first and by priority only within the same operation.
		/// Equal keys return 0, and List.Sort is not stable, so tied modifiers may be applied in
		/// any order.
		/// </summary>
		public int Compare(T x, T y)
		{
			if (x.GetOperation() == y.GetOperation()) {
				if (x.GetPriority() > y.GetPriority()) {
					return 1;
				} else if (x.GetPriority() < y.GetPriority()) {
					return -1;
				}
			} else {
				if (x.GetOperation() > y.GetOperation()) {
					return 1;
				} else if (x.GetOperation() < y.GetOperation()) {
					return -1;
				}
			}
			return 0;
		}

	}
}
