/*
 * A GameView base that also receives the injection binder by property injection.
 */
using TabTale;
using UnityEngine;
using strange.extensions.injector.api;

namespace TabTale.Zenmenia
{
	public class CCGameView : GameView
	{
		[Inject]
		public IInjectionBinder injectionBinder { get; set; }
	}
}
