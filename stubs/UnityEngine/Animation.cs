// Stand-in for the Unity engine (Animator, Animation, AnimationCurve, AudioSource, ParticleSystem), written for
// this project. No clip plays here: an Animator keeps its parameters, AnimationCurve really evaluates, sounds
// and particles only keep their playing state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

	public sealed class AnimatorControllerParameter
	{
		public string name { get; internal set; }
		public AnimatorControllerParameterType type { get; internal set; }
	}

	public struct AnimatorStateInfo { }

	public sealed class Animator : Behaviour
	{
		// parameters come into being as they are set (a blank controller has none)
		readonly Dictionary<string, KeyValuePair<AnimatorControllerParameterType, object>> parameters = new Dictionary<string, KeyValuePair<AnimatorControllerParameterType, object>>();
		/// <summary>
		/// Unity sets only the parameters its controller defines and warns about any other name,
		/// whereas this stub stores any name with the type of the call that last set it.
		/// </summary>
		void Set(string name, AnimatorControllerParameterType type, object value) { parameters[name] = new KeyValuePair<AnimatorControllerParameterType, object>(type, value); }

		public void SetTrigger(string name) { Set(name, AnimatorControllerParameterType.Trigger, true); }
		public void ResetTrigger(string name) { Set(name, AnimatorControllerParameterType.Trigger, false); }
		public void SetBool(string name, bool value) { Set(name, AnimatorControllerParameterType.Bool, value); }
		public void SetFloat(string name, float value) { Set(name, AnimatorControllerParameterType.Float, value); }
		public int parameterCount { get { return parameters.Count; } }
		public AnimatorControllerParameter GetParameter(int index)
		{
			var p = parameters.ElementAt(index);
			return new AnimatorControllerParameter { name = p.Key, type = p.Value.Key };
		}
		public bool isInitialized { get { return isActiveAndEnabled; } }
		public void Stop() { foreach (var trigger in parameters.Where(p => p.Value.Key == AnimatorControllerParameterType.Trigger).Select(p => p.Key).ToList()) ResetTrigger(trigger); }
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public sealed class Animation : Behaviour
	{
		/// <summary>
		/// This stub always reports success and plays nothing, whereas Unity returns false when
		/// there is no default clip to play.
		/// </summary>
		public bool Play() { return true; }
	}

	[Serializable]
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }
		public AnimationCurve() : this(new Keyframe[0]) { }

		// Hermite between the neighbouring keys, clamped outside them
		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			var last = keys[keys.Length - 1];
			if (time >= last.time) return last.value;
			int i = 1;
			while (keys[i].time < time) i++;
			Keyframe a = keys[i - 1], b = keys[i];
			float dt = b.time - a.time, t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
			return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
		}
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		/// <summary>
		/// Play and Stop have empty bodies here, whereas in Unity they start and stop playback of
		/// the clip.
		/// </summary>
		public void Play() { }
		public void Stop() { }
	}

	public sealed class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play(bool withChildren = true) { foreach (var p in Family(withChildren)) p.isPlaying = true; }
		public void Stop(bool withChildren = true) { foreach (var p in Family(withChildren)) p.isPlaying = false; }
		ParticleSystem[] Family(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
	}
}
