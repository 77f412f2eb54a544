/*
 * Declares a service state tracker with an enabled flag, a Ready or Unavailable state, a change
 * event, and reports of request and UI outcomes.
 */
using System;
using System.Net;

namespace ServiceStudio.Plugins.AI.Common.Engine.StateManager;

public interface IStateManager
{
    bool IsAvailable { get; }

    bool ServiceEnabled { get; set; }

    State ServiceState { get; set; }

    event Action StateChanged;

    void ReportSuccessfulResponse();

    void ReportErrorResponse(HttpStatusCode statusCode);

    void ReportRequestFailure();

    void ReportUISuggestionTimeout();

    void ReportUISuggestionSuccess();
}
