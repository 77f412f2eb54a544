using ServiceStudio.Model;
using ServiceStudio.Presenter;
using BridaNia.RuntimeCommon;

/// <summary>
/// Interprets the result of a test query run against the database.
/// </summary>
internal class QueryMessageResolver
{
    #region Methods

    /// <summary>
    /// Method that checks the result of a Record/Aggregate/SQL test.
    /// If the query returned more rows than the given limit, the row limit result is returned.
    /// Otherwise, the message is cleared for successful runs or replaced by the message to show to the user.
    /// </summary>
    /// <param name="queryResult">The result of the test query</param>
    /// <param name="testQueryLimit">The maximum number of rows expected, if any</param>
    /// <param name="message">The message returned by the test query; on return, the message to show, if any</param>
    internal static QueryOutcome CheckTestQueryResult(QueryResult queryResult, int? testQueryLimit, ref MessageDefinition message)
    {
        // The row limit is checked before the message, so an exceeded limit wins even when a
        // message was returned, and the message is left unchanged.
        if (testQueryLimit.HasValue && queryResult.RowCount > testQueryLimit.Value)
        {
            return QueryOutcome.RowLimitExceeded;
        }

        if (message != null)
        {
            if (message.Type == MessageType.Info)
            {
                // Info messages are not errors, so the message is cleared and the run counts as
                // successful.
                message = null;
                return QueryOutcome.Ok;
            }

            // An empty result is not an error either, and it is cleared the same way.
            if (PresenterMessageId.Parse(message.Id) == PresenterMessageId.TestQuery_NoRows)
            {
                message = null;
                return QueryOutcome.Ok;
            }

            // A message whose Id starts with "Thin" is passed on unchanged, but the outcome is
            // still MessageSet.
            if (!message.Id.StartsWith("Thin"))
            {
                if (message.Detail.Contains("Where Clause"))
                {
                    // Where Clause is empty or invalid.
                    if (message.Detail.Contains("Please insert a valid Where Clause"))
                    {
                        // This detail text gets a fixed message, and the original detail is
                        // dropped.
                        message = MessageDefinition.GetMessage(PresenterMessageId.PreviewData_ConsumerPublishRequired);
                    }
                    else
                    {
                        message = MessageDefinition.GetMessage(PresenterMessageId.PreviewData_DefaultError, message.Detail);
                    }
                }
                else
                {
                    // Any other detail is wrapped in the default preview error, so the user still
                    // sees the original text.
                    message = MessageDefinition.GetMessage(PresenterMessageId.PreviewData_DefaultError, message.Detail);
                }
            }
            return QueryOutcome.MessageSet;
        }

        // No message is OK.
        else
        {
            // The message is already null here; the assignment keeps the ref parameter explicit.
            message = null;
            return QueryOutcome.Ok;
        }
    }
    #endregion

    #region Enums

    /// <summary>
    /// Enum that represents the several possible values we can have in a test, after we run it.
    /// </summary>
    internal enum QueryOutcome
    {
        Ok,
        RowLimitExceeded,
        /// <summary>
        /// The reserved members keep MessageSet at 5; inserting or removing members would shift the
        /// values that follow.
        /// </summary>
        Reserved2,
        Reserved3,
        Reserved4,
        MessageSet,
        Reserved6,
        /// <summary>
        /// The query was not run or its result was dropped (cancelled, replaced by a newer request, or failed).
        /// </summary>
        Abort, // chosen: the tree holds no value for this
        /// <summary>
        /// The server refused the query because the user is not signed in.
        /// </summary>
        NotAuthenticated // chosen: the tree holds no value for this
    }
    #endregion
}
