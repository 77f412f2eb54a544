using System;
using System.Collections.Generic;
using System.Reactive;
using BridaNia.Communication;
using BridaNia.Communication.Attributes;
using BridaNia.Internal.Db;
using BridaNia.ExternalLibraries.SdkBuild;
using BridaNia.Model;
using BridaNia.Model.Common;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Defaults;
using BridaNia.Model.Eventing;
using BridaNia.Model.Internal.Compiler;
using BridaNia.Model.Keys;
using BridaNia.Model.Logging;
using BridaNia.Model.Processes;
using BridaNia.Model.Solution;
using BridaNia.Model.Solution.Dependencies;
using BridaNia.Model.Solution.Role;
using BridaNia.PlatformInstaller.Database;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.Documentation;
using ServiceStudio.DragDrop;
using ServiceStudio.Export;
using ServiceStudio.Import;
using ServiceStudio.Interactions;
using ServiceStudio.Menus;
using ServiceStudio.Metadata;
using ServiceStudio.Model.Controllers;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Helpers;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.Java;
using ServiceStudio.Model.Objects.Helpers;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Visitors;
using ServiceStudio.Model.Platforms.Mobile;
using ServiceStudio.Model.Platforms.Reactive;
using ServiceStudio.Model.Variables;
using ServiceStudio.ModelManager;
using ServiceStudio.PluginAPI.Enums;
using ServiceStudio.Properties;
using ServiceStudio.References;
using ServiceStudio.References.Factories;
using ServiceStudio.References.Types;
using ServiceStudio.Serialization;
using ServiceStudio.Serialization.Factories;
using ServiceStudio.Serialization.Visitors;
using ServiceStudio.Services;
using ServiceStudio.ToolbarController;
using ServiceStudio.Tracker;
using ServiceStudio.UI;
using ServiceStudio.UI.Components;
using DebugInformation = BridaNia.Model.Implementation.DebugInformation;
using HashTag = BridaNia.Model.Solution.HashTag;
using Platform = BridaNia.Model.Common.Platform;
using ValueType = ServiceStudio.Model.ValueType;

using SigsSet = BridaNia.Model.Internal.HashSet<uint>;

namespace ServiceStudio.Model
{
    public sealed partial class ReferenceProcess: AbstractObject, IProcessSignature, IInputParametersProvider, IReferedByName, ITopLevelReferenceElement, ITopLevelReferenceElementParent, IProcess, IReferedInScope, IObjectWithCustomizableIcon, IObjectWithModelFolder
    {
        public new sealed partial class Kind: AbstractObjectKind<ReferenceProcess.Kind>
        {
        }
    }
}
