/*
 * Generates a natural-language sentence for a server-side database aggregate, stores it in the
 * aggregate's NL metadata and then sends telemetry about the interaction. The public extension
 * method wraps all of this in Safe.Action with ExecuteWithSilentErrorHandling, which takes the
 * failure message and a persistent exception type. IsDataSetValid decides whether the data set's
 * verify errors block generation. It asks IsRelevantForAggregateValidation about each error to
 * tell blocking errors from tolerated ones.
 */
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.AI.Model.Metadata;
using ServiceStudio.AI.Model.NaturalLanguage;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Telemetry;
using ServiceStudio.Verify;

using BridaNia.Model.Logic.Aggregates.Database;
using static ServiceStudio.Model.Nodes;

namespace ServiceStudio.BuiltInBehaviors.AI.NaturalLanguage;

/// <summary>
/// Extension methods for generating and updating the canonical Natural Language Sentence stored in DataSet NLMetadata.
/// </summary>
public static class DataSetNLMetadataGenerator
{
    /// <summary>
    /// Explicitly generates aggregate cannonical sentence and replaces in AIMetadata.
    /// </summary>
    public static void TrySetOrGenerateDataSetSentence(this IDatabaseAggregate agg,
        DataSetSentenceGenerationTelemetry.InteractionType interactionType = DataSetSentenceGenerationTelemetry.InteractionType.DragDropCreate,
        string? dropTarget = null,
        string? variableName = null)
    {
        Safe.Action(() =>
        {
            // Client-side aggregates are skipped, and so are data sets with a blocking verify
            // error. In both cases nothing is generated, stored or sent.
            if (agg.IsClientSide || !IsDataSetValid(agg))
            {
                return;
            }

            var sentence = DataSetSentenceGenerator.Generate(agg);
            // The sentence is stored before any telemetry is built, so it is saved even when the
            // later telemetry steps fail.
            DataSetMetadataManager.CreateOrUpdateNLMetadata(agg, sentence);

            var dataSetNode = ((AbstractDataSet)agg);
            // When the caller passes no drop target, the kind display name of the data set's
            // parent is used instead.
            var dropTargetKind = dropTarget ?? dataSetNode.Parent.KindDisplayName();

            if (!variableName.IsNullOrEmpty())
            {
                // Searches all variables under the data set's parent and takes the first whose
                // display name equals variableName. If none matches, the telemetry variable kind
                // falls back to "unkownVariable".
                var variable = dataSetNode.Parent!.GetAllDescendantsOfType<AbstractVariable>().FirstOrDefault(v => v.DisplayName == variableName);
                DataSetSentenceGenerationTelemetry.SendNLSentenceGenerationTelemetry(dataSetNode, sentence, interactionType, variable?.KindDisplayName() ?? "unkownVariable", dropTargetKind);
            }
            else
            {
                // Without a variable name, the telemetry records "Entity" as the source kind.
                DataSetSentenceGenerationTelemetry.SendNLSentenceGenerationTelemetry(dataSetNode, sentence, interactionType, "Entity", dropTargetKind);
            }
        }).ExecuteWithSilentErrorHandling("Failed generating the natural language sentence for dataSet.", ExceptionType.Persistent);
    }

    private static bool IsDataSetValid(IDatabaseAggregate agg)
    {
        var dataSet = (AbstractDataSet) agg;
        // A data set that reports itself valid skips the error scan and counts as valid.
        if (!dataSet.IsValid)
        {
            foreach (var msg in dataSet.GetVerifyErrors())
            {
                if (IsRelevantForAggregateValidation(dataSet, msg))
                {
                    return false;
                }
            }
        }

        return true;
    }

    private static bool IsRelevantForAggregateValidation(AbstractDataSet dataSet, VerifyMessage msg)
    {
        // Only a required-connector error raised on the data set itself is tolerated. Every other
        // error blocks generation, including required-connector errors on other objects.
        if (msg.ObjectIdentifier.GetAbstractObject() == dataSet && msg.MessageId.IsRequiredConnectorError())
        {
            return false;
        }
        
        return true;
    }
}
