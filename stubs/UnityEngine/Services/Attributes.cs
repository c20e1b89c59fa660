// Stand-in for Unity's script attributes: markers for the editor and for serialization.
using System;

namespace UnityEngine
{
	public sealed class HideInInspector : Attribute
	{
	}

	// A private field that is copied with its object, as a public one is.
	public sealed class SerializeField : Attribute
	{
	}

	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}

	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}
}
