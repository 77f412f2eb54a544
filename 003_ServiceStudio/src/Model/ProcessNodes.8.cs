using System.Collections.Generic;

using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;

using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Processes.Nodes;
using BridaNia.Model.Processes;
using ServiceStudio.Expressions;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Commands;

using C5;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using System.Diagnostics;
using System.Drawing;
using BridaNia.MetaModel.Enumerations;

namespace ServiceStudio.Model
{
    public static partial class ProcessNodes 
    {
        public sealed partial class SendEmailActivity : AbstractNamedProcessActivity, ISendEmailNode
        {
            #region Kind

            public sealed partial class Kind : AbstractNamedProcessActivityKind<SendEmailActivity.Kind>
            {
                private static readonly Icon _icon;

                /// <summary>
                /// The icon is loaded once per process, in the static constructor, and shared by
                /// every instance of this kind.
                /// </summary>
                static Kind() { _icon = "ServiceStudio.Framework/Images/SendEmail.ico".ToIcon(); }

                public override string DisplayName => "Send Email";

                public override string TagName => "ProcessNodes.SendEmailActivity";

                public override Icon Icon => _icon;

                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new SendEmailActivity(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new SendEmailActivity(key);
                }

                /// <summary>
                /// A node made from the palette has only a parent. Its second argument is left
                /// null.
                /// </summary>
                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
                {
                    return new SendEmailActivity(parent, null);
                }
                
                /// <summary>
                /// Besides the base rules, this activity may only be placed directly inside a
                /// Process.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind)
                           && parentKind == Flows.Process.Kind.Instance;
                }

                public override int AllowedOutLinks => -1; // arbitrary number of links

                public override bool IsShownInESpaceTree => true;
                
                public override RuntimeKind RuntimeKind => RuntimeKind.Emails |
                                                           RuntimeKind.ExtensionApi;

                public override int HelpId => 17017;

                public override string DocName => "SendEmail";

                public override bool DocSummary => true;

                public override bool IsTopLevelScopeEntry => true;

                /// <summary>
                /// The email screen is both the property selected by default and the one followed
                /// on navigation. Both members are sealed so the pair stays aligned.
                /// </summary>
                public sealed override PropertyDescriptor DefaultPropertyForKind => EmailScreenPropertyDescriptor;

                public sealed override PropertyDescriptor NavigationProperty => EmailScreenPropertyDescriptor;
                
                public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.Service | SoftwareUnitClass.PublicAPI;


