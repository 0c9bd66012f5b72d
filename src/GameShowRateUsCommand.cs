/*
 * A command that runs when dispatched. It shows the masked "RateUsPopup" through the main
 * controller, unless the rate-us service's NeverShow flag is set.
 */
using UnityEngine;

using strange.extensions.command.impl;
using TabTale;

public class GameShowRateUsCommand : Command {

	[Inject]
	public IModalityManager modalityManager { get; set; }

	[Inject]
	public IRateUsService rateUsService { get; set; }

	[Inject]
	public GameMainController m_MainCtrl { get; set; }

	override public void Execute(){
		// NeverShow is read from the concrete RateUsService. This cast throws if a different
		// IRateUsService implementation is injected.
		RateUsService r = (RateUsService)rateUsService;

        if (!r.NeverShow)
        {
            m_MainCtrl.ShowPopup("RateUsPopup",IModalMaskType.Masked);
        }
    }

}
