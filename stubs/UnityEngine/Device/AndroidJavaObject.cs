// Stand-in for Unity's AndroidJavaObject and AndroidJavaClass: Java objects and classes whose calls go to the device stand-in (AndroidDevice).
namespace UnityEngine
{
	/// <summary>
	/// Calls go to AndroidDevice by method name alone, ignoring class and object; Unity calls into
	/// Java.
	/// </summary>
	public class AndroidJavaObject
	{
		internal readonly string className;

		internal AndroidJavaObject(string className)
		{
			this.className = className;
		}

		public void Call(string methodName, params object[] args)
		{
			AndroidDevice.Call(methodName, args);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return As<T>(AndroidDevice.Call(methodName, args));
		}

		internal static T As<T>(object value)
		{
			return value == null ? default(T) : (T)value;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}

		public void CallStatic(string methodName, params object[] args)
		{
			AndroidDevice.Call(methodName, args);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return As<T>(AndroidDevice.Call(methodName, args));
		}

		public T GetStatic<T>(string fieldName)
		{
			return As<T>(AndroidDevice.GetStatic(className, fieldName));
		}
	}
}