                /// <summary>
                /// Yields every editable or displayed property with its metadata, position and
                /// audit fields first, then the email-specific ones. The sequence is rebuilt on
                /// each enumeration.
                /// </summary>
                public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)XPropertyDescriptor, XPropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)YPropertyDescriptor, YPropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);

                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);

                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)LabelPropertyDescriptor, LabelPropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)FromPropertyDescriptor, FromPropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ToPropertyDescriptor, ToPropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)CCPropertyDescriptor, CCPropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)BCCPropertyDescriptor, BCCPropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)StoreContentPropertyDescriptor, StoreContentPropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)EmailScreenPropertyDescriptor, EmailScreenPropertyMetadata);
                    }
                }

                /// <summary>
                /// At runtime the activity exposes a single property, ActivityId. Its flag is true
                /// and its extra value is empty.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        yield return BridaNia.RuntimeCommon.Triplet.Create("ActivityId", true, "");
                    }
                }

                /// <summary>
                /// Child collections are links, metadata and arguments, in that order.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return LinksCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                        yield return ArgumentsCollectionMetadata;
                    }
                }
            }
            #endregion

            #region Scope

            /// <summary>
            /// Scope entry for this activity; it files itself under the Locals folder of the scope
            /// tree.
            /// </summary>
            private class SendEmailActivityScopeEntry : AbstractNamedProcessActivityScopeEntry
            {
                private new SendEmailActivity Owner => (SendEmailActivity)OwnerObject;

                public SendEmailActivityScopeEntry(ScopeEntry parent, AbstractObject context, SendEmailActivity owner)
                    : base(parent, context, owner)
                {
                }

                public override string ScopeTreeFolder => "Locals";
            }

            /// <summary>
            /// The scope cache contributes only the entries added by the base class.
            /// </summary>
            private class SendEmailActivityScopeCache : AbstractNamedProcessActivityScopeCache
            {
                private SendEmailActivity Owner => (SendEmailActivity)owner;

                public SendEmailActivityScopeCache(SendEmailActivity owner)
                    : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            #endregion

            #region Serialization

            /// <summary>
            /// The name is written straight to the field, so loading it raises no change
            /// notification. From, To, CC and BCC go through their Set methods instead.
            /// </summary>
            protected override void GetDataFromLoader()
            {
                _name = loader.GetString(NamePropertyMetadata);
                SetFrom(loader.GetString(FromPropertyMetadata));
                SetTo(loader.GetString(ToPropertyMetadata));
                SetCC(loader.GetString(CCPropertyMetadata));
                SetBCC(loader.GetString(BCCPropertyMetadata));
                // A file without this property gets StoreContentDefaultValue rather than false.
                _storeContent = loader.GetBoolean(StoreContentPropertyMetadata, StoreContentDefaultValue);
                // The email screen is loaded as a reference resolved against the EmailScreen kind.
                // It is bound to this element as its owner.
                _emailScreen = new Nodes.EmailScreen.Reference(Parser, (AbstractElement)this, null).Load(loader, Nodes.AbstractWebContentNodeKind<Nodes.EmailScreen.Kind>.Instance);
            }

            #endregion

            #region Properties

            /// <summary>
            /// Each setter below follows the same order: PropertyChanging, then the field write,
            /// then PropertyChanged with the changed flag. Keeping that order lets listeners
            /// compare the old value with the new one.
            /// </summary>
            public string Name
            {
                get => _name;  
                set {
                    string newValue;
                    bool changed;

                    PropertyChanging(NamePropertyMetadata, value, out newValue, out changed);
                    _name = value;
                    PropertyChanged(NamePropertyMetadata, changed);
                }
            }
            public AbstractExpression From
            {
                get => _from;  
                set {
                    AbstractExpression newValue;
                    bool changed;

                    PropertyChanging(FromPropertyMetadata, value, out newValue, out changed);
                    _from = value;
                    PropertyChanged(FromPropertyMetadata, changed);
                }
            }
            public AbstractExpression To
            {
                get => _to;  
                set {
                    AbstractExpression newValue;
                    bool changed;

                    PropertyChanging(ToPropertyMetadata, value, out newValue, out changed);
                    _to = value;
                    PropertyChanged(ToPropertyMetadata, changed);
                }
            }
            public AbstractExpression CC
            {
                get => _cc;  
                set {
                    AbstractExpression newValue;
                    bool changed;

                    PropertyChanging(CCPropertyMetadata, value, out newValue, out changed);
                    _cc = value;
                    PropertyChanged(CCPropertyMetadata, changed);
                }
            }
            public AbstractExpression BCC
            {
                get => _bcc;  
                set {
                    AbstractExpression newValue;
                    bool changed;

                    PropertyChanging(BCCPropertyMetadata, value, out newValue, out changed);
                    _bcc = value;
                    PropertyChanged(BCCPropertyMetadata, changed);
                }
            }
            public bool StoreContent
            {
                get => _storeContent;  
                set {
                    bool newValue;
                    bool changed;

                    PropertyChanging(StoreContentPropertyMetadata, value, out newValue, out changed);
                    _storeContent = value;
                    PropertyChanged(StoreContentPropertyMetadata, changed);
                }
            }
            public Nodes.EmailScreen EmailScreen
            {
                get => _emailScreen;  
                set {
                    Nodes.EmailScreen newValue;
                    bool changed;

                    PropertyChanging(EmailScreenPropertyMetadata, value, out newValue, out changed);
                    _emailScreen = value;
                    PropertyChanged(EmailScreenPropertyMetadata, changed);
                }
            }
            /// <summary>
            /// Yields at most one name, the previous email screen name, and nothing when there is
            /// no previous value.
            /// </summary>
            public IEnumerable<string> PreviousPropertyValues
            {
                get
                {
                    if (PreviousEmailScreenValue is not null) yield return PreviousEmailScreenValue.PreviousName;
                }
            }
            #endregion

            #region Children

            // Set the parent of a child without removing it from the original parent
            public override void SetChildParentNoCheck(AbstractUnorderedChild child, bool isMoving, bool wasMoving, int zOrder) {
                if (child is ServiceStudio.Model.Argument typedChild) {
                    // establish relationship
                    Arguments = Collections.Initialize<ServiceStudio.Model.Argument>(Arguments, this, ArgumentsCollectionMetadata);
                    Arguments.Add(typedChild);
                }
                else
                    base.SetChildParentNoCheck(child, isMoving, wasMoving, zOrder);
            }

            // Remove the child from the parent
            public override void RemoveChild(AbstractUnorderedChild child) {
                // The base class runs first, then the argument is dropped from the typed
                // collection. Remove on a child that is not in the collection does nothing here,
                // so no duplicate guard is needed.
                base.RemoveChild(child);

                if (child is ServiceStudio.Model.Argument typedChild)
                {
                    // remove relationship
                    Arguments.Remove(typedChild);
                }
            }

            #endregion
            #region Internal members 

            private string _name = null;
            private ServiceStudio.Expressions.AbstractExpression _from;
            private ServiceStudio.Expressions.AbstractExpression _to;
            private ServiceStudio.Expressions.AbstractExpression _cc;
            private ServiceStudio.Expressions.AbstractExpression _bcc;
            private bool _storeContent;
            private Nodes.EmailScreen _emailScreen;

            private ISSCollection<ServiceStudio.Model.Argument> _arguments = null;
            #endregion
        }
    }
}
