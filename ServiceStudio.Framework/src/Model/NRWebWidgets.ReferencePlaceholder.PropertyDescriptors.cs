/*
 * Gives the reference placeholder widget its property surface: public and internal static
 * descriptors, plus hiding private metadata accessors, each of which reads the matching member of
 * Definition on every access, and per-instance backing fields for the layout and key values. Reads
 * of align, width, margins, effective width and original key go through a GetOwn or GetOriginalKey
 * override that first calls CheckToBeComputed with that property's metadata ID and then returns
 * the field. The SetOwn and SetOriginalKey overrides never assign the field themselves; they pass
 * the value to a change-notification method, while the private SetIf...Changed methods are the
 * plain field writers. The nested Kind lists the editable properties in a fixed order, reports no
 * runtime properties and limits which parent kinds may hold the widget.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.UI.Mobile.Widgets;
namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class ReferencePlaceholder: 
                                    AbstractReferenceTopLevelWidget
                             
                    , BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidgetSignature
        {
            
                            /// <summary>
                /// Description of the object
                /// </summary>
                public static global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor DescriptionPropertyDescriptor
                {
                    // Nothing is cached here: each read forwards to Definition, so whatever
                    // Definition returns is also what the Kind's Properties list publishes.
                    get { return Definition.DescriptionPropertyDescriptor; }
                }
                
                /// <summary>
                /// The new modifier hides the inherited metadata of the same name, so
                /// ReferencePlaceholder.DescriptionPropertyMetadata, as used by the nested Kind,
                /// resolves to Definition's value rather than the base class's.
                /// </summary>
                new private static PropertyMetadata DescriptionPropertyMetadata
                {
                    get { return Definition.DescriptionPropertyMetadata; }
                }
                
                /// <summary>
                /// Align of the object
                /// </summary>
                public static global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor AlignPropertyDescriptor
                {
                    // Align has a descriptor and metadata here, and its metadata ID guards
                    // GetOwnInheritableAlign, but it is not among the pairs the Kind yields from
                    // Properties.
                    get { return Definition.AlignPropertyDescriptor; }
                }
                
                /// <summary>
                /// Its ID is the key passed to CheckToBeComputed before _align is read.
                /// </summary>
                new private static PropertyMetadata AlignPropertyMetadata
                {
                    get { return Definition.AlignPropertyMetadata; }
                }
                
                /// <summary>
                /// Style of the object
                /// </summary>
                public static global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor StylePropertyDescriptor
                {
                    // Style's descriptor and metadata are declared like the others, but this class
                    // has no backing field or accessor pair for style, and Properties does not
                    // list it.
                    get { return Definition.StylePropertyDescriptor; }
                }
                
                /// <summary>
                /// Private and hiding, like every metadata accessor here, so only this class and
                /// its nested Kind reach it under this name.
                /// </summary>
                new private static PropertyMetadata StylePropertyMetadata
                {
                    get { return Definition.StylePropertyMetadata; }
                }
                
                /// <summary>
                /// Width of the object
                /// </summary>
                public static global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor WidthPropertyDescriptor
                {
                    // Width is carried as a string, not a number, so any unit or format handling
                    // lies outside these accessors.
                    get { return Definition.WidthPropertyDescriptor; }
                }
                
                /// <summary>
                /// Supplies the ID that GetOwnWidth checks before returning _width.
                /// </summary>
                new private static PropertyMetadata WidthPropertyMetadata
                {
                    get { return Definition.WidthPropertyMetadata; }
                }
                
                /// <summary>
                /// MarginLeft of the object
                /// </summary>
                public static global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor MarginLeftPropertyDescriptor
                {
                    get { return Definition.MarginLeftPropertyDescriptor; }
                }
                
                /// <summary>
                /// Supplies the ID checked by GetOwnMarginLeft before _marginLeft is returned.
                /// </summary>
                new private static PropertyMetadata MarginLeftPropertyMetadata
                {
                    get { return Definition.MarginLeftPropertyMetadata; }
                }
                
                /// <summary>
                /// MarginTop of the object
                /// </summary>
                public static global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor MarginTopPropertyDescriptor
                {
                    get { return Definition.MarginTopPropertyDescriptor; }
                }
                
                /// <summary>
                /// Supplies the ID checked by GetOwnMarginTop before _marginTop is returned.
                /// </summary>
                new private static PropertyMetadata MarginTopPropertyMetadata
                {
                    get { return Definition.MarginTopPropertyMetadata; }
                }
                
                /// <summary>
                /// EffectiveWidth of the object
                /// </summary>
                public static global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor EffectiveWidthPropertyDescriptor
                {
                    get { return Definition.EffectiveWidthPropertyDescriptor; }
                }
                
                /// <summary>
                /// Supplies the ID checked by GetOwnEffectiveWidth before the enum field is
                /// returned.
                /// </summary>
                new private static PropertyMetadata EffectiveWidthPropertyMetadata
                {
                    get { return Definition.EffectiveWidthPropertyMetadata; }
                }
                
                /// <summary>
                /// EffectiveMarginLeft of the object
                /// </summary>
                public static global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor EffectiveMarginLeftPropertyDescriptor
                {
                    // EffectiveMarginLeft and Height appear in Properties but have no backing
                    // field or accessor override in this class; only their descriptors and
                    // metadata are forwarded here.
                    get { return Definition.EffectiveMarginLeftPropertyDescriptor; }
                }
                
                new private static PropertyMetadata EffectiveMarginLeftPropertyMetadata
                {
                    get { return Definition.EffectiveMarginLeftPropertyMetadata; }
                }
                
                /// <summary>
                /// Height of the object
                /// </summary>
                public static global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor HeightPropertyDescriptor
                {
                    get { return Definition.HeightPropertyDescriptor; }
                }
                
                new private static PropertyMetadata HeightPropertyMetadata
                {
                    get { return Definition.HeightPropertyMetadata; }
                }
                
                /// <summary>
                /// OriginalKey of the object
                /// </summary>
                internal static global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor OriginalKeyPropertyDescriptor
                {
                    // Internal rather than public, so only this assembly sees the OriginalKey
                    // descriptor, though the Kind still lists it last in Properties.
                    get { return Definition.OriginalKeyPropertyDescriptor; }
                }
                
                /// <summary>
                /// Supplies the ID checked by GetOriginalKey before _originalKey is returned.
                /// </summary>
                new private static PropertyMetadata OriginalKeyPropertyMetadata
                {
                    get { return Definition.OriginalKeyPropertyMetadata; }
                }
                /// <summary>
                /// Name of the object
                /// </summary>
                /// <remarks>Hand written to include a callback</remarks>
                string _name;
                /// <summary>
                /// The old value is read from _name before SetName runs, so the notification
                /// carries the prior value. The new value passed on is the argument itself, not a
                /// re-read of the field. For example, renaming from "A" to "B" notifies Name with
                /// "A" and "B".
                /// </summary>
                public override void SetNameInternal(string name)
                {
                    string oldVal = _name;
                    SetName(name);
                    ChangeNotification(PropertyIdentifier.Name, oldVal, name);
                }
                
                /// <summary>
                /// Description of the object
                /// </summary>
                /// <remarks>Hand written to include a callback</remarks>
                string _description;
                
                /// <summary>
                /// Align of the object
                /// </summary>
                /// <remarks>Hand written to include a callback</remarks>
                
                BridaNia.Model.Implementation.Enumerations.Align _align;
                /// <summary>
                /// A plain field write: no notification and no CheckToBeComputed. It is the only
                /// method here that assigns _align, whereas SetOwnInheritableAlign routes through a
                /// notification instead.
                /// </summary>
                private void SetIfAlignedChanged(BridaNia.Model.Implementation.Enumerations.Align value)
                { 
                    _align = value;
                }
    
                /// <summary>
                /// CheckToBeComputed is called with the align metadata ID on every read, before the
                /// field is returned, so the check always precedes the value the caller gets.
                /// </summary>
                protected override BridaNia.Model.Implementation.Enumerations.Align GetOwnInheritableAlign()
                {
                    CheckToBeComputed(AlignPropertyMetadata.ID);
                    return _align;
                }
    
                /// <summary>
                /// Does not assign _align itself. The value goes to
                /// OwnInheritableAlignChangeNotification, so a later GetOwnInheritableAlign returns
                /// whatever _align holds once that call has run.
                /// </summary>
                protected override void SetOwnInheritableAlign(BridaNia.Model.Implementation.Enumerations.Align value)
                {
                    OwnInheritableAlignChangeNotification(value);
                }
                
                /// <summary>
                /// Width of the object
                /// </summary>
                /// <remarks>Hand written to include a callback</remarks>
                string _width;
                /// <summary>
                /// Direct writer for _width, with no notification and no computation check.
                /// </summary>
                private void SetIfWidthChanged(string value)
                { 
                    _width = value;
                }
    
                /// <summary>
                /// Same pattern as align: check with the width ID, then return the field, which may
                /// be null if nothing has set it.
                /// </summary>
                protected override string GetOwnWidth()
                {
                    CheckToBeComputed(WidthPropertyMetadata.ID);
                    return _width;
                }
    
                /// <summary>
                /// Routes the new width through OwnWidthChangeNotification instead of writing
                /// _width.
                /// </summary>
                protected override void SetOwnWidth(string value)
                {
                    OwnWidthChangeNotification(value);
                }
                
                /// <summary>
                /// MarginLeft of the object
                /// </summary>
                /// <remarks>Hand written to include a callback</remarks>
                string _marginLeft;
                /// <summary>
                /// Direct writer for _marginLeft, bypassing notification.
                /// </summary>
                private void SetIfMarginLeftChanged(string value)
                { 
                    _marginLeft = value;
                }
    
                /// <summary>
                /// Checks with the margin-left ID, then returns the field; a null string means it
                /// has never been written.
                /// </summary>
                protected override string GetOwnMarginLeft()
                {
                    CheckToBeComputed(MarginLeftPropertyMetadata.ID);
                    return _marginLeft;
                }
    
                /// <summary>
                /// Hands the value to OwnMarginLeftChangeNotification; the field is not touched
                /// here.
                /// </summary>
                protected override void SetOwnMarginLeft(string value)
                {
                    OwnMarginLeftChangeNotification(value);
                }
                
                /// <summary>
                /// MarginTop of the object
                /// </summary>
                /// <remarks>Hand written to include a callback</remarks>
                string _marginTop;
                /// <summary>
                /// Direct writer for _marginTop, bypassing notification.
                /// </summary>
                private void SetIfMarginTopChanged(string value)
                { 
                    _marginTop = value;
                }
    
                /// <summary>
                /// Checks with the margin-top ID before returning _marginTop.
                /// </summary>
                protected override string GetOwnMarginTop()
                {
                    CheckToBeComputed(MarginTopPropertyMetadata.ID);
                    return _marginTop;
                }
    
                /// <summary>
                /// Hands the value to OwnMarginTopChangeNotification rather than assigning the
                /// field.
                /// </summary>
                protected override void SetOwnMarginTop(string value)
                {
                    OwnMarginTopChangeNotification(value);
                }
                
                /// <summary>
                /// EffectiveWidth of the object
                /// </summary>
                /// <remarks>Hand written to include a callback</remarks>
                
                BridaNia.Model.Implementation.Enumerations.EffectiveWidthType _effectiveWidth;
                /// <summary>
                /// Direct writer for the effective-width enum field.
                /// </summary>
                private void SetIfEffectiveWidthChanged(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType value)
                { 
                    _effectiveWidth = value;
                }
    
                /// <summary>
                /// Checks with the effective-width ID, then returns the field; before any write it
                /// holds the enum's zero value.
                /// </summary>
                protected override BridaNia.Model.Implementation.Enumerations.EffectiveWidthType GetOwnEffectiveWidth()
                {
                    CheckToBeComputed(EffectiveWidthPropertyMetadata.ID);
                    return _effectiveWidth;
                }
    
                /// <summary>
                /// Routes the value through OwnEffectiveWidthChangeNotification rather than the
                /// field.
                /// </summary>
                protected override void SetOwnEffectiveWidth(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType value)
                {
                    OwnEffectiveWidthChangeNotification(value);
                }
                
                /// <summary>
                /// OriginalKey of the object
                /// </summary>
                /// <remarks>Hand written to include a callback</remarks>
                BridaNia.ObjectKeys.ObjectKey _originalKey;
                /// <summary>
                /// Direct writer for _originalKey, with no notification.
                /// </summary>
                private void SetIfOriginalKeyChanged(BridaNia.ObjectKeys.ObjectKey value)
                { 
                    _originalKey = value;
                }
    
                /// <summary>
                /// Internal override: checks with the original-key ID, then returns the stored key,
                /// which is null until something sets it.
                /// </summary>
                internal override BridaNia.ObjectKeys.ObjectKey GetOriginalKey()
                {
                    CheckToBeComputed(OriginalKeyPropertyMetadata.ID);
                    return _originalKey;
                }
    
                /// <summary>
                /// Passes the key to OriginalKeyChangeNotification; unlike the
                /// OriginalPlaceholderArgument setter below, this path notifies.
                /// </summary>
                internal override void SetOriginalKey(BridaNia.ObjectKeys.ObjectKey value)
                {
                    OriginalKeyChangeNotification(value);
                }
                
                /// <summary>
                /// Kind of the object
                /// </summary>
                public sealed partial class Kind : AbstractReferenceTopLevelWidgetKind<ReferencePlaceholder.Kind>, IReferencePlaceholderKind
                {
                    }

                    public override AbstractReferenceTopLevelWidget CreateInstanceInParent(IParent<AbstractReferenceTopLevelWidget> parent)
                    {
                    }

                    /// <summary>
                    /// An iterator yielding ten descriptor–metadata pairs in a fixed order:
                    /// CustomStyle, Name, Description, Width, MarginLeft, MarginTop,
                    /// EffectiveWidth, EffectiveMarginLeft, Height, then OriginalKey. Each
                    /// descriptor is cast to the base PropertyDescriptor type so that all pairs
                    /// share one generic type.
                    /// </summary>
                    public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                    {
                        get
                        {
                            // CustomStyle is taken from AbstractWidget rather than from this
                            // class, and it comes first.
                            yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                            yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ReferencePlaceholder.NamePropertyDescriptor, ReferencePlaceholder.NamePropertyMetadata);
                            yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ReferencePlaceholder.DescriptionPropertyDescriptor, ReferencePlaceholder.DescriptionPropertyMetadata);
                            yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ReferencePlaceholder.WidthPropertyDescriptor, ReferencePlaceholder.WidthPropertyMetadata);
                            yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ReferencePlaceholder.MarginLeftPropertyDescriptor, ReferencePlaceholder.MarginLeftPropertyMetadata);
                            yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ReferencePlaceholder.MarginTopPropertyDescriptor, ReferencePlaceholder.MarginTopPropertyMetadata);
                            yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ReferencePlaceholder.EffectiveWidthPropertyDescriptor, ReferencePlaceholder.EffectiveWidthPropertyMetadata);
                            yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ReferencePlaceholder.EffectiveMarginLeftPropertyDescriptor, ReferencePlaceholder.EffectiveMarginLeftPropertyMetadata);
                            yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ReferencePlaceholder.HeightPropertyDescriptor, ReferencePlaceholder.HeightPropertyMetadata);
                            // OriginalKey is listed last, even though its descriptor is internal.
                            yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ReferencePlaceholder.OriginalKeyPropertyDescriptor, ReferencePlaceholder.OriginalKeyPropertyMetadata);
                        }
                    }

                    /// <summary>
                    /// Returns an empty sequence rather than null, so callers can enumerate without
                    /// a null check.
                    /// </summary>
                    public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                    {
                        get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                    }

                    public override IEnumerable<CollectionMetadata> Children
                    {
                    {
                    }
                }


            // moved from NRWebWidgets.ReferencePlaceholderAndArgumentKinds.cs, of another design: the Kind rule naming ReferenceInterfaceWebBlockInstance (declared
            // nowhere; the built Kind keeps the web block instance rule), OriginalPlaceholderArgument over ObjectKey.ObjectProvider
            // (declared nowhere; nothing calls it) and the Style setter over Collections.SetCollectionProperty (declared nowhere;
            // the built setter goes through SetStyle)
            public sealed partial class Kind
            {
                /// <summary>
                /// Both conditions must hold. The base check runs first and short-circuits; then
                /// the parent kind must be one of two singleton Instance objects, compared by
                /// reference. For example, a ReferenceWebBlockInstance kind that passes the base
                /// check gives true, and any other kind gives false even when the base check
                /// passes.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return (BaseIsAllowedInKind(parentKind) &&
                            ((parentKind == AbstractReferenceTopLevelWidgetKind<ReferenceWebBlockInstance.Kind>.Instance) ||
                             (parentKind ==
                              AbstractReferenceTopLevelWidgetKind<ReferenceInterfaceWebBlockInstance.Kind>.Instance)));
                }
            }

            /// <summary>
            /// Exposes the original key as the argument object it names, resolving it on read and
            /// storing only its key on write.
            /// </summary>
            public ReferencePlaceholderArgument OriginalPlaceholderArgument {
                get {
                    // Reads _originalKey directly, not through GetOriginalKey, so no
                    // CheckToBeComputed runs. The direct cast throws InvalidCastException if the
                    // provided object is not a ReferencePlaceholderArgument.
                    return (ReferencePlaceholderArgument)_originalKey.ObjectProvider.Object;
                }
                set {
                    // Writes the field directly, skipping SetOriginalKey and its change
                    // notification. A null value throws NullReferenceException when Key is read.
                    _originalKey = value.Key;
                }
            }

            // public ServiceStudio.Expressions.AbstractExpression Style {
            // set {
            // // Style is a single expression, not a sequence: the loader delegate rebuilds
            // // it from the stored string, and no remove delegate is given.
            // Collections.SetCollectionProperty(ref _style, value, this, StyleCollectionMetadata, null,
            // loader => {
            // SetStyle(loader.GetString(StylePropertyMetadata));
            // }
            // , null);
            // }
            // }
        }



    }
}
