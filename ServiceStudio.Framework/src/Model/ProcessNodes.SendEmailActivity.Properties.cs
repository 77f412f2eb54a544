/*
 * Loads and exposes the editable properties of a process activity that sends an email built from
 * an email screen, and keeps its argument children in step. On load, values are read from the
 * loader straight into the backing fields, with the address values passed through SetFrom, SetTo,
 * SetCC and SetBCC. Each property setter wraps the field write between PropertyChanging and
 * PropertyChanged with the matching metadata, so every change is announced before and after it
 * happens. Argument children are collected into the Arguments collection when parented and removed
 * from it when the child is removed.
 */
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

            #region Serialization

            protected override void GetDataFromLoader()
            {
                // The name is written to the field directly rather than through the Name setter,
                // so loading raises no change notifications for it.
                _name = loader.GetString(NamePropertyMetadata);
                SetFrom(loader.GetString(FromPropertyMetadata));
                SetTo(loader.GetString(ToPropertyMetadata));
                SetCC(loader.GetString(CCPropertyMetadata));
                SetBCC(loader.GetString(BCCPropertyMetadata));
                // StoreContentDefaultValue is passed along with the metadata as the default for
                // this boolean.
                _storeContent = loader.GetBoolean(StoreContentPropertyMetadata, StoreContentDefaultValue);
                // The email screen reference is created with this element as its owner, loaded
                // with the email screen kind instance, and the result is stored in the field
                // without going through the setter.
                _emailScreen = new Nodes.EmailScreen.Reference(Parser, (AbstractElement)this, null).Load(loader, Nodes.AbstractWebContentNodeKind<Nodes.EmailScreen.Kind>.Instance);
            }

            #endregion

            #region Properties

            public string Name
            {
                get => _name;  
                set {
                    string newValue;
                    bool changed;

                    // The changed flag from PropertyChanging is handed to PropertyChanged so both
                    // calls agree on the outcome; the field receives value exactly as passed in.
                    PropertyChanging(NamePropertyMetadata, value, out newValue, out changed);
                    _name = value;
                    PropertyChanged(NamePropertyMetadata, changed);
                }
            }
            /// <summary>
            /// From, To, CC and BCC hold address expressions and follow the same changing, assign,
            /// changed sequence as Name.
            /// </summary>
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
            /// <summary>
            /// The email screen setter follows the same sequence, keyed on
            /// EmailScreenPropertyMetadata.
            /// </summary>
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
            public IEnumerable<string> PreviousPropertyValues
            {
                get
                {
                    // Yields at most one item: the previous name recorded for the email screen,
                    // and nothing when no previous value is held.
                    if (PreviousEmailScreenValue is not null) yield return PreviousEmailScreenValue.PreviousName;
                }
            }
            #endregion

            #region Children

            // Set the parent of a child without removing it from the original parent
            public override void SetChildParentNoCheck(AbstractUnorderedChild child, bool isMoving, bool wasMoving, int zOrder) {
                // Only Argument children are handled here; any other child type falls through to
                // the base class.
                if (child is ServiceStudio.Model.Argument typedChild) {
                    // establish relationship
                    Arguments = Collections.Initialize<ServiceStudio.Model.Argument>(Arguments, this, ArgumentsCollectionMetadata);
                    // Arguments is passed through Collections.Initialize with this owner and its
                    // collection metadata before the add.
                    Arguments.Add(typedChild);
                }
                else
                    base.SetChildParentNoCheck(child, isMoving, wasMoving, zOrder);
            }

            // Remove the child from the parent
            public override void RemoveChild(AbstractUnorderedChild child) {
                // The base removal runs first; for an Argument, the child is then also taken out
                // of Arguments so the collection matches the parent relationship.
                base.RemoveChild(child);

                if (child is ServiceStudio.Model.Argument typedChild)
                {
                    // remove relationship
                    Arguments.Remove(typedChild);
                }
            }

        }
    }
}
