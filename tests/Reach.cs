using System;
using System.Reflection;

namespace ChordGuru.Tests
{
	/// <summary>
	/// Reaches the forms' private controls, fields and handlers, as the designer code keeps them.
	/// </summary>
	static class Reach
	{
		const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

		public static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, Private).GetValue(owner);
		}

		public static void Handler(object owner, string name)
		{
			owner.GetType().GetMethod(name, Private).Invoke(owner, new object[] { owner, EventArgs.Empty });
		}
	}
}
