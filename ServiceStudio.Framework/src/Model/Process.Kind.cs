/*
 * Describes the process object kind to the model's type system: how a process is created from a
 * referring execute-process node, where processes appear in the module tree, which parent kind may
 * hold one, how import resolves references to one, and a set of fixed classification values.
 * CreateInstanceFromReferer builds the new process from the referrer's module, name and label,
 * then adds the standard nodes before returning it. The remaining members either return constants
 * or call the base logic and then add process-specific handling.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.Contracts;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using ServiceStudio;
    using ServiceStudio.Import;
    using ServiceStudio.Presenter;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Serialization;
    using ServiceStudio.Scope;
    using ServiceStudio.Merge;
    using ServiceStudio.Model;
    using ServiceStudio.Undo;
    using ServiceStudio.Expressions;
    using ServiceStudio.Hashes;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using BridaNia.Model.Processes;
    using BridaNia.Model;
    using BridaNia.MetaModel.Enumerations;

    #pragma warning disable 1591

    public static partial class Flows
    {
        public sealed partial class Process : Flows.AbstractFlowWithScope, ServiceStudio.Model.API.V1.ITriggerOwner, BridaNia.Model.IFlow, BridaNia.Model.IFlowSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Processes.IProcess, BridaNia.Model.Processes.IProcessSignature, BridaNia.Model.IShareable<BridaNia.Model.Processes.IProcess, BridaNia.Model.Processes.IProcessSignature>, BridaNia.Model.IShareable, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElementParent, ServiceStudio.Model.Interfaces.IProcess, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IEventConsumer, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.IObjectWithExtendedActions, ServiceStudio.Model.Interfaces.IObjectWithEntities, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.Model.Interfaces.IObjectWithModelFolder

        {
            public sealed partial class Kind : Flows.AbstractFlowWithScopeKind<Flows.Process.Kind>
            {
                /// <summary>
                /// Shared by every object of this kind; the Icon property returns it as is.
                /// </summary>
                private static readonly Icon _icon;
                /// <summary>
                /// The referer is cast straight to ExecuteProcess, so any other referer type throws
                /// InvalidCastException here, before a process is created.
                /// </summary>
                public override AbstractObject CreateInstanceFromReferer(AbstractObject referer, IPresenter targetPresenter)
                {
                    var executeProcess = (ServiceStudio.Model.ProcessNodes.ExecuteProcess)referer;
                    var kind = executeProcess.AbstractObjectKind;
                    // The base name is whatever the referrer's kind shows as the referrer's
                    // default display name; it is compared below after StringUtils.FixName, with
                    // HasExtendedName passed along.
                    var baseName = kind.GetDisplayName(executeProcess);
                    // If the referrer's name still starts with the fixed default name, null is
                    // passed and the Process constructor chooses the name; otherwise the
                    // referrer's own name is reused. For example, a node renamed "ApproveOrder"
                    // yields a process named "ApproveOrder", while a node still carrying the
                    // default name prefix yields null.
                    var process = new ServiceStudio.Model.Flows.Process(executeProcess.OwnerESpace, executeProcess.Name.StartsWith(StringUtils.FixName(baseName, HasExtendedName)) ? null : executeProcess.Name)
                        {
                            // The display label is copied from the referrer, so the new process
                            // shows the same label even when its name was left to the constructor.
                            Label = executeProcess.Label,
                        };
                    // Runs on the finished instance, so the returned process already holds its
                    // standard nodes.
                    process.CreateStandardNodes();
                    return process;
                }

                public override Icon Icon
                {
                    get { return _icon; }
                }

                public override string DisplayName
                {
                    get
                    {
                        return "Process";
                    }
                }

                protected override string ESpaceTreeFolder
                {
                    get
                    {
                        return "Processes";
                    }
                }

                public override string ESpaceTreeTab
                {
                    get
                    {
                        return "Processes";
                    }
                }


                /// <summary>
                /// The obj argument is ignored: every object of this kind goes to the same tab as
                /// ESpaceTreeTab.
                /// </summary>
                public override string GetESpaceTreeTabForObject(AbstractObject obj)
                {
                    return ESpaceTreeTab;
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Both conditions must hold. The second is a reference comparison with the
                    // module kind's singleton instance, so no other parent kind is accepted, even
                    // one that passes the base check.
                    return BaseIsAllowedInKind(parentKind) && parentKind == ServiceStudio.Model.AbstractObjectKind<ESpace.Kind>.Instance;
                }

                public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
                {
                    // Resolution by the base class is tried first. Only when it returns null does
                    // the lookup fall back to a top-level or referenceable element found by the
                    // referrer's originally referred identifier through the importer.
                    return base.CreateReferenceOnImport(args) ?? ImportExtensions.GetTopLevelReferenceOrReferenceElementOnImport(args.Referer, args.OriginallyReferedObjectIdentifier, args.Importer);
                }

                protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
                {
                    // Generic additional data is set first, then the element's own data. The cast
                    // means self must implement ITopLevelReferenceableElement, or an
                    // InvalidCastException is thrown.
                    base.SetAdditionalData(self, additionalDataSetter, forReference);
                    ((ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement)self).SetAdditionalData(additionalDataSetter, forReference);
                }

                public override RuntimeKind RuntimeKind
                {
                    get
                    {
                        // The negative constant is cast unchecked to the enum, so it does not need
                        // to match a named member.
                        return unchecked((RuntimeKind)(-113));
                    }
                }

                /// <summary>
                /// These flags and the help ids below are fixed for the kind and do not depend on
                /// any instance.
                /// </summary>
                public override bool IsCompilationUnit
                {
                    get
                    {
                        return true;
                    }
                }

                public override int PropertyHelpId
                {
                    get
                    {
                        return 17016;
                    }
                }

                public override int HelpId
                {
                    get
                    {
                        return 17114;
                    }
                }

                public override bool IsSoftwareUnit
                {
                    get
                    {
                        return true;
                    }
                }

                public override bool IsESpaceTreeGroupOwner
                {
                    get
                    {
                        return true;
                    }
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        // The numeric constant is cast unchecked to the enum in the same way as
                        // RuntimeKind.
                        return unchecked((BridaNia.Model.Implementation.SoftwareUnitClass)(249));
                    }
                }
            }
        }
    }
}
#pragma warning restore 1591
