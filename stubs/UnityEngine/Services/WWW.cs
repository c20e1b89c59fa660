// Stand-in for Unity's WWW: there is no network, so every request is done at once with an error.
namespace UnityEngine
{
	public sealed class WWW
	{
		public readonly string url;

		public WWW(string url)
		{
			this.url = url;
		}

		public WWW(string url, byte[] postData) : this(url)
		{
		}

		public bool isDone
		{
			get { return true; }
		}

		public string error
		{
			get { return "no network"; }
		}

		public string text
		{
			get { return ""; }
		}

		public byte[] bytes
		{
			get { return new byte[0]; }
		}

		// Unity gives a small placeholder image when the data is not one; here it is blank.
		public Texture texture
		{
			get { return new Texture { name = url, width = 8, height = 8 }; }
		}
	}
}
