/*
 * Collects the outcome of a data commit per commit operation: per-record reports and thrown
 * exceptions are kept in two separate maps keyed by operation. Callers fill it with AddReports and
 * AddError, then query it by one operation or by ALL, which flattens every operation's entries.
 * Queries include failure checks, lookups by record key, a merge of reports per record, and text
 * built from error reports or exception messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BridaNia.Communication.RESTServices.DTO;
using ServiceStudio.Presenter.EditData;

internal class AggregationContext
{
    /// <summary>
    /// A list passed to AddReports for a new operation is stored as it is, so later reports for
    /// that operation are added into the caller's list.
    /// </summary>
    private readonly Dictionary<CommitOperation, List<EditDataOperationReport>> reportsByOperation = new();

    private readonly Dictionary<CommitOperation, List<Exception>> errorsByOperation = new();

    internal IEnumerable<EditDataOperationReport> GetReports(CommitOperation operation)
    {
        // ALL is never used as a key here; it only means every stored list concatenated, in
        // dictionary order.
        if (operation == CommitOperation.ALL)
        {
            return reportsByOperation.Values.SelectMany((List<EditDataOperationReport> d) => d);
        }

        reportsByOperation.TryGetValue(operation, out var value);
        return value ?? new List<EditDataOperationReport>();
    }

    /// <summary>
    /// Counts exceptions only; reports whose status is Error do not make this true, unlike
    /// HasAnyFailures.
    /// </summary>
    internal bool HasErrors(CommitOperation operation = CommitOperation.ALL)
    {
        return GetErrors(operation).Count() > 0;
    }

    internal IEnumerable<EditDataOperationReport> GetReportsByStatus(EditDataOperationStatus status)
    {
        return GetReports(CommitOperation.ALL).Where((EditDataOperationReport report) => report.Status == status);
    }

    internal IEnumerable<EditDataOperationReport> GetAllReports()
    {
        return GetReports(CommitOperation.ALL);
    }

    internal IEnumerable<EditDataOperationReport> GetMergedReports()
    {
        return MergeReports(GetReports(CommitOperation.ALL));
    }

    private IEnumerable<EditDataOperationReport> MergeReports(IEnumerable<EditDataOperationReport> reports)
    {
        // Keyed by RecordId, so a null RecordId throws from TryGetValue.
        Dictionary<string, EditDataOperationReport> dictionary = new Dictionary<string, EditDataOperationReport>();
        foreach (EditDataOperationReport item in reports)
        {
            string recordId = item.RecordId;
            dictionary.TryGetValue(recordId, out var existing);
            // The first report seen for a record stands for it; later ones only change it if they
            // are errors.
            if (existing == null)
            {
                dictionary.Add(recordId, item);
                continue;
            }

            if (item.Status != EditDataOperationStatus.Error)
            {
                continue;
            }

            // Changes the stored report in place, so the merge also alters what GetReports
            // returns. Example: A(Success), A(Error "x"), A(Error "y") yields one A with status
            // Error and message "" + sep + "x" + sep + "y", where sep is the looked-up resource
            // string.
            existing.ErrorMessage = existing.ErrorMessage + StringResources.LookupString(249415) + item.ErrorMessage;
            existing.Status = item.Status;
        }

        return dictionary.Values.ToArray();
    }

    internal EditDataOperationReport FindReportByRecordId(string recordKey)
    {
        if (reportsByOperation.Count <= 0)
        {
            return null;
        }

        Dictionary<CommitOperation, List<EditDataOperationReport>>.ValueCollection values = reportsByOperation.Values;
        if (values == null)
        {
            return null;
        }

        IEnumerable<EditDataOperationReport> enumerable = values.SelectMany((List<EditDataOperationReport> d) => d);
        if (enumerable == null)
        {
            return null;
        }

        // The key may match either the record id or the client record id; the first match in
        // dictionary order wins.
        return enumerable.FirstOrDefault((EditDataOperationReport r) => r.RecordId == recordKey || r.ClientRecordId == recordKey);
    }

    internal IEnumerable<Exception> GetErrors(CommitOperation operation)
    {
        if (operation == CommitOperation.ALL)
        {
            return errorsByOperation.Values.SelectMany((List<Exception> d) => d);
        }

        errorsByOperation.TryGetValue(operation, out var value);
        return value ?? new List<Exception>();
    }

    internal IEnumerable<CommitOperation> GetOperations()
    {
        List<CommitOperation> list = new List<CommitOperation>();
        list.AddRange(errorsByOperation.Keys);
        list.AddRange(reportsByOperation.Keys);
        // Sorting uses the enum's underlying values; the Aggregate then drops duplicates, so an
        // operation with both reports and errors appears once.
        list.Sort();
        return list.Aggregate(new List<CommitOperation>(), delegate (List<CommitOperation> list2, CommitOperation c)
        {
            if (!list2.Contains(c))
            {
                list2.Add(c);
            }

            return list2;
        }).ToList();
    }

    internal void AddReports(CommitOperation operation, List<EditDataOperationReport> reports)
    {
        if (reportsByOperation.TryGetValue(operation, out var value))
        {
            value.AddRange(reports);
            return;
        }

        reportsByOperation.Add(operation, reports);
    }

    internal void AddError(CommitOperation operation, Exception exception)
    {
        if (errorsByOperation.TryGetValue(operation, out var value))
        {
            value.Add(exception);
            return;
        }

        errorsByOperation.Add(operation, new List<Exception>
        {
            exception
        });
    }

    internal bool HasAnyFailures()
    {
        // errorsByOperation.Count() counts operations with errors, not exceptions, which is enough
        // for a greater-than-zero test.
        return GetReportsByStatus(EditDataOperationStatus.Error).Count() + errorsByOperation.Count() > 0;
    }

    internal string BuildReportText(CommitOperation operation)
    {
        StringBuilder stringBuilder = new StringBuilder();
        foreach (EditDataOperationReport item in GetReports(operation).Where((EditDataOperationReport r) => r.Status == EditDataOperationStatus.Error))
        {
            // Only Error reports give a line, each as the record id, a looked-up resource string,
            // then the message.
            stringBuilder.AppendLine(item.RecordId + StringResources.LookupString(249413) + item.ErrorMessage);
        }

        return stringBuilder.ToString();
    }

    internal string BuildErrorText(CommitOperation operation)
    {
        StringBuilder stringBuilder = new StringBuilder();
        // Each exception gives one line holding only its Message; stack traces and inner
        // exceptions are left out.
        foreach (Exception item in GetErrors(operation))
        {
            stringBuilder.AppendLine(item.Message);
        }

        return stringBuilder.ToString();
    }
}
