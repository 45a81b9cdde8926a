// Stand-in for the XLabs packages, which no registry here serves: the app resolves the device
// and its display through Resolver; the phone stand-in registers them.
using System;
using System.Collections.Generic;

namespace XLabs.Ioc
{
	public static class Resolver
	{
		static readonly Dictionary<Type, object> registered = new Dictionary<Type, object>();

		public static void Register<T>(T instance) where T : class
		{
			registered[typeof(T)] = instance;
		}

		public static T Resolve<T>() where T : class
		{
			object instance;
			return registered.TryGetValue(typeof(T), out instance) ? (T)instance : null;
		}
	}
}

namespace XLabs.Platform.Device
{
	public interface IDevice
	{
		IDisplay Display { get; }
	}

	public interface IDisplay
	{
		int Height { get; }
		int Width { get; }
		double Scale { get; }
	}
}
