/*
 * Describes a custom object kind found through IDiscoverable. It exposes itself as an
 * AbstractObjectKind, along with its descriptor and concrete interface Type, and creates instances
 * under a parent. It may stand for a reference kind, lists its IKindConversions, and links to its
 * most general custom kind.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public interface ICustomObjectKind : IDiscoverable
    {
        AbstractObjectKind AsAbstractObjectKind { get; }
        CustomObjectDescriptor Descriptor { get; }

        /// <summary>
        /// Creates a new custom object of this kind, named name, inside parent.
        /// </summary>
        AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor);
        Type ConcreteInterfaceType { get; }
        bool IsReferenceObjectKind { get; }
        AbstractObjectKind ReferenceObjectKind { get; }
        IEnumerable<IKindConversion> ConcreteConversions { get; }

        ICustomObjectKind MostGeneralCustomObjectKind { get; }
    }
}
