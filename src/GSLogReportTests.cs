/*
 * Gets the context-wide event dispatcher through StrangeIoC injection under the CONTEXT_DISPATCHER
 * key; TestAds does nothing.
 */
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;

public class GSLogReportTests
{
	[Inject(ContextKeys.CONTEXT_DISPATCHER)]
	public IEventDispatcher ContextDispatcher { get; set; }

	public void TestAds()
	{
	}
}
