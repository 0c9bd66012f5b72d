// Stand-in for StrangeIoC's signal command binder: commandBinder.Bind<TSignal>().To<TCommand>() makes each
// dispatch of the bound signal create the command, inject it (payload values by type) and run Execute;
// Retain keeps it alive past Execute, Release ends it.
using System;
using System.Collections.Generic;
using strange.extensions.command.api;
using strange.extensions.injector.impl;
using strange.extensions.signal.impl;

namespace strange.extensions.command.api
{
	public interface ICommandBinder
	{
		ICommandBinding Bind<T>();
	}

	public interface ICommandBinding
	{
		ICommandBinding To<T>();
	}
}

namespace strange.extensions.command.impl
{
	public class Command
	{
		internal SignalCommandBinder binder;

		public bool retain { get; private set; }

		public virtual void Execute()
		{
		}

		public void Retain()
		{
			retain = true;
		}

		public void Release()
		{
			retain = false;
			if (binder != null)
				binder.Released(this);
		}
	}

	public class SignalCommandBinder : ICommandBinder
	{
		sealed class CommandBinding : ICommandBinding
		{
			public readonly List<Type> commands = new List<Type>();

			public ICommandBinding To<T>()
			{
				commands.Add(typeof(T));
				return this;
			}
		}

		readonly InjectionBinder injectionBinder;
		readonly Dictionary<Type, CommandBinding> bindings = new Dictionary<Type, CommandBinding>();
		readonly List<Command> retained = new List<Command>();

		public SignalCommandBinder(InjectionBinder injectionBinder)
		{
			this.injectionBinder = injectionBinder;
		}

		// Hooks the signal instance the injection binder hands out (binding it as a singleton if it is not bound yet).
		public ICommandBinding Bind<T>()
		{
			CommandBinding binding;
			if (bindings.TryGetValue(typeof(T), out binding))
				return binding;

			if (!injectionBinder.HasBinding(typeof(T)))
				injectionBinder.Bind<T>().ToSingleton();
			BaseSignal signal = injectionBinder.GetInstance(typeof(T)) as BaseSignal;
			if (signal == null)
				throw new InjectionException("SignalCommandBinder: " + typeof(T).FullName + " is not a signal");

			binding = new CommandBinding();
			bindings[typeof(T)] = binding;
			signal.Dispatched += (sender, payload) => Run(binding, sender.PayloadTypes, payload);
			return binding;
		}

		void Run(CommandBinding binding, Type[] types, object[] payload)
		{
			Dictionary<Type, object> values = new Dictionary<Type, object>();
			for (int i = 0; i < types.Length; i++)
			{
				if (!values.ContainsKey(types[i]))
					values[types[i]] = payload[i];
			}

			foreach (Type type in binding.commands.ToArray())
			{
				Command command = (Command)Activator.CreateInstance(type, true);
				command.binder = this;
				injectionBinder.Inject(command, values);
				command.Execute();
				if (command.retain)
				{
					if (!retained.Contains(command))
						retained.Add(command);
				}
			}
		}

		internal void Released(Command command)
		{
			retained.Remove(command);
		}
	}
}
