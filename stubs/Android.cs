// Stand-in for Unity's bridge to Android's Java classes. A device is not here: the objects record the
// calls made on them, and startActivity prints the intent it is handed with those calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public readonly string className;
		public readonly List<string> calls = new List<string>();

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public void Call(string methodName, params object[] args)
		{
			Record(methodName, args);
			if (methodName == "startActivity")
				Console.WriteLine("[android] startActivity " + string.Join(", ", ((AndroidJavaObject)args[0]).calls));
		}

		// The intent's setters answer the intent itself, as Java's do.
		public T Call<T>(string methodName, params object[] args)
		{
			Record(methodName, args);
			return (T)(object)this;
		}

		public T GetStatic<T>(string fieldName) =>
			typeof(T) == typeof(string) ? (T)(object)(className + "." + fieldName) : (T)(object)new AndroidJavaObject(fieldName);

		void Record(string methodName, object[] args) =>
			calls.Add(methodName + "(" + string.Join(", ", args.Select(a => (a as AndroidJavaObject)?.className ?? a)) + ")");
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
