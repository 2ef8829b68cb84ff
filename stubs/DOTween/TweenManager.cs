// Stand-in for DOTween's TweenManager and its hidden driver, written for this project: the root GameObject
// "[DOTween]" (created on first use, kept across scene loads) carries DOTweenComponent, whose Update moves every
// playing tween by Time.deltaTime. If that object was destroyed (a new game world), the old tweens are dropped.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	internal static class TweenManager
	{
		private static readonly List<Tween> tweens = new List<Tween>();
		private static DG.Tweening.Core.DOTweenComponent driver;
		private static bool driverCreated;

		internal static void Add(Tween tween)
		{
			EnsureDriver();
			tweens.Add(tween);
		}

		internal static void Remove(Tween tween)
		{
			tweens.Remove(tween);
		}

		// kills a tween without completing it or calling its callbacks (its target is gone)
		internal static void Despawn(Tween tween)
		{
			tween.active = false;
			tween.isPlaying = false;
			tweens.Remove(tween);
		}

		internal static List<Tween> TweensOf(object target)
		{
			return tweens.FindAll(t => t.active && Equals(t.target, target));
		}

		internal static void Update(float deltaTime)
		{
			foreach (Tween tween in tweens.ToArray())
			{
				try
				{
					tween.Tick(deltaTime);
				}
				catch (System.Exception e)
				{
					// DOTween's safe mode: a tween whose getter or setter fails is killed, the others go on
					Debug.LogWarning("DOTween: a tween failed and was killed: " + e.Message);
					Despawn(tween);
				}
			}
		}

		private static void EnsureDriver()
		{
			if (driver != null)
			{
				return;
			}
			if (driverCreated)
			{
				tweens.Clear();
			}
			driverCreated = true;
			var go = new GameObject("[DOTween]");
			Object.DontDestroyOnLoad(go);
			driver = go.AddComponent<DG.Tweening.Core.DOTweenComponent>();
		}
	}
}

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();

	public delegate void DOSetter<in T>(T pNewValue);

	public class DOTweenComponent : MonoBehaviour
	{
		private void Update()
		{
			TweenManager.Update(Time.deltaTime);
		}
	}
}
