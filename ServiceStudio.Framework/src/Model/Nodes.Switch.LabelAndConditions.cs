/*
 * Stores and edits the Switch node's label, derives the display name from it, adds the label to
 * the node's property descriptors, and exposes label, conditions and otherwise target through the
 * model API. Setting the label first normalizes the value, then, only if it differs, records an
 * undo change under the write lock and raises a property update. API writes to Label go through
 * the same setter. Properties is cached per instance, and lookups by the label's name return the
 * static descriptor without asking the base class.
 */
#pragma warning disable

using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;

using ServiceStudio.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Signatures;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Undo;

using AbstractFlow              = ServiceStudio.Model.AbstractFlow;
using AbstractNode              = ServiceStudio.Model.AbstractNode;
using AbstractNodeKind          = ServiceStudio.Model.AbstractNodeKind;
using AbstractObject            = ServiceStudio.Model.AbstractObject;
using AbstractObjectKind        = ServiceStudio.Model.AbstractObjectKind;
using AbstractType              = ServiceStudio.Model.AbstractType;
using AbstractVariable          = ServiceStudio.Model.AbstractVariable;
using CustomEntityAttribute     = ServiceStudio.Model.CustomEntityAttribute;
using TextResources             = ServiceStudio.Model.TextResources;
using Threading                 = System.Threading;
#region Authored code

