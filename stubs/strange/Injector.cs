// Stand-in for StrangeIoC's injection binder: bindings by type (To, ToSingleton, ToValue, CrossContext),
// GetInstance, and reflection injection of [Inject] properties followed by [PostConstruct] methods.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using strange.extensions.injector.api;

namespace strange.extensions.injector.api
{
	public interface IInjectionBinder
	{
		IInjectionBinding Bind<T>();
		IInjectionBinding ReBind<T>();
		T GetInstance<T>();
		object GetInstance(Type key);
	}

	public interface IInjectionBinding
	{
		IInjectionBinding To<T>();
		IInjectionBinding ToSingleton();
		IInjectionBinding ToValue(object value);
		IInjectionBinding CrossContext();
	}
}

namespace strange.extensions.injector.impl
{
	public class InjectionException : Exception
	{
		/// <summary>
		/// Takes only a message; StrangeIoC's InjectionException also takes an
		/// InjectionExceptionType.
		/// </summary>
		public InjectionException(string message) : base(message)
		{
		}
	}

	public class InjectionBinding : IInjectionBinding
	{
		internal readonly Type key;
		internal Type concrete;
		internal bool isSingleton;
		internal bool hasValue;
		internal object value;
		internal bool isCrossContext;

		internal InjectionBinding(Type key)
		{
			this.key = key;
		}

		public IInjectionBinding To<T>()
		{
			concrete = typeof(T);
			return this;
		}

		public IInjectionBinding ToSingleton()
		{
			isSingleton = true;
			return this;
		}

		public IInjectionBinding ToValue(object value)
		{
			hasValue = true;
			this.value = value;
			return this;
		}

		// One context only: the flag is kept, every binding is already visible to it.
		public IInjectionBinding CrossContext()
		{
			isCrossContext = true;
			return this;
		}
	}

	public class InjectionBinder : IInjectionBinder
	{
		readonly Dictionary<Type, InjectionBinding> bindings = new Dictionary<Type, InjectionBinding>();

		// Objects already injected (values, views), so nothing is injected twice.
		readonly ConditionalWeakTable<object, object> injected = new ConditionalWeakTable<object, object>();

		static readonly Dictionary<Type, PropertyInfo[]> injectProperties = new Dictionary<Type, PropertyInfo[]>();

		public IInjectionBinding Bind<T>()
		{
			Type key = typeof(T);
			if (bindings.ContainsKey(key))
				throw new InjectionException("InjectionBinder: " + key.FullName + " is already bound (use ReBind to replace it)");
			InjectionBinding binding = new InjectionBinding(key);
			bindings[key] = binding;
			return binding;
		}

		public IInjectionBinding ReBind<T>()
		{
			bindings.Remove(typeof(T));
			return Bind<T>();
		}

		internal bool HasBinding(Type key)
		{
			return bindings.ContainsKey(key);
		}

		public T GetInstance<T>()
		{
			return (T)GetInstance(typeof(T));
		}

		public object GetInstance(Type key)
		{
			InjectionBinding binding;
			if (!bindings.TryGetValue(key, out binding))
				throw new InjectionException("InjectionBinder has no binding for " + key.FullName);
			return Resolve(binding);
		}

		object Resolve(InjectionBinding binding)
		{
			if (binding.hasValue)
			{
				if (binding.value != null)
					Inject(binding.value, null);
				return binding.value;
			}
			if (binding.isSingleton && binding.value != null)
				return binding.value;

			Type type = binding.concrete ?? binding.key;
			if (type.IsAbstract || type.IsInterface)
				throw new InjectionException("InjectionBinder cannot create " + type.FullName + ": bind it To a concrete class");

			// This stub always uses the parameterless constructor, private ones included, so
			// constructor arguments are never injected; StrangeIoC can inject them into a
			// constructor instead.
			object instance = Activator.CreateInstance(type, true);
			if (binding.isSingleton)
				binding.value = instance;
			try
			{
				Inject(instance, null);
			}
			catch
			{
				if (binding.isSingleton)
					binding.value = null;
				throw;
			}
			return instance;
		}

		// Fills the [Inject] properties of target (payload values by type first), then calls its [PostConstruct] methods.
		internal void Inject(object target, Dictionary<Type, object> payload)
		{
			object mark;
			if (injected.TryGetValue(target, out mark))
				return;
			injected.Add(target, target);
			try
			{
				Fill(target, payload);
			}
			catch
			{
				injected.Remove(target);
				throw;
			}
		}

		void Fill(object target, Dictionary<Type, object> payload)
		{
			Type type = target.GetType();
			foreach (PropertyInfo property in InjectProperties(type))
			{
				object value;
				if (payload == null || !payload.TryGetValue(property.PropertyType, out value))
				{
					InjectionBinding binding;
					if (!bindings.TryGetValue(property.PropertyType, out binding))
						throw new InjectionException("InjectionBinder has no binding for " + property.PropertyType.FullName
							+ " (needed by " + type.FullName + "." + property.Name + ")");
					value = Resolve(binding);
				}
				property.SetValue(target, value, null);
			}

			foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public))
			{
				if (!method.IsDefined(typeof(PostConstructAttribute), true) || method.GetParameters().Length != 0)
					continue;
				try
				{
					method.Invoke(target, null);
				}
				catch (TargetInvocationException e)
				{
					ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
				}
			}
		}

		static PropertyInfo[] InjectProperties(Type type)
		{
			PropertyInfo[] found;
			if (injectProperties.TryGetValue(type, out found))
				return found;

			List<PropertyInfo> list = new List<PropertyInfo>();
			HashSet<string> names = new HashSet<string>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (PropertyInfo property in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (property.IsDefined(typeof(InjectAttribute), false) && property.CanWrite && names.Add(property.Name))
						list.Add(property);
				}
			}
			found = list.ToArray();
			injectProperties[type] = found;
			return found;
		}
	}
}
