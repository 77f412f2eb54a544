/*
 * Bundles what is needed to create a reference during import: the referring object, the identifier
 * of the object it pointed to in the source, a lookup from tag name to additional data, and the
 * importer. Instances can be built only inside this assembly.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.WeakReferences;
using System;
using System.Diagnostics;

namespace ServiceStudio.Import;

public class CreateReferenceOnImportArgs
{
    // ReSharper disable MemberHidesStaticFromOuterClass
    
    public readonly IReferer Referer;
    public readonly AbstractObjectIdentifier OriginallyReferedObjectIdentifier;
    /// <summary>
    /// Called with a tag name such as "CustomObject" or "DataSet" to fetch the matching additional
    /// data.
    /// </summary>
    public readonly Func<string, IImportAdditionalData> ReferenceAdditionalDataGetter;
    public readonly IImporter Importer;
  
    // ReSharper restore MemberHidesStaticFromOuterClass

    [DebuggerNonUserCode]
    internal CreateReferenceOnImportArgs(IReferer referer, AbstractObjectIdentifier originallyReferedObjectIdentifier,
        Func<string, IImportAdditionalData> referenceAdditionalDataGetter, IImporter Importer)
    {
        Referer = referer;
        OriginallyReferedObjectIdentifier = originallyReferedObjectIdentifier;
        ReferenceAdditionalDataGetter = referenceAdditionalDataGetter;
        // The qualifier is needed because the parameter has the same name as the field.
        this.Importer = Importer;
    }
}
