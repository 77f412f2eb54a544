/*
 * Supplies the two property descriptors of the Assert test node as a lazily produced sequence.
 */
using Commands = ServiceStudio.Commands;
using CopyPaste = ServiceStudio.CopyPaste;
using DragDrop = ServiceStudio.DragDrop;
using DragDrop11 = ServiceStudio.PluginAPI.DragDrop;
using Import = ServiceStudio.Import;
using Serialization = ServiceStudio.Serialization;
using System.Collections.Generic;
using System.Reactive.Disposables;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
    public static partial class TestNodes
    {
        public sealed partial class Assert : AbstractAssert
        {
            /// <summary>
            /// As an iterator, this runs only when a caller enumerates the result, and each new
            /// enumeration yields the same two descriptors again.
            /// </summary>
            internal static IEnumerable<PropertyDescriptor> GetPropertyDescriptors()
            {
                // The order is fixed: the condition descriptor always comes before the label
                // descriptor.
                yield return ConditionPropertyDescriptor;
                yield return LabelPropertyDescriptor;
            }
        }
    }
}
