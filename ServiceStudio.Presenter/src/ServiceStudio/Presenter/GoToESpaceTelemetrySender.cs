/*
 * Sends one generic "GoTo-ESpace" telemetry event that describes the target eSpace and the object
 * open in the selected editor, if any.
 */
using JetBrains.Annotations;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter
{
    [UsedImplicitly(ImplicitUseKindFlags.InstantiatedNoFixedConstructorSignature)]
    public class GoToESpaceTelemetrySender
    {
        public static void SendGoToESpaceTelemetry(IBaseAggregatorPresenter? eSpaceAggregator, ESpace? eSpace)
        {
            // With no target eSpace, no event is sent.
            if (eSpace is null)
            {
                return;
            }
            
            var eSpaceType = eSpace.ESpaceType.ToString();
            
            // The eSpace id is taken from the key's database value; a null key leaves it null.
            var eSpaceId = eSpace.Key?.DatabaseValue().ToString();
            
            // Without an aggregator or a selected editor, the object type, id and path are all
            // sent as null.
            var editor = eSpaceAggregator?.SelectedEditor?.ObjectInEdition;
            var objectType = editor?.BaseTagName;
            var objectId = editor?.Key?.ToString();
            
            var parameters = new TelemetryParameters
                {
                    { TelemetryConstants.Action, "GoTo-ESpace" },
                    { TelemetryConstants.TargetESpaceType, eSpaceType },
                    { TelemetryConstants.TargetESpaceId, eSpaceId },
                    { TelemetryConstants.ObjectType, objectType },
                    { TelemetryConstants.ObjectId, objectId },
                    { TelemetryConstants.ObjectPath, editor?.FullPath(false, true) },
                };

            SSTelemetry.SystemEvent.Generic("GoTo-ESpace", parameters: parameters);
        }
    }
}
