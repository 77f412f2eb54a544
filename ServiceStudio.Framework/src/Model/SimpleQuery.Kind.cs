/*
 * Registers properties for the SimpleQuery node kind, yielding only the X, Y and IsDisabled pairs.
 * This part declares no collection registration.
 */
using System.Collections.Generic;
using System.Linq.Expressions;

using BridaNia.RuntimeCommon;

using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Expressions;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class SimpleQuery
        {
            public sealed partial class Kind
            {

                /// <summary>
                /// Lazy iterator that produces the three pairs in order each time the sequence is
                /// enumerated. Each descriptor is cast to PropertyDescriptor to match the element
                /// type.
                /// </summary>
                protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> RegisterProperties()
                {
                    yield return Pair.Create((PropertyDescriptor)XPropertyDescriptor, XPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)YPropertyDescriptor, YPropertyMetadata);

                    yield return Pair.Create((PropertyDescriptor)IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);

                }
            }
        }
    }
}
