/*
 * Capped stack of reusable UnitPreviewPanel objects. GetObject pops a panel that still exists or
 * creates a new one. Release deinitialises and parks a panel while fewer than maxCount are free,
 * and destroys it otherwise. The cap is fixed at construction.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Windows;

namespace Assets.Scripts.Engine.ListPool.UnitWindowPool
{
	internal class UnitStorePool
	{
		private readonly ICreation<UnitPreviewPanel> creator;
		private readonly IDestoy<UnitPreviewPanel> destroyer;
		private readonly int maxCount;
		private readonly Stack<UnitPreviewPanel> free = new Stack<UnitPreviewPanel>();

		public UnitStorePool(ICreation<UnitPreviewPanel> creator, IDestoy<UnitPreviewPanel> destroyer, int maxCount)
		{
			this.creator = creator;
			this.destroyer = destroyer;
			this.maxCount = maxCount;
		}

		public void PreinitPool(int count)
		{
			// Preloaded panels go straight from the creator onto the stack without a
			// destroyer.Release call, so Deinit is not run on them.
			for (int i = free.Count; i < count && i < maxCount; i++)
			{
				free.Push(creator.Create());
			}
		}

		public UnitPreviewPanel GetObject()
		{
			while (free.Count > 0)
			{
				UnitPreviewPanel item = free.Pop();
				if (item != null)
				{
					return item;
				}
			}
			return creator.Create();
		}

		public void Release(UnitPreviewPanel item)
		{
			if (item == null || free.Contains(item))
			{
				return;
			}

			if (free.Count < maxCount)
			{
				destroyer.Release(item);
				free.Push(item);
			}
			else
			{
				destroyer.Destroy(item);
			}
		}
	}
}
