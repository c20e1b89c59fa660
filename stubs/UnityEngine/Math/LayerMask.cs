// Stand-in for Unity's LayerMask: the built-in layer names and their numbers.
namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly string[] _names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

		public static int NameToLayer(string layerName)
		{
			return layerName == null ? -1 : System.Array.IndexOf(_names, layerName);
		}
	}
}
