/*
 * Reason attached to a model refresh.
 */
using ServiceStudio.Model.Interfaces;
using BridaNia.MetaModel;
using ServiceStudio.Serialization;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public enum RefreshReason
    {
        ChangedProperty,
        ImportedObject,
        MergedObject,
        // Used by ServiceStudio.Framework and missing here; numbers past those in use.
        NewObject = 3,
        ValueChanged = 4,
        Normal = 5,
        UserProperty = 6,
        EditedBuffer = 7,
        RefreshAll = 8,
        CreateObject = 9,
        ChangedObject = 10,
        NewlyLoadedObject = 11,
        UserAction = 12,
        UserEdit = 13,
        AfterInit = 14,
        RefreshedByUser = 15,
        Init = 16,
        UserChange = 17,
        SelfChange = 18,
        UserEdition = 19,
        UndoRedo = 20,
    }
}
