/*
 * Lets a reference top-level widget with a parent edit record act as a widget signature, and fixes
 * how its kind and construction are resolved. The signature's text resources, translations and
 * translation behaviours are forwarded to the widget's own TextResources and translation methods,
 * and a culture value is first turned into a CultureInfo. The inherited kind is sealed to the
 * narrower kind that each subclass must supply. Each typed-parent constructor funnels into the
 * IParent constructor; the other constructors build from an object key, a parent and a key, or an
 * undo deserializer.
 */
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Internal;
using ServiceStudio.Merge;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using Enumerations = BridaNia.Model.Implementation.Enumerations;
using static BridaNia.Model.Enumerations.CultureExtensions;


namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        /// <summary>
        /// An object of one of the following sub-classes:
        /// <list type="bullet">
        /// <item>ReferenceDivLayout,</item>
        /// <item>ReferenceForm,</item>
        /// <item>ReferenceMasonryLayout.</item>
        /// <item>ReferenceWebFormPage.</item>
        /// </list>
        /// </summary>
        public abstract partial class AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation : AbstractReferenceTopLevelWidgetWithParentEditRecord, IWidgetWithParentEditRecordAndValidation, BridaNia.Model.UI.IWidgetSignature {
            /// <summary>
            /// Returns an empty sequence instead of null when TextResources or its Resources is
            /// missing, so callers can enumerate without checking.
            /// </summary>
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources {
                get {
                    var obj = TextResources?.Resources;
                    return obj ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            /// <summary>
            /// The signature's culture enum is converted with ToCultureInfo before delegating to
            /// the widget's own translation method.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);

            /// <summary>
            /// Maps the signature call onto CreateOrUpdateTranslationBehavior with the same id and
            /// behavior.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);

            /// <summary>
            /// Each concrete subclass supplies this value; it is what the sealed base kind below
            /// returns.
            /// </summary>
            public abstract AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind { get; }

            /// <summary>
            /// Sealed, so no subclass can make the base kind differ from the more specific kind
            /// above.
            /// </summary>
            public sealed override AbstractReferenceTopLevelWidgetWithParentEditRecordKind AbstractReferenceTopLevelWidgetWithParentEditRecordKind {
                get {
                    return AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind;
                }
            }

            /// <summary>
            /// Static constructor added to explicitly declare the classes static members initialization order
            /// This is needed to sure if ReferenceWidgetGroup is initialized before ReferenceDivLayout
            /// </summary>
            static AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation () {
            }

            /// <summary>
            /// Every typed-parent constructor casts its parent to
            /// IParent&lt;AbstractReferenceTopLevelWidget&gt; and chains to one shared constructor,
            /// so all parent types follow the same construction path.
            /// </summary>
            protected AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation (ReferenceWebBlock parent)
                : this ((IParent<AbstractReferenceTopLevelWidget>) parent) {
            }

            protected AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation (ReferenceCustomPlaceholderWidget parent)
                : this ((IParent<AbstractReferenceTopLevelWidget>) parent) {
            }

            protected AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation (AbstractReferenceCell parent)
                : this ((IParent<AbstractReferenceTopLevelWidget>) parent) {
            }

            protected AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation (AbstractReferenceContainer parent)
                : this ((IParent<AbstractReferenceTopLevelWidget>) parent) {
            }

            protected AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation (ReferenceIfBranch parent)
                : this ((IParent<AbstractReferenceTopLevelWidget>) parent) {
            }

            protected AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation (ReferenceListRecords parent)
                : this ((IParent<AbstractReferenceTopLevelWidget>) parent) {
            }

            protected AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation (ReferenceLink parent)
                : this ((IParent<AbstractReferenceTopLevelWidget>) parent) {
            }

            protected AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation (ReferenceEmailLink parent)
                : this ((IParent<AbstractReferenceTopLevelWidget>) parent) {
            }

            protected AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation (ReferencePlaceholder parent)
                : this ((IParent<AbstractReferenceTopLevelWidget>) parent) {
            }
            
            protected AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation(ReferencePlaceholderArgument parent)
                : this((IParent<AbstractReferenceTopLevelWidget>)parent) {
            }

            /// <summary>
            /// The write lock is taken after base construction and released in finally, so it is
            /// freed even if the guarded block throws.
            /// </summary>
            protected AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation (IParent<AbstractReferenceTopLevelWidget> parent)
                : base (parent) {
                EnterWriteLock ();
                try {
                } finally {
                    ExitWriteLock ();
                }
            }

            /// <summary>
            /// Builds from an object key alone, with no parent and without taking the write lock.
            /// </summary>
            protected AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation (BridaNia.ObjectKeys.ObjectKey key)
                : base (key) {
            }

            /// <summary>
            /// Accessible within the assembly so other code there can create the widget with both a
            /// parent and a key; it takes the write lock like the parent-only constructor.
            /// </summary>
            protected internal AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation (IParent<AbstractReferenceTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key)
                : base (parent, key) {
                EnterWriteLock ();
                try {
                } finally {
                    ExitWriteLock ();
                }
            }

            /// <summary>
            /// Used when restoring from an undo reader; all reading is left to the base
            /// constructor.
            /// </summary>
            protected AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation (IUndoDeserializer reader)
                : base (reader) {
            }

        }
    }
}
