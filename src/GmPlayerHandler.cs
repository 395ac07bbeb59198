/*
 * Holds an injected context event dispatcher and a settable GSLogReportTests reference, with no
 * behavior of its own.
 */
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;

public class GmPlayerHandler
{
		[Inject(ContextKeys.CONTEXT_DISPATCHER)]
		public IEventDispatcher ContextDispatcher { get; set; }

		public GSLogReportTests GSLogReportTests { get; set; }
}
