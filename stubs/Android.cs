// Stand-in for the Unity engine, written for this project: dummy Android Java bridge objects answering the game's
// version-name query chain, holding only the members the game calls.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		// Object results are further dummies; "getPackageName" gives a package name; other strings are empty.
		public T Call<T>(string methodName, params object[] args) => Answer<T>(methodName);
		public T Get<T>(string fieldName) => Answer<T>(fieldName);
		public T GetStatic<T>(string fieldName) => Answer<T>(fieldName);

		static T Answer<T>(string member)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(member);
			if (typeof(T) == typeof(string))
			{
				string s = member == "versionName" ? Application.version : member == "getPackageName" ? "com.example.game" : "";
				return (T)(object)s;
			}
			return default(T);
		}

		public void Dispose() { }

		public override string ToString() => "AndroidJavaObject(" + className + ")";
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
