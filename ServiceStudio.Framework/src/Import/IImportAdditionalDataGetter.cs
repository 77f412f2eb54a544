/*
 * Indexed by original object key; yields a string-to-additional-data lookup.
 */
using System;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Import
{
    internal interface IImportAdditionalDataGetter
    {
        Func<string, IImportAdditionalData> this[ObjectKey originalObjectKey] { get; }
    }
}