using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
	/// <summary>
	/// The switch node.
	/// </summary>
    public static partial class Nodes
    {
        /// <summary>
        /// Switch Nodes evaluate a set of conditions defined using Switch Conditions.
        /// They have a label field (@link #Label), a set of conditions (@link #Conditions), and a default branch.
        /// </summary>
        /// <remarks> ** Figure 1 - A Switch node**
        /// ![](Flow.Node.Switch.png) </remarks>
        public sealed partial class Switch : AbstractNode,
            BridaNia.Model.IFlowNode,
            BridaNia.Model.IFlowNodeSignature,
            BridaNia.Model.IObjectSignature,
            BridaNia.Model.IObject,
            BridaNia.Model.Logic.Nodes.IActionNode,
            BridaNia.Model.Logic.Nodes.ISwitchNode,
            ServiceStudio.Model.Interfaces.IBreakpointable,
            ServiceStudio.Model.Interfaces.IObject,
            ServiceStudio.Undo.ITrackableObject,
            ServiceStudio.Serialization.ISSSerializable,
            ServiceStudio.WeakReferences.IObjectWithIdentifier,
            ServiceStudio.Serialization.IXmlSerializable,
            ServiceStudio.Commands.ICommandTarget,
            ServiceStudio.Import.IImportTarget,
            ServiceStudio.CopyPaste.IPasteTarget,
            ServiceStudio.DragDrop.IDropTarget,
            ServiceStudio.DragDrop.IDraggableObject,
            ServiceStudio.PluginAPI.DragDrop.IDraggableType,
            ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
            ServiceStudio.Model.Interfaces.IObjectWithWritableLabel
        {
            /// <summary>
            /// Passed to Operations.CreateChangeField with the setter so an undo change can read
            /// the old label and put it back.
            /// </summary>
            private static readonly System.Func<Switch, string> _labelGetter = obj => obj._label;
            private static readonly System.Action<Switch, string> _labelSetter = (obj, val) => obj._label = val;
            /// <summary>
            /// Used as the key for property-update notifications when the label changes.
            /// </summary>
            public static readonly PropertyMetadata LabelPropertyMetadata;
            public static readonly StringPropertyDescriptor<Switch> LabelPropertyDescriptor;
            /// <summary>
            /// Holds the normalized label; null until a label is first assigned.
            /// </summary>
            private string _label;
            /// <summary>
            /// Cached per instance by the Properties getter.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region Model API
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata
            {
                get
                {
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c);
                }
            }

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources
            {
                get
                {
                    IEnumerable<BridaNia.Model.ITextResource> resources = this.TextResources?.Resources;
                    return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy)
            {
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
            }

            void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            }

            void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            IEnumerable<BridaNia.Model.Logic.IActionConnector> BridaNia.Model.Logic.Nodes.IActionNode.Connectors
            {
                get { return ServiceStudio.Model.API.V1.ModelExtensions.OfV1Type<BridaNia.Model.Logic.IActionConnector>(this.Links); }
            }

            IEnumerable<BridaNia.Model.Logic.IActionConnector> BridaNia.Model.Logic.Nodes.IActionNode.IncomingConnectors
            {
                get { return ServiceStudio.Model.API.V1.ModelExtensions.OfV1Type<BridaNia.Model.Logic.IActionConnector>(InLinks); }
            }

            string BridaNia.Model.Logic.Nodes.ISwitchNode.Label
            {
                get { return Label; }
                // Goes through the Label property, so API writes get the same normalization, undo
                // record and notification as edits in the editor.
                set { Label = value; }
            }

            BridaNia.Model.Logic.Nodes.ISwitchCondition BridaNia.Model.Logic.Nodes.ISwitchNode.CreateCondition()
            {
                // Each call builds a new condition with this switch as its parent.
                return new SwitchCondition(this);
            }

            BridaNia.Model.ISequence<BridaNia.Model.Logic.Nodes.ISwitchCondition> BridaNia.Model.Logic.Nodes.ISwitchNode.Conditions
            {
                // A new wrapper is created on every read.
                get { return new ConditionsSequence(this); }
            }

            BridaNia.Model.Logic.Nodes.IActionNode BridaNia.Model.Logic.Nodes.ISwitchNode.OtherwiseTarget
            {
                // The otherwise target is the node at the end of this switch's Otherwise link; the
                // setter needs the value to be an AbstractNode for the cast.
                get { return (BridaNia.Model.Logic.Nodes.IActionNode)this.GetTarget<Links.Otherwise>(); }
                set { this.SetTarget<Links.Otherwise>(value, () => new Links.Otherwise(this, (AbstractNode)value)); }
            }
            #endregion

            #region Kind and visitors
            public sealed override AbstractNodeKind AbstractNodeKind
            {
                get { return ServiceStudio.Model.AbstractNodeKind<Switch.Kind>.Instance; }
            }

            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
            #endregion

            #region Attributes
            private void SetLabel(string value, SetReason reason)
            {
                // Normalizes before comparing, so a value that normalizes to the current label
                // records no undo change and raises no event.
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_label != value)
                {
                    // The write lock covers the undo record, the assignment and the notification;
                    // finally releases it even if one of them throws.
                    EnterWriteLock();
                    try
                    {
                        // Recorded before the assignment so the getter captures the old label; the
                        // descriptor's C# type goes with the change.
                        Operations.CreateChangeField<Switch, string>(this, _labelGetter, _labelSetter, LabelPropertyDescriptor.PropertyCSharpType);
                        _label = value;
                        // Raised after the new value is stored, so listeners read the new label.
                        OnPropertyUpdate(LabelPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// See @ISwitchNode#Label.
            /// </summary>
            public string Label
            {
                get { return _label; }

                set
                {
                    SetLabel(value, SetReason.PropertyChanged);
                }
            }
            #endregion

            #region Properties
            /// <summary>
			/// Overrides @ref AbstractObject#DisplayName, showing the label of the Switch. If the label
			/// is empty, the name of the node kind (e.g. 'Switch') is displayed.
			/// </summary>
            public sealed override string DisplayName
            {
                get
                {
                    // A non-empty label is shown with new lines removed; an empty or null label
                    // falls back to the base display name.
                    if (!BridaNia.RuntimeCommon.StringUtils.IsEmpty(Label))
                    {
                        return BridaNia.RuntimeCommon.StringUtils.RemoveNewLines(Label);
                    }

                    return base.DisplayName;
                }
            }

            /// <summary>
            /// Returns the properties that affect the display name of this object.
            /// </summary>
            public sealed override IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName
            {
                // Only the label affects the display name.
                get { yield return LabelPropertyDescriptor; }
            }

            /// <summary>
            /// Returns the properties of this object.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // Built once per instance as a copied array with the base descriptors first
                    // and the label last; later changes to base.Properties do not show up here.
                    if (properties == null)
                        properties = base.Properties.Concat(new PropertyDescriptor[] { LabelPropertyDescriptor }).ToArray();
                    return properties;
                }
            }

            /// <summary>
            /// Returns the specified property of this object.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // Plain string equality, so the match is exact and case-sensitive; any other name
                // is handled by the base class.
                if (name == LabelPropertyDescriptor.Name)
                {
                    return LabelPropertyDescriptor;
                }
                else
                {
                    return base.GetPropertyByName(name);
                }
            }
            #endregion
        }
    }
}

#endregion
