// Stand-in for Unity's Animator and legacy Animation: they keep their parameters and state; nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorCullingMode
	{
		AlwaysAnimate = 0,
		BasedOnRenderers = 1
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public struct AnimatorStateInfo
	{
		public float length;
	}

	public sealed class Animator : Behaviour
	{
		public float speed = 1f;
		public bool applyRootMotion = true;
		public AnimatorCullingMode cullingMode;
		public RuntimeAnimatorController runtimeAnimatorController;
		private readonly Dictionary<int, float> _parameters = new Dictionary<int, float>();

		// FNV-1a: the same name always gives the same id.
		public static int StringToHash(string name)
		{
			uint hash = 2166136261;
			foreach (char c in name)
			{
				hash = (hash ^ c) * 16777619;
			}
			return (int)hash;
		}

		public void SetInteger(int id, int value)
		{
			_parameters[id] = value;
		}

		public void SetInteger(string name, int value)
		{
			SetInteger(StringToHash(name), value);
		}

		public void SetFloat(int id, float value)
		{
			_parameters[id] = value;
		}

		public void SetFloat(string name, float value)
		{
			SetFloat(StringToHash(name), value);
		}

		public void SetBool(int id, bool value)
		{
			_parameters[id] = value ? 1f : 0f;
		}

		// No clips exist, and Unity gives a state without a clip a length of one second.
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { length = 1f };
		}
	}

	public sealed class Animation : Behaviour
	{
		private string _playing;

		// The clips are not here; the name of the one asked for is kept.
		public bool Play(string animation)
		{
			_playing = animation;
			return true;
		}

	}
}
