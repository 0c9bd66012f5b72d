// Stand-in for StrangeIoC's View: a MonoBehaviour the first context injects and registers when it wakes
// (or, if the context came later, in Awake/Start); destroying it runs its unregistration.
using UnityEngine;
using strange.extensions.context.impl;

namespace strange.extensions.mediation.impl
{
	public class View : MonoBehaviour
	{
		internal bool registeredWithContext;

		protected virtual void Awake()
		{
			RegisterIfNeeded();
		}

		protected virtual void Start()
		{
			RegisterIfNeeded();
		}

		protected virtual void OnDestroy()
		{
			if (!registeredWithContext)
				return;
			registeredWithContext = false;
			ViewUnregistered();
		}

		void RegisterIfNeeded()
		{
			if (!registeredWithContext && Context.firstContext != null)
				Context.firstContext.AddView(this);
		}

		internal virtual void ViewRegistered()
		{
		}

		internal virtual void ViewUnregistered()
		{
		}
	}
}
