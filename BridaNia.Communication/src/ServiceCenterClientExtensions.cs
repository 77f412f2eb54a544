/*
 * Converts records from the Service Center web-service client into the
 * BridaNia.Communication.ServiceCenter model types, and converts a few model types back into
 * client contract types. Each array overload maps its input element by element through the
 * matching single-item converter, so the output keeps the input order. String keys become
 * ObjectKey values through ObjectKey.Parse, and enumerations are parsed from their names, each
 * converter with its own fallback rule. Server messages go through ToMessage, which needs a
 * HostInfo to rewrite links; the module converters pass a freshly constructed HostInfo. The class
 * has no fields, so every conversion depends only on its arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Communication;
using BridaNia.Communication.Identity;
using BridaNia.Communication.WebServices.ServiceCenter.Client;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceCenter = BridaNia.Communication.ServiceCenter;
using ModuleKind = BridaNia.Communication.ServiceCenter.ModuleKind;
using HEMessage = BridaNia.Communication.WebServices.ServiceCenter.Client.HEMessage;
using Escape_Text = BridaNia.Communication.WebServices.ServiceCenter.Client.Text;

internal static class ServiceCenterClientExtensions
{
    /// <summary>
    /// The array overloads here apply LINQ Select to the array as given, so a null array throws
    /// ArgumentNullException. ToKeyValuePairs and ToTexts behave differently: for a null source
    /// they return an empty array.
    /// </summary>
    internal static ServiceCenter.BasicESpaceInfo[] ToBasicESpaceInfos(this EspaceIdNameAndKey[] espaces) => espaces.Select(espace => espace.ToBasicESpaceInfo()).ToArray();

    internal static ServiceCenter.ModuleInfo[] ToModuleInfos(this ModuleInfo[] modules) => modules.Select(m => m.ToModuleInfo()).ToArray();

    internal static ServiceCenter.ModuleInfo[] ToModuleInfos(this WORCCommitExtraInfoModuleInfoRecord[] records) => records.Select(r => r.ToModuleInfo()).ToArray();

    internal static ServiceCenter.SolutionComponentInfo[] ToSolutionComponentInfos(this SolutionComponent[] components) => components.Select(c => c.ToSolutionComponentInfo()).ToArray();

    internal static ServiceCenter.ReferenceInfo[] ToReferenceInfos(this ReferenceType[] references) => references.Select(r => r.ToReferenceInfo()).ToArray();

    internal static ServiceCenter.PublicElement[] ToPublicElements(this PublicElement[] elements) => elements.Select(e => e.ToPublicElement()).ToArray();

    /// <summary>
    /// The same hostInfo is used for every message, so all rewritten links in one batch point to
    /// the same host.
    /// </summary>
    internal static IMessage[] ToMessages(this HEMessage[] messages, HostInfo hostInfo) => messages.Select(m => m.ToMessage(hostInfo)).ToArray();

    internal static IMessage ToMessage(this HEMessage heMessage, HostInfo hostInfo)
    {
        // The message Type is resolved in three cases. An empty Type becomes Info. A Type that
        // matches a MessageType member name, ignoring case, is parsed to that member. Any other
        // text becomes Error, and the raw text is kept in ExtraInfo.
        MessageType messageType;
        var message = heMessage;
        if (message.Type.IsEmpty())
        {
            messageType = MessageType.Info;
        }
        else if (Enum.GetNames(typeof(MessageType)).Any(name => name.EqualsIgnoreCase(message.Type)))
        {
            messageType = (MessageType)Enum.Parse(typeof(MessageType), message.Type, true);
        }
        else
        {
            // Any ExtraInfo the message already carried is overwritten with the unrecognised Type
            // text.
            message.ExtraInfo = message.Type;
            messageType = MessageType.Error;
        }
        // Every link starting with href="out in Detail is prefixed with the complete host name from
        // hostInfo. Detail must not be null, or Replace throws.
        return new MessageDefinition(message.Id, messageType, message.Message, message.Detail.Replace("href=\"out", "href=\"" + hostInfo.GetCompleteHostName() + "/out"), null, null, null, message.ExtraInfo, message.HelpRef, message.Submitable, null).ToIMessage();
    }

    /// <summary>
    /// The SS_Key text is parsed into an ObjectKey. Name and Id are copied unchanged.
    /// </summary>
    internal static ServiceCenter.BasicESpaceInfo ToBasicESpaceInfo(this EspaceIdNameAndKey espace)
    {
        var id = espace.Id;
        var info = new ServiceCenter.BasicESpaceInfo
        {
            Name = espace.Name,
            Id = id,
            Key = ObjectKey.Parse(espace.SS_Key)
        };
        return info;
    }

    internal static ServiceCenter.PublicElement ToPublicElement(this PublicElement element)
    {
        // ProducerKind is parsed ignoring case. If parsing fails, TryParse sets the out value to
        // default(ModuleKind), so an unknown or empty producer kind ends up as the enum's default
        // member.
        var producerKind = default(ModuleKind);
        Enum.TryParse(element.ProducerKind, true, out producerKind);
        var espaceKind = BridaNia.MetaModel.Enumerations.SegmentationKind.BridaNia;
        // This overload of TryParse matches case, unlike the ProducerKind parse above.
        Enum.TryParse(element.EspaceKind, out espaceKind);
        return new ServiceCenter.PublicElement
        {
            Name = element.Name,
            Kind = element.Kind,
            Key = ObjectKey.Parse(element.Key),
            ProducerName = element.ProducerName,
            ProducerKind = producerKind,
            ProducerKey = ObjectKey.Parse(element.ProducerKey),
            PublishedProdVersionId = element.PublishedProdVersionId,
            CompatibilitySignatureHash = element.CompatibilitySignatureHash,
            FullSignatureHash = element.FullSignatureHash,
            Description = element.Description,
            ESpaceKind = espaceKind
        };
    }

    internal static ServiceCenter.ModuleInfo ToModuleInfo(this ModuleInfo moduleInfo)
    {
        // The kind is parsed by exact, case-sensitive name. Any exception from Enum.Parse, whether
        // from a null, empty or unknown name, is swallowed and the kind falls back to
        // default(ModuleKind). This value also decides the ESpaceKind rule below.
        ModuleKind kind;

        try
        {
            kind = (ModuleKind)Enum.Parse(typeof(ModuleKind), moduleInfo.ModuleKind);
        }
        catch
        {
            kind = default;
        }

        var id = moduleInfo.Id;

        // The record carries no multitenancy flag, uploader e-mail, Skype name or download
        // permission. These are therefore fixed: IsMultitenant and CanDownload are false, and the
        // two uploader contact fields are null.
        var info = new ServiceCenter.ModuleInfo
        {
            Id = id,
            Key = ObjectKey.Parse(moduleInfo.SS_Key),
            Name = moduleInfo.Name,
            Description = moduleInfo.Description,
            IsMultitenant = false,
            IsActive = moduleInfo.Is_Running,
            UploadDate = moduleInfo.Uploaded_Date,
            UploaderUsername = moduleInfo.UploaderUsername,
            UploaderName = moduleInfo.Uploader_Name,
            UploaderEmail = null,
            UploaderSkypeName = null,
            VersionId = moduleInfo.Version_Id,
            Version = moduleInfo.Version,
            CommitMessage = moduleInfo.CommitMessage,
            CanDownload = false,
            Kind = kind,
            DefaultThemeIsMobile = moduleInfo.Default_Theme_Is_Mobile,
            ApplicationName = moduleInfo.ApplicationName,
            ApplicationKey = ObjectKey.Parse(moduleInfo.ApplicationKey),
            Messages = moduleInfo.Messages.ToMessages(new())
        };
        // Extensions always get the BridaNia segmentation kind. Only other kinds read ESpaceKind
        // from the record, and that text goes through the legacy-compatible parser.
        info.ESpaceKind = (kind == ModuleKind.Extension) ? BridaNia.MetaModel.Enumerations.SegmentationKind.BridaNia : BridaNia.MetaModel.Enumerations.SegmentationUtil.ParseSegmentationKindWithLegacyCompatibility(moduleInfo.ESpaceKind);
        return info;
    }

    internal static ServiceCenter.ModuleInfo ToModuleInfo(this ModuleInfoForIsolated moduleInfo)
    {
        // The kind is parsed through the shared TryParseEnum helper instead of a try/catch. Its
        // result decides the ESpaceKind rule applied after the initializer.
        ModuleKind kind = BridaNia.FrameworkExtensions.ReflectionExtensions.TryParseEnum<ModuleKind>(moduleInfo.ModuleKind);
        // The fields match the ModuleInfo overload, with the same fixed values. The one addition
        // is ApplicationIsIsolated, which only this record type supplies.
        var info = new ServiceCenter.ModuleInfo
        {
            Id = moduleInfo.Id,
            Key = ObjectKey.Parse(moduleInfo.SS_Key),
            Name = moduleInfo.Name,
            Description = moduleInfo.Description,
            IsMultitenant = false,
            IsActive = moduleInfo.Is_Running,
            UploadDate = moduleInfo.Uploaded_Date,
            UploaderUsername = moduleInfo.UploaderUsername,
            UploaderName = moduleInfo.Uploader_Name,
            UploaderEmail = null,
            UploaderSkypeName = null,
            VersionId = moduleInfo.Version_Id,
            Version = moduleInfo.Version,
            CommitMessage = moduleInfo.CommitMessage,
            CanDownload = false,
            Kind = kind,
            DefaultThemeIsMobile = moduleInfo.Default_Theme_Is_Mobile,
            ApplicationName = moduleInfo.ApplicationName,
            ApplicationKey = ObjectKey.Parse(moduleInfo.ApplicationKey),
            ApplicationIsIsolated = moduleInfo.ApplicationIsIsolated,
            Messages = moduleInfo.Messages.ToMessages(new())
        };
        // As in the other ToModuleInfo overloads, extensions get the BridaNia segmentation kind.
        // Every other kind goes through the legacy-compatible parser.
        info.ESpaceKind = (kind == ModuleKind.Extension) ? BridaNia.MetaModel.Enumerations.SegmentationKind.BridaNia : BridaNia.MetaModel.Enumerations.SegmentationUtil.ParseSegmentationKindWithLegacyCompatibility(moduleInfo.ESpaceKind);
        return info;
    }

    internal static ServiceCenter.ModuleInfo ToModuleInfo(this WORCCommitExtraInfoModuleInfoRecord record)
    {
        // Module data comes from the nested module record. Uploader contact details and the
        // download permission come from the commit extra-info record, so the code reads both.
        var moduleInfo = record.ssSTModuleInfo;
        // This is a case-sensitive TryParse. On failure kind is default(ModuleKind). The parsed
        // kind is used only for the ESpaceKind rule below, because Kind itself is always set to
        // eSpace.
        Enum.TryParse(moduleInfo.ModuleKind, out ModuleKind kind);

        var info = new ServiceCenter.ModuleInfo
        {
            Id = moduleInfo.Id,
            Key = ObjectKey.Parse(moduleInfo.SS_Key),
            Name = moduleInfo.Name,
            Description = moduleInfo.Description,
            IsMultitenant = moduleInfo.Is_MultiTenant,
            IsActive = moduleInfo.Is_Running,
            UploadDate = moduleInfo.Uploaded_Date,
            UploaderUsername = moduleInfo.UploaderUsername,
            UploaderName = moduleInfo.Uploader_Name,
            UploaderEmail = record.ssSTCommitExtraInfo.UploaderEmail,
            UploaderSkypeName = record.ssSTCommitExtraInfo.UploaderSkypeName,
            VersionId = moduleInfo.Version_Id,
            Version = moduleInfo.Version,
            CommitMessage = moduleInfo.CommitMessage,
            CanDownload = record.ssSTCommitExtraInfo.CanDownload,
            Kind = ModuleKind.eSpace,
            DefaultThemeIsMobile = moduleInfo.Default_Theme_Is_Mobile,
            ApplicationName = moduleInfo.ApplicationName,
            ApplicationKey = ObjectKey.Parse(moduleInfo.ApplicationKey),
            Messages = moduleInfo.Messages.ToMessages(new())
        };
        info.ESpaceKind = (kind == ModuleKind.Extension) ? BridaNia.MetaModel.Enumerations.SegmentationKind.BridaNia : BridaNia.MetaModel.Enumerations.SegmentationUtil.ParseSegmentationKindWithLegacyCompatibility(moduleInfo.ESpaceKind);
        return info;
    }

    /// <summary>
    /// Copies the identity fields of a solution component and parses its SS_Key into an ObjectKey.
    /// </summary>
    internal static ServiceCenter.SolutionComponentInfo ToSolutionComponentInfo(this SolutionComponent component) => new()
    {
        Id = component.Id,
        Name = component.Name,
        Key = ObjectKey.Parse(component.SS_Key),
        IsExtension = component.IsExtension
    };

    internal static ServiceCenter.ReferenceInfo ToReferenceInfo(this ReferenceType reference)
    {
        BridaNia.MetaModel.Enumerations.SegmentationKind segmentationKind;
        // The reference's RuntimeKind is read only when Kind equals the name of the default
        // ReferenceKind. Every other reference kind is treated as BridaNia.
        if (reference.Kind == default(BridaNia.MetaModel.Enumerations.ReferenceKind).ToString())
        {
            segmentationKind = BridaNia.MetaModel.Enumerations.SegmentationUtil.ParseSegmentationKindWithLegacyCompatibility(reference.RuntimeKind);
        }
        else
        {
            segmentationKind = BridaNia.MetaModel.Enumerations.SegmentationKind.BridaNia;
        }

        // An empty SignatureHash becomes Guid.Empty. Any other value is passed to the Guid string
        // constructor, which throws FormatException unless the text is a valid GUID.
        return new ServiceCenter.ReferenceInfo(reference.Key,
                                               reference.Name,
                                               reference.Kind,
                                               reference.Description,
                                               reference.SignatureHash.IsEmpty() ? Guid.Empty : new Guid(reference.SignatureHash),
                                               reference.SignatureBinary,
                                               reference.Is_Broken,
                                               reference.Is_Outdated,
                                               reference.Is_System,
                                               reference.JQueryVersion,
                                               reference.Icon,
                                               segmentationKind,
                                               reference.ExtensibilityConfiguration,
                                               reference.ApplicationKey);
    }

    internal static ServiceCenter.TenantInfo ToTenantInfo(this TenantType tenant)
    {
        var info = new ServiceCenter.TenantInfo
        {
            TenantId = tenant.TenantId,
            Name = tenant.Name
        };
        return info;
    }

    /// <summary>
    /// Both hashes are rebuilt from their string form. DebuggerVersion is parsed with the shared
    /// integer format provider, so a missing or non-numeric Debugger_Version throws instead of
    /// defaulting.
    /// </summary>
    internal static ServiceCenter.AssemblyInfo ToAssemblyInfo(this Assembly assembly) => new()
    {
        Hash = BridaNia.FrameworkExtensions.Hash.FromString(assembly.Hash),
        CompiledButNotDeployedHash = BridaNia.FrameworkExtensions.Hash.FromString(assembly.CompiledButNotDeployedHash),
        DebuggerVersion = int.Parse(assembly.Debugger_Version, Constants.IntegerFormatProvider),
        InDebug = assembly.In_Debug
    };

    internal static ServiceCenter.EntryPointInfo ToEntryPointInfo(this Area_Entry_Point entryPoint)
    {
        var info = new ServiceCenter.EntryPointInfo
        {
            Name = entryPoint.Name,
            IsDefault = entryPoint.Is_Default
        };
        return info;
    }

    internal static ServiceCenter.DeveloperOperationInfo ToDeveloperOperationInfo(this DeveloperOperation operation)
    {
        var info = new ServiceCenter.DeveloperOperationInfo
        {
            DeveloperUsername = operation.DeveloperUsername,
            ESpaceName = operation.ESpaceName
        };
        return info;
    }

    internal static ServiceCenter.DatabaseCatalogInfo ToDatabaseCatalogInfo(this DBCatalogInfo catalog)
    {
        var id = catalog.Id;
        var info = new ServiceCenter.DatabaseCatalogInfo
        {
            Name = catalog.Name,
            Id = id,
            Description = catalog.Description
        };
        return info;
    }

    /// <summary>
    /// The license State must be present, because both its Answer and its Message are read. The
    /// state message goes through ToMessage, so its links are rewritten with the hostInfo given
    /// here.
    /// </summary>
    internal static ServiceCenter.ActivationInfo ToActivationInfo(this ActivationLicenseInformation license, HostInfo hostInfo)
    {
        var schema = license.Schema;
        var uid = license.UID;
        var info = new ServiceCenter.ActivationInfo
        {
            Creation = license.Creation,
            Term = license.Term,
            Warn = license.Warn,
            Grace = license.Grace,
            Type = BridaNia.Communication.LicenseTypeHelper.TryParseLicenseType(license.Type),
            Edition = license.Edition,
            Serial = license.Serial,
            Organization = license.Organization,
            Schema = schema,
            UID = uid,
            StateAnswer = license.State.Answer,
            StateMessage = license.State.Message.ToMessage(hostInfo)
        };
        return info;
    }

    internal static ServiceCenter.LicensingFeatureInfo ToLicensingFeatureInfo(this SS_LicensingFeatureInfo feature) => new()
    {
        Consumed = feature.Consumed,
        Limit = feature.Limit
    };

    /// <summary>
    /// This converter works in the reverse direction, from the model to the client contract. Each
    /// ObjectKey is written as its database value. IsActive is always sent as true, whatever the
    /// model holds. The nullable ApplicationKind becomes a string through ToDatabaseValue.
    /// </summary>
    internal static ApplicationInfo ToClientApplicationInfo(this ServiceCenter.ApplicationInfo application) => new()
    {
        Name = application.Name,
        Description = application.Description,
        FrontOfficeEspaceKey = application.FrontOfficeEspaceKey.DatabaseValue(),
        FrontOfficeEspaceName = application.FrontOfficeEspaceName,
        BackOfficeEspaceKey = application.BackOfficeEspaceKey.DatabaseValue(),
        BackOfficeEspaceName = application.BackOfficeEspaceName,
        Icon = application.Icon,
        Key = application.Key.DatabaseValue(),
        HasFullControl = application.HasFullControl,
        IsActive = true,
        ApplicationKind = application.ApplicationKind.ToDatabaseValue(),
        TemplateKey = application.TemplateKey.DatabaseValue(),
        PrimaryColor = application.PrimaryColor
    };

    /// <summary>
    /// Inverse of ParseApplicationKind. A missing kind becomes an empty string, which
    /// ParseApplicationKind turns back into null.
    /// </summary>
    private static string ToDatabaseValue(this BridaNia.MetaModel.Enumerations.SegmentationKind? segmentationKind)
    {
        if (segmentationKind.HasValue == false)
        {
            return string.Empty;
        }

        // Nullable ToString returns the underlying enum name, so SegmentationKind.BridaNia is
        // written as "BridaNia".
        return segmentationKind.ToString();
    }

    /// <summary>
    /// The non-isolated application record has no isolation data, so IsIsolated is false and
    /// DatabaseName is empty. The isolated overload below copies both fields from its record.
    /// </summary>
    internal static ServiceCenter.ApplicationInfo ToApplicationInfo(this ApplicationInfo application) => new()
    {
        Name = application.Name,
        Description = application.Description,
        FrontOfficeEspaceKey = ObjectKey.Parse(application.FrontOfficeEspaceKey),
        FrontOfficeEspaceName = application.FrontOfficeEspaceName,
        BackOfficeEspaceKey = ObjectKey.Parse(application.BackOfficeEspaceKey),
        BackOfficeEspaceName = application.BackOfficeEspaceName,
        Icon = application.Icon,
        Key = ObjectKey.Parse(application.Key),
        HasFullControl = application.HasFullControl,
        IsActive = application.IsActive,
        IsIsolated = false,
        DatabaseName = string.Empty,
        ForgeBaseVersion = application.ForgeBaseVersion,
        HasLocalChanges = application.HasLocalChanges,
        ApplicationKind = application.ApplicationKind.ParseApplicationKind(),
        TemplateKey = ObjectKey.Parse(application.TemplateKey),
        PrimaryColor = application.PrimaryColor
    };

    internal static ServiceCenter.ApplicationInfo ToApplicationInfo(this ApplicationInfoForIsolated application) => new()
    {
        Name = application.Name,
        Description = application.Description,
        FrontOfficeEspaceKey = ObjectKey.Parse(application.FrontOfficeEspaceKey),
        FrontOfficeEspaceName = application.FrontOfficeEspaceName,
        BackOfficeEspaceKey = ObjectKey.Parse(application.BackOfficeEspaceKey),
        BackOfficeEspaceName = application.BackOfficeEspaceName,
        Icon = application.Icon,
        Key = ObjectKey.Parse(application.Key),
        HasFullControl = application.HasFullControl,
        IsActive = application.IsActive,
        IsIsolated = application.IsIsolated,
        DatabaseName = application.DatabaseName,
        ForgeBaseVersion = application.ForgeBaseVersion,
        HasLocalChanges = application.HasLocalChanges,
        ApplicationKind = application.ApplicationKind.ParseApplicationKind(),
        TemplateKey = ObjectKey.Parse(application.TemplateKey),
        PrimaryColor = application.PrimaryColor
    };

    /// <summary>
    /// An empty string maps to null rather than to a parsed kind. Any other text goes through the
    /// legacy-compatible segmentation parser.
    /// </summary>
    private static BridaNia.MetaModel.Enumerations.SegmentationKind? ParseApplicationKind(this string s)
    {
        return s.IsEmpty() ? null : BridaNia.MetaModel.Enumerations.SegmentationUtil.ParseSegmentationKindWithLegacyCompatibility(s);
    }

    internal static ServiceCenter.ApplicationAPI ToApplicationAPI(this SolutionPack_ApplicationDependency dependency)
    {
        // Referenced modules are converted in their original order. A null ReferencedModules
        // collection makes the foreach throw.
        List<ServiceCenter.ApplicationModuleAPI> modules = new();
        foreach (SolutionPack_ApplicationReferencedModule module in dependency.ReferencedModules)
        {
            modules.Add(module.ToApplicationModuleAPI());
        }
        return new ServiceCenter.ApplicationAPI()
        {
            Name = dependency.Name,
            Key = ObjectKey.Parse(dependency.Key),
            ForgeBaseVersion = dependency.ForgeBaseVersion,
            HasLocalChanges = dependency.HasLocalChanges,
            APIHash = dependency.APIHash,
            ContentHash = dependency.ContentHash,
            Modules = modules,
            ApplicationKind = dependency.ApplicationKind
        };
    }

    internal static ServiceCenter.ApplicationModuleAPI ToApplicationModuleAPI(this SolutionPack_ApplicationReferencedModule module)
    {
        List<ServiceCenter.PublicElement> elements = new();
        foreach (SolutionPack_ApplicationModulePublicElement element in module.ReferencedAPI)
        {
            elements.Add(element.ToPublicElement());
        }
        return new ServiceCenter.ApplicationModuleAPI()
        {
            Kind = (ModuleKind)Enum.Parse(typeof(ModuleKind), module.Kind),
            UID = new Guid(module.UID),
            PublicElements = elements,
            ESpaceType = BridaNia.MetaModel.Enumerations.SegmentationUtil.TryParseSegmentationKind(module.ESpaceType)
        };
    }

    /// <summary>
    /// Only the five fields the solution-pack element carries are set. Producer, description and
    /// version fields of the PublicElement keep their defaults.
    /// </summary>
    internal static ServiceCenter.PublicElement ToPublicElement(this SolutionPack_ApplicationModulePublicElement element) => new()
    {
        CompatibilitySignatureHash = element.CompatibilitySignatureHash,
        FullSignatureHash = element.FullSignatureHash,
        Key = ObjectKey.Parse(element.Key),
        Kind = element.Kind,
        Name = element.Name
    };

    /// <summary>
    /// The version as the contract sends it (1-Click Publish): the kind by name. A binary given here is sent
    /// instead of the version's own; with null the version's own binary (if any) is sent.
    /// </summary>
    internal static ModuleVersion ToServiceContract(this ServiceCenter.ModuleVersion version, byte[] binary) => new()
    {
        Kind = version.Kind.ToString(),
        VersionId = version.VersionId,
        Binary = binary ?? version.Binary,
        IsPartial = version.IsPartial
    };

    /// <summary>
    /// ApplicationKind goes through the legacy-compatible segmentation parser. The template's
    /// mobile-theme flag becomes IsMobile.
    /// </summary>
    internal static ServiceCenter.ApplicationTemplateInfo ToApplicationTemplateInfo(this ApplicationTemplateInfo template) => new()
    {
        Key = ObjectKey.Parse(template.Key),
        Label = template.Label,
        Icon = template.Icon,
        Description = template.Description,
        IsMobile = template.DefaultThemeIsMobile,
        ApplicationKind = BridaNia.MetaModel.Enumerations.SegmentationUtil.ParseSegmentationKindWithLegacyCompatibility(template.ApplicationKind),
    };

    /// <summary>
    /// A null dictionary yields an empty array instead of throwing. Otherwise each pair becomes one
    /// contract KeyValuePair, in the dictionary's enumeration order.
    /// </summary>
    internal static BridaNia.Communication.WebServices.ServiceCenter.Client.KeyValuePair[] ToKeyValuePairs(this IDictionary<string, string> dictionary) => dictionary.AsEnumerable().ToArrayOrEmpty(pair => new BridaNia.Communication.WebServices.ServiceCenter.Client.KeyValuePair
    {
        Key = pair.Key,
        Value = pair.Value
    }, typeof(BridaNia.Communication.WebServices.ServiceCenter.Client.KeyValuePair));

    /// <summary>
    /// Each key is sent as its database value wrapped in a Text element. A null sequence yields an
    /// empty array.
    /// </summary>
    internal static Escape_Text[] ToTexts(this IEnumerable<ObjectKey> keys) => keys.ToArrayOrEmpty(key => new Escape_Text
    {
        TextMember = key.DatabaseValue()
    }, typeof(Escape_Text));

    /// <summary>
    /// resultType is used only to build the empty array for a null source. The cast to TResult[]
    /// relies on the caller passing a type that matches TResult, as both callers in this class do.
    /// </summary>
    private static TResult[] ToArrayOrEmpty<TResult, TSource>(this IEnumerable<TSource> source, Func<TSource, TResult> selector, Type resultType)
    {
        return source is not null ? source.Select(selector).ToArray() : (TResult[])Array.CreateInstance(resultType, 0);
    }
}
