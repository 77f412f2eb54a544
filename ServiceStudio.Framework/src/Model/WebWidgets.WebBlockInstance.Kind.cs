/*
 * Describes the WebBlockInstance widget kind: its serialization tag, display name and
 * documentation name, how instances are created, and which properties the Properties pane and the
 * runtime expose. The loader, merge and parent-based factory callbacks each return a new
 * WebBlockInstance. Two fixed flags mark the kind as a software unit and keep it out of Email
 * widgets, and the kind reports the WebBlockInstance software unit class. The property list
 * extends the shared name and style entries with the source block, design mode, custom naming and
 * parent edit record entries.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.HtmlModel;
using static ServiceStudio.Model.Metadata;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Scope;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Collections;
using ServiceStudio.Commands;
using C5;
using StringDictionary = System.Collections.Specialized.StringDictionary;
using SFile = System.IO.File;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class WebBlockInstance : AbstractWebBlockInstance, IWebBlockInstanceWidget, BridaNia.Model.UI.Web.Widgets.IWebBlockInstanceWidget, BridaNia.Model.UI.Web.Widgets.IWebBlockInstanceWidgetSignature
        {
            public sealed partial class Kind : AbstractWebBlockInstanceKind<Kind>, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind
            {
                /// <summary>
                /// XML tag that represents the <see cref="WebBlockInstance"/> single widget.
                /// </summary>
                public override string TagName { get { return "WebWidgets.WebBlockInstance"; } }

                /// <summary>
                /// Display name for content
                /// </summary>
                public override string DisplayName { get { return "Web Block"; } }

                /// <summary>
                /// Callback to instantiate a <see cref="WebBlockInstance"/> instance from the serialized content on the disk.
                /// </summary>
                protected sealed override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    // The loader builds the instance from its object key alone, the same way the
                    // merge callback does.
                    return new WebBlockInstance(key);
                }

                /// <summary>
                /// Callback to instantiate a <see cref="WebBlockInstance"/> instance from the merge process.
                /// </summary>
                protected sealed override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    // Same construction as the loader callback; only the process that calls it
                    // differs.
                    return new WebBlockInstance(key);
                }

                /// <summary>
                /// Default method to create <see cref="WebBlockInstance"/> instances.
                /// </summary>
                public sealed override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent)
                {
                    // Used when a new instance is created directly under a parent; the second
                    // constructor argument is always null on this path.
                    return new WebBlockInstance(parent, null);
                }

                /// <summary>
                /// WebBlockInstance widget can not be added to Email widgets.
                /// </summary>
                public sealed override bool NotAllowedInEmail
                {
                    // A fixed value: every WebBlockInstance is kept out of Email widgets, whatever
                    // its contents.
                    get { return true; }
                }

                /// <summary>
                /// WebBlockInstance widget is a software unit
                /// </summary>
                public sealed override bool IsSoftwareUnit
                {
                    // A fixed value: every instance of this kind counts as a software unit, in
                    // line with the WebBlockInstance SoftwareUnitClass reported below.
                    get { return true; }
                }

                /// <summary>
                /// Differs from DisplayName ("Web Block"), so the documentation name and the name
                /// shown in the editor are set separately.
                /// </summary>
                public override string DocName { get { return "WebBlockWidget"; } }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.WebBlockInstance; } }

                /// <summary>
                /// Properties that can be changed in the Properties pane for this element.
                /// </summary>
                public override IEnumerable<global::BridaNia.RuntimeCommon.Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // The getter is a lazy iterator that yields seven pairs in this order on
                        // each enumeration: custom style, name, source web block, design mode,
                        // custom name, custom name suffix flag, and parent edit record.
                        yield return global::BridaNia.RuntimeCommon.Pair.Create(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(SourceWebBlockPropertyDescriptor, SourceWebBlockPropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DesignModePropertyDescriptor, DesignModePropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CustomNamePropertyDescriptor, CustomNamePropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CustomNameIsSuffixPropertyDescriptor, CustomNameIsSuffixPropertyMetadata);

                        // The parent edit record entry comes last, after the custom naming pair.
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ParentEditRecordPropertyDescriptor, ParentEditRecordPropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // The same single "Id" runtime property, with flag true and type "Text",
                        // that the Text widget kind declares.
                        yield return Triplet.Create("Id", true, "Text");
                    }
                }
            }
        }
    }
}
