using System;
using System.Collections.Generic;
using System.Reactive;
using BridaNia.Communication;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Processes;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using IProcess = ServiceStudio.Model.Interfaces.IProcess;



namespace ServiceStudio.Model
{
    public sealed partial class ReferenceProcess: AbstractObject, IProcessSignature, IInputParametersProvider, IReferedByName, ITopLevelReferenceElement, ITopLevelReferenceElementParent, IProcess, IReferedInScope, IObjectWithCustomizableIcon, IObjectWithModelFolder
    {
        public new sealed partial class Kind: AbstractObjectKind<ReferenceProcess.Kind>
        {
        }
    }
}
