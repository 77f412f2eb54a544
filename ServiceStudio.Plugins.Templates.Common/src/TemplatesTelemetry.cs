/*
 * Reports one telemetry event after the template cache is refreshed from a server. The caller
 * fills a TemplateStatistics with timings and per-use-case counts. SendTemplateTelemetry adds the
 * server name and totals it computes over the cached bundles, then emits the event through one
 * shared Telemetry instance.
 */
namespace ServiceStudio.Plugins.Templates.Common {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using ServiceStudio.PluginAPI.Telemetry;
	using ServiceStudio.Plugins.Templates.Common.Model;

	internal class TemplatesTelemetry
	{
        private const string TemplateCachingEventName = "Template_Caching";
        private const string EventEmitter = "TemplatesPlugin";

        /// <summary>
        /// Created once from this assembly and shared by every call.
        /// </summary>
        private static readonly Telemetry Telemetry = new(typeof(TemplatesTelemetry).Assembly);

		internal static void SendTemplateTelemetry(TemplateStatistics statistics, string serverName, IList<TemplatesBundle> templates)
		{
            TelemetryParameters eventData = new TelemetryParameters();

			eventData.Add("eventName", TemplateCachingEventName);
			eventData.Add("server_name", serverName);
			// Durations are sent as fractional seconds, so 1.5 s is sent as 1.5.
			eventData.Add("update_cache_from_server", statistics.UpdateCacheDuration.TotalSeconds);
			eventData.Add("usecase_update_cache_from_server", statistics.UpdateUseCaseCacheDuration.TotalSeconds);
			eventData.Add("usecase", statistics.UseCase);
			eventData.Add("usecase_template_bundle_count", statistics.UseCaseTemplateBundleCount);
			eventData.Add("usecase_screen_template_count", statistics.UseCaseScreenTemplateCount);
			eventData.Add("usecase_email_template_count", statistics.UseCaseEmailTemplateCount);
			eventData.Add("usecase_accelerator_count", statistics.UseCaseAcceleratorCount);
			eventData.Add("template_bundle_count", templates.Count);
			// Totals are summed across all bundles, so bundles holding 3 and 2 screen templates
			// report 5. The accelerator total is counted from SampleBlocks.
			eventData.Add("screen_template_count", templates.SelectMany(t => t.ScreenTemplates).Count());
			eventData.Add("email_template_count", templates.SelectMany(t => t.EmailTemplates).Count());
			eventData.Add("accelerator_count", templates.SelectMany(t => t.SampleBlocks).Count());

			Telemetry.Event(TemplateCachingEventName, EventEmitter, eventData);
		}
		/// <summary>
		/// The caller fills this mutable holder before sending, and its use-case fields go into the
		/// event unchanged.
		/// </summary>
		internal class TemplateStatistics
		{
			public TimeSpan UpdateCacheDuration { get; set; }
			public TimeSpan UpdateUseCaseCacheDuration { get; set; }
			public string UseCase { get; set; }
			public int UseCaseTemplateBundleCount { get; set; }
			public int UseCaseAcceleratorCount { get; set; }
			public int UseCaseScreenTemplateCount { get; set; }
			public int UseCaseEmailTemplateCount { get; set; }
		}
	}
}
