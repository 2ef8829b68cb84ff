// Stand-in for the Unity engine, written for this project: the player loop behind GameObject and MonoBehaviour.
// It sends the lifecycle messages (found by reflection, private ones too, as Unity does), runs coroutines and
// destroys at the end of the frame. EngineHost.cs drives it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class PlayerLoop
	{
		enum Phase { Outside, Update, EndOfFrame }

		static readonly List<GameObject> gameObjects = new List<GameObject>();   // scene objects and loaded assets
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static List<MonoBehaviour> deferred;   // while a scene or a clone is being put together, Awake waits
		static Phase phase;
		static float fixedTime;

		internal static readonly List<Func<bool>> pollers = new List<Func<bool>>();   // jobs finishing later; true when done
		internal static bool CreatingAssets;

		#region Objects
		internal static void Register(GameObject go)
		{
			gameObjects.Add(go);
			if (!go.isAsset) go.ownScene = SceneManager.SceneForNewObjects;
		}

		internal static IEnumerable<GameObject> LiveGameObjects() { return gameObjects.Where(g => !g.isAsset && !g.destroyed).ToList(); }

		internal static IEnumerable<Object> LiveObjects(Type type, bool includeInactiveAndAssets)
		{
			var found = gameObjects.Where(g => !g.destroyed && (includeInactiveAndAssets || g.activeInHierarchy));
			if (type.IsAssignableFrom(typeof(GameObject))) return found.Cast<Object>().ToList();
			return found.SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c) && !c.destroyed).Cast<Object>().ToList();
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (go.GetComponent(require.m_Type0) == null) AddComponent(go, require.m_Type0);
			var component = NewComponent(go, type);
			if (component == null) return null;
			var art = SceneManager.IsBuilding || go.isAsset;
			// the component wakes first, then the blanks put in its empty fields (a parent before its children)
			Deferred(() =>
			{
				Refresh(component as Behaviour);
				SerializedFields.FillBlanks(component, art);
			});
			return component;
		}

		// the component alone, registered but not yet awoken
		internal static Component NewComponent(GameObject go, Type type)
		{
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent: " + type + " is not a component that can be added");
				return null;
			}
			var component = (Component)Construct(type);
			component.gameObject = go;
			go.components.Add(component);
			var mb = component as MonoBehaviour;
			if (mb != null && !go.isAsset) behaviours.Add(mb);
			return component;
		}

		// like Unity, a component needs no public constructor; one with parameters gets default arguments
		internal static object Construct(Type type)
		{
			var ctor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.OrderBy(c => c.GetParameters().Length).First();
			var args = ctor.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
			try { return ctor.Invoke(args); }
			catch (TargetInvocationException e) { throw e.InnerException; }
		}
		#endregion

		#region Lifecycle
		// brings a behaviour's Awake/OnEnable/OnDisable up to date with its object's state
		internal static void Refresh(Behaviour behaviour)
		{
			var mb = behaviour as MonoBehaviour;
			if (mb == null || mb.destroyed || mb.gameObject.isAsset) return;
			if (deferred != null && !mb.awoken) { if (!deferred.Contains(mb)) deferred.Add(mb); return; }
			var go = mb.gameObject;
			if (!go.activeInHierarchy)
			{
				if (mb.onEnableCalled) { mb.onEnableCalled = false; Send(mb, "OnDisable"); }
				StopCoroutines(mb, c => true);
				return;
			}
			if (!mb.awoken)
			{
				mb.awoken = true;
				Send(mb, "Awake");
				if (mb.destroyed || !go.activeInHierarchy) return;
			}
			if (mb.enabled && !mb.onEnableCalled) { mb.onEnableCalled = true; Send(mb, "OnEnable"); }
			else if (!mb.enabled && mb.onEnableCalled) { mb.onEnableCalled = false; Send(mb, "OnDisable"); }
		}

		internal static void RefreshHierarchy(GameObject go)
		{
			foreach (var g in go.Descendants(true).ToList())
				foreach (var c in g.components.ToList()) Refresh(c as Behaviour);
		}

		// Awake and OnEnable wait until the whole batch of objects exists and is wired (as a scene loads)
		internal static void Deferred(Action build)
		{
			if (deferred != null) { build(); return; }
			deferred = new List<MonoBehaviour>();
			try { build(); }
			finally
			{
				var batch = deferred;
				deferred = null;
				foreach (var mb in batch) Refresh(mb);
			}
		}

		internal static object Send(MonoBehaviour mb, string message, params object[] args)
		{
			var method = FindMessage(mb.GetType(), message, args.Length);
			if (method == null) return null;
			try { return method.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}

		static MethodInfo FindMessage(Type type, string name, int argCount)
		{
			Dictionary<string, MethodInfo> known;
			if (!messages.TryGetValue(type, out known)) messages[type] = known = new Dictionary<string, MethodInfo>();
			var key = name + "/" + argCount;
			MethodInfo method;
			if (known.TryGetValue(key, out method)) return method;
			for (var t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
			return known[key] = method;
		}

		internal static void Broadcast(string message, params object[] args)
		{
			foreach (var mb in behaviours.ToList())
				if (mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, message, args);
		}
		#endregion

		#region Frame
		internal static void Step(float deltaTime)
		{
			Time.Advance(deltaTime);
			Input.NextFrame();
			phase = Phase.Update;
			foreach (var mb in behaviours.ToList())
			{
				if (!mb.onEnableCalled || mb.started || mb.destroyed) continue;
				mb.started = true;
				var routine = Send(mb, "Start") as IEnumerator;
				if (routine != null && !mb.destroyed) StartCoroutine(mb, routine);
			}
			for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime) SendToRunning("FixedUpdate");
			SendToRunning("Update");
			foreach (var poll in pollers.ToList()) if (poll()) pollers.Remove(poll);
			RunCoroutines(Phase.Update);
			SendToRunning("LateUpdate");
			RunCoroutines(Phase.EndOfFrame);
			phase = Phase.Outside;
			foreach (var entry in destroyQueue.ToList())
				if (entry.Value <= Time.time) { destroyQueue.Remove(entry); DestroyNow(entry.Key); }
			SceneManager.CompletePendingLoads();
		}

		static void SendToRunning(string message)
		{
			foreach (var mb in behaviours.ToList())
				if (mb.started && mb.onEnableCalled && !mb.destroyed) Send(mb, message);
		}
		#endregion

		#region Coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if (owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(owner, routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var co in coroutines.ToList())
				if (co.owner == owner && which(co)) { co.done = true; coroutines.Remove(co); }
		}

		// runs the coroutine to its next yield; a yielded IEnumerator runs nested, as in Unity
		static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				var top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; co.stack.Clear(); }
				if (co.done) return;
				if (!more)
				{
					if (co.stack.Count > 0) co.stack.Pop();
					if (co.stack.Count == 0) Finish(co);
					continue;
				}
				var yielded = top.Current;
				if (yielded is IEnumerator) { co.stack.Push((IEnumerator)yielded); continue; }
				co.waitingFor = yielded;
				co.readyFrame = Time.frameCount + (yielded is WaitForEndOfFrame && phase != Phase.Outside && phase != Phase.EndOfFrame ? 0 : 1);
				var wait = yielded as WaitForSeconds;
				if (wait != null) co.resumeTime = Time.time + wait.seconds;
				return;
			}
		}

		// a coroutine waiting on this one goes on at once, as in Unity
		static void Finish(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
			foreach (var waiting in coroutines.Where(c => c.waitingFor == co && !c.done).ToList()) Advance(waiting);
		}

		static void RunCoroutines(Phase current)
		{
			phase = current;
			foreach (var co in coroutines.ToList())
				if (!co.done && Time.frameCount >= co.readyFrame && IsReady(co.waitingFor, co, current)) Advance(co);
		}

		static bool IsReady(object waitingFor, Coroutine co, Phase current)
		{
			if (waitingFor is WaitForEndOfFrame) return current == Phase.EndOfFrame;
			if (current != Phase.Update) return false;
			if (waitingFor is WaitForSeconds) return Time.time >= co.resumeTime;
			if (waitingFor is Coroutine) return ((Coroutine)waitingFor).done;
			if (waitingFor is AsyncOperation) return ((AsyncOperation)waitingFor).isDone;
			return true;
		}
		#endregion

		#region Destroy
		internal static void ScheduleDestroy(Object obj, float delay) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			var go = obj as GameObject;
			var component = obj as Component;
			if (component is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'."); return; }
			var all = go != null ? go.Descendants(true).ToList() : new List<GameObject>();
			var dying = go != null ? all.SelectMany(g => g.components).ToList() : component != null ? new List<Component> { component } : new List<Component>();
			foreach (var mb in dying.OfType<MonoBehaviour>().ToList())
				if (mb.onEnableCalled) { mb.onEnableCalled = false; Send(mb, "OnDisable"); }
			foreach (var mb in dying.OfType<MonoBehaviour>().ToList())
				if (mb.awoken) Send(mb, "OnDestroy");
			foreach (var c in dying)
			{
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				var mb = c as MonoBehaviour;
				if (mb == null) continue;
				behaviours.Remove(mb);
				StopCoroutines(mb, co => true);
			}
			if (go != null)
			{
				go.transform.Detach();
				foreach (var g in all) { g.destroyed = true; gameObjects.Remove(g); }
			}
			obj.destroyed = true;
		}

		// the object's root moves to the scene that single loads leave alone
		internal static void DontDestroyOnLoad(Object target)
		{
			// An object under a parent moves its whole root to the DontDestroyOnLoad scene here,
			// with no warning; Unity logs that DontDestroyOnLoad only works for root GameObjects
			// or components on root GameObjects.
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null || go.isAsset) return;
			go.transform.root.gameObject.ownScene = SceneManager.DontDestroyOnLoadScene;
		}
		#endregion

		// everything goes: objects (with OnDisable/OnDestroy), queued work, caches
		internal static void Reset()
		{
			foreach (var go in gameObjects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
			gameObjects.Clear(); behaviours.Clear(); coroutines.Clear(); destroyQueue.Clear();
			pollers.Clear(); deferred = null; phase = Phase.Outside; fixedTime = 0f; CreatingAssets = false;
		}
	}
}
