// Stand-in for StrangeIoC's contexts: Context (the first one created injects and registers every view as it
// wakes, through MonoBehaviour.BeforeAwakeHook), CrossContext (the injection and command binders), ContextView.
using System;
using UnityEngine;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.mediation.impl;

namespace strange.extensions.context.api
{
	public interface IContext
	{
	}
}

namespace strange.extensions.context.impl
{
	// The first context created injects and registers every view as it wakes.
	public class Context : IContext
	{
		public static Context firstContext;

		static bool hookInstalled;

		static Context()
		{
			Host.ResetHooks.Add(ResetStatics);
		}

		public Context(MonoBehaviour view)
		{
			if (firstContext == null)
			{
				firstContext = this;
				if (!hookInstalled)
				{
					MonoBehaviour.BeforeAwakeHook += OnBeforeAwake;
					hookInstalled = true;
				}
			}
		}

		static void OnBeforeAwake(MonoBehaviour behaviour)
		{
			View view = behaviour as View;
			if (view != null && firstContext != null)
				firstContext.AddView(view);
		}

		internal virtual void AddView(View view)
		{
		}

		static void ResetStatics()
		{
			firstContext = null;
			if (hookInstalled)
			{
				MonoBehaviour.BeforeAwakeHook -= OnBeforeAwake;
				hookInstalled = false;
			}
		}
	}

	// The context with the binders.
	public class CrossContext : Context
	{
		readonly InjectionBinder binder;

		public IInjectionBinder injectionBinder { get { return binder; } }

		public ICommandBinder commandBinder { get; private set; }

		public CrossContext(MonoBehaviour view) : base(view)
		{
			binder = new InjectionBinder();
			commandBinder = new SignalCommandBinder(binder);
			binder.Bind<IInjectionBinder>().ToValue(binder);
		}

		// Injects the view once and runs its registration callback.
		internal override void AddView(View view)
		{
			if (view.registeredWithContext)
				return;
			binder.Inject(view, null);
			view.registeredWithContext = true;
			view.ViewRegistered();
		}
	}

	public class ContextView : MonoBehaviour
	{
		public Context context { get; set; }
	}
}
