/*
 * Describes two node types of the model. QueueSMS keeps one expression child (MSISDN) and two enum
 * properties (DeliveryReport, Priority), each tied to static metadata and a property descriptor
 * built once in the static constructor. The rest of QueueSMS reads and writes those three values
 * in each persistence path: binary undo data, XML attributes or child elements, merge from a
 * matched foreign object, and text resources. For MSISDN, the XML paths choose between attribute
 * form and element form through SaveExpressionOrSQLExpressionAsElement or
 * LoadExpressionOrSQLExpressionAsElement. SimpleQuery maps a requested child type to the
 * collections of a query that may hold children of that type.
 */
namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        #pragma warning disable CA1001
        #pragma warning disable CA1502 // Avoid excessive complexity
        #pragma warning disable CS0109

        public sealed partial class QueueSMS : global::ServiceStudio.Model.Nodes.AbstractQueueSMSContentNode
        {
            /// <summary>
            /// Cached list of the descriptors specific to this node. It is built on first read of
            /// SpecificPropertyCollection and shared by every QueueSMS instance.
            /// </summary>
            private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Field-level accessors set in the static constructor. They read and write the backing
            /// fields directly, while the descriptor getters and setters built there go through the
            /// public properties.
            /// </summary>
            private static readonly System.Func<QueueSMS, BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance> _deliveryReportGetter;
            private static readonly System.Func<QueueSMS, BridaNia.Model.Implementation.Enumerations.Priority> _priorityGetter;
            private static readonly System.Func<QueueSMS, Expressions.AbstractExpression> _msisdnGetter;
            private static readonly System.Action<QueueSMS, BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance> _deliveryReportSetter;
            private static readonly System.Action<QueueSMS, BridaNia.Model.Implementation.Enumerations.Priority> _prioritySetter;
            private static readonly System.Action<QueueSMS, Expressions.AbstractExpression> _msisdnSetter;
            public static readonly PropertyMetadata MSISDNPropertyMetadata;
            public static readonly PropertyMetadata DeliveryReportPropertyMetadata;
            public static readonly PropertyMetadata PriorityPropertyMetadata;
            /// <summary>
            /// Collection slot that holds the MSISDN expression. It uses the same CollectionIndex
            /// as MSISDNPropertyDescriptor, which is what lets GetExpression find MSISDN by index.
            /// </summary>
            public static readonly CollectionMetadata MSISDNCollectionMetadata;
            public static readonly ExpressionPropertyDescriptor<QueueSMS> MSISDNPropertyDescriptor;
            public static readonly PropertyDescriptors.EnumPropertyDescriptor<QueueSMS, BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance> DeliveryReportPropertyDescriptor;
            public static readonly PropertyDescriptors.EnumPropertyDescriptor<QueueSMS, BridaNia.Model.Implementation.Enumerations.Priority> PriorityPropertyDescriptor;
            /// <summary>
            /// Name and Description descriptors, kept apart so that PropertyCollection can put them
            /// ahead of the specific ones.
            /// </summary>
            private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Final ordered descriptor list, built once inside the lock in PropertyCollection.
            /// </summary>
            private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Takes MSISDN as text and hands it to AbstractExpression.SetExpression with the
            /// MSISDN descriptor. LoadPropertyAttributes uses this to turn an attribute string into
            /// an expression.
            /// </summary>
            public void SetMSISDN(global::System.String value)
                => global::ServiceStudio.Expressions.AbstractExpression.SetExpression((AbstractObject)this, MSISDNPropertyDescriptor, value);

            /// <summary>
            /// Only the MSISDN collection is reported. The base collections are not chained in
            /// here, since this is a sealed override.
            /// </summary>
            public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    yield return MSISDNCollectionMetadata;
                    yield break;
                }
            }

            /// <summary>
            /// An index equal to the MSISDN descriptor's CollectionIndex returns the current
            /// MSISDN, which may be null. Any other index is resolved by the base class.
            /// </summary>
            public sealed override global::ServiceStudio.Expressions.AbstractExpression GetExpression(global::BridaNia.Model.Implementation.CollectionIndex expressionIndex)
            {
                if (expressionIndex == MSISDNPropertyDescriptor.CollectionIndex) return MSISDN;
                return base.GetExpression(expressionIndex);
            }

            /// <summary>
            /// A child is recognised as the MSISDN expression by its associated property
            /// descriptor, not by its position. The current MSISDN is passed to
            /// DebugExtensions.MustNotBeSet first. The child is then stored with
            /// SetReason.PropertyChanged, and OnAfterChildAdded runs only after it is in place.
            /// Children of other properties go to the base class.
            /// </summary>
            protected sealed override void AddExpression(global::ServiceStudio.Expressions.AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == MSISDNPropertyDescriptor)
                {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(MSISDN);
                    SetMSISDN(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                base.AddExpression(child);
            }

            /// <summary>
            /// Mirror of AddExpression: the current MSISDN is passed to DebugExtensions.MustBeSet,
            /// then the slot is cleared to null. OnAfterChildAdded has no counterpart call here.
            /// </summary>
            protected sealed override void RemoveExpression(global::ServiceStudio.Expressions.AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == MSISDNPropertyDescriptor)
                {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(MSISDN);
                    SetMSISDN(default(global::ServiceStudio.Expressions.AbstractExpression), SetReason.PropertyChanged);
                    return;
                }
                base.RemoveExpression(child);
            }

            /// <summary>
            /// Maps an MSISDN child to MSISDNCollectionMetadata and defers every other child to the
            /// base class.
            /// </summary>
            protected sealed override CollectionMetadata GetExpressionCollectionId(global::ServiceStudio.Expressions.AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == MSISDNPropertyDescriptor)
                    return MSISDNCollectionMetadata;
                return base.GetExpressionCollectionId(child);
            }

            /// <summary>
            /// MSISDN expressions are typed against the owning eSpace and must yield Text. Other
            /// expression properties get the requirements the base class gives.
            /// </summary>
            public sealed override global::ServiceStudio.Expressions.RequiredTypes GetRequiredExpressionTypes(global::ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty)
            {
                if (exprProperty.AsPropertyDescriptor == MSISDNPropertyDescriptor)
                    return new global::ServiceStudio.Expressions.RequiredTypes(OwnerESpace, global::BridaNia.RuntimeCommon.TypeKind.Text);
                return base.GetRequiredExpressionTypes(exprProperty);
            }

            /// <summary>
            /// For MSISDN, the mandatory checks come from the descriptor itself, which reports
            /// through addMessage. It returns early so the base check is not run for MSISDN as
            /// well.
            /// </summary>
            public sealed override void ValidateMandatoryOfExpression(global::ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty, global::System.Action<global::ServiceStudio.Verify.VerifyMessage> addMessage)
            {
                if (exprProperty.AsPropertyDescriptor == MSISDNPropertyDescriptor) { MSISDNPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage); return; }
                base.ValidateMandatoryOfExpression(exprProperty, addMessage);
            }

            /// <summary>
            /// The descriptor's default-value lambda reads this value. InitializeDefaultValues also
            /// compares against and assigns these defaults.
            /// </summary>
            public global::BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance DeliveryReportDefaultValue => global::BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance.Default;

            /// <summary>
            /// The default for Priority. For example, a new node whose Priority still holds
            /// default(Priority) is given Priority.Normal by InitializeDefaultValues.
            /// </summary>
            public global::BridaNia.Model.Implementation.Enumerations.Priority PriorityDefaultValue => global::BridaNia.Model.Implementation.Enumerations.Priority.Normal;

            /// <summary>
            /// Order matters here. MSISDNPropertyMetadata is passed by value as the last argument
            /// of the MSISDN descriptor, so it must be assigned before that descriptor is built.
            /// The descriptors' metadata lambdas read the static fields only when invoked.
            /// </summary>
            static QueueSMS()
            {
                _deliveryReportGetter = obj => ((QueueSMS)obj)._deliveryReport;
                _deliveryReportSetter = (obj, val) => ((QueueSMS)obj)._deliveryReport = val;
                _priorityGetter = obj => ((QueueSMS)obj)._priority;
                _prioritySetter = (obj, val) => ((QueueSMS)obj)._priority = val;
                MSISDNPropertyMetadata = new ServiceStudio.Model.PropertyMetadata("MSISDN", "MSISDN", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                DeliveryReportPropertyMetadata = new ServiceStudio.Model.PropertyMetadata("DeliveryReport", "DeliveryReport", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                PriorityPropertyMetadata = new ServiceStudio.Model.PropertyMetadata("Priority", "Priority", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                _msisdnGetter = obj => ((QueueSMS)obj)._msisdn;
                _msisdnSetter = (obj, val) => ((QueueSMS)obj)._msisdn = val;

                // The CollectionIndex cast here must equal the one given to
                // MSISDNPropertyDescriptor below. The element kind is AbstractExpressionKind.
                MSISDNCollectionMetadata = new CollectionMetadata((global::BridaNia.Model.Implementation.CollectionIndex)339, "MSISDN", false, false, false, true, false, false, false, null, null, false, typeof(global::ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

                // Local getters and setters for the descriptors go through the public properties,
                // unlike the private field delegates above.
                global::System.Func<QueueSMS, global::ServiceStudio.Expressions.AbstractExpression> MSISDNGetter = obj => obj.MSISDN;
                global::System.Func<QueueSMS, global::BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance> DeliveryReportGetter = obj => obj.DeliveryReport;
                var DeliveryReportSetter = (global::System.Action<QueueSMS, global::BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance>)((obj, val) => ((QueueSMS)obj).DeliveryReport = val);
                global::System.Func<QueueSMS, global::BridaNia.Model.Implementation.Enumerations.Priority> PriorityGetter = obj => obj.Priority;
                var PrioritySetter = (global::System.Action<QueueSMS, global::BridaNia.Model.Implementation.Enumerations.Priority>)((obj, val) => ((QueueSMS)obj).Priority = val);
                // The MSISDN descriptor is an Expression property. Its default-value lambda
                // returns null, and it is given null in both slots after the getter, unlike the
                // enum descriptors, which receive a getter and a setter.
                MSISDNPropertyDescriptor = new ExpressionPropertyDescriptor<QueueSMS>(new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(global::BridaNia.MetaModel.Enumerations.PropertyType.Expression, "MSISDN", "MSISDN", default(global::System.String), default(global::System.String), false, false, false, true, true, false, false, obj => default(global::System.Object), default(global::BridaNia.MetaModel.ModelFeatures.ModelFeature)), o => MSISDNPropertyMetadata, MSISDNGetter, null, null, (global::BridaNia.Model.Implementation.CollectionIndex)339, MSISDNPropertyMetadata, false);
                // Enum descriptors take their default from the instance's DefaultValue property,
                // and their setter writes through the public property.
                DeliveryReportPropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<QueueSMS, global::BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance>(new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(global::BridaNia.MetaModel.Enumerations.PropertyType.Enum, "DeliveryReport", "Delivery Report", default(global::System.String), default(global::System.String), false, false, false, true, true, false, false, obj => (global::System.Object)((QueueSMS)obj).DeliveryReportDefaultValue, default(global::BridaNia.MetaModel.ModelFeatures.ModelFeature)), o => DeliveryReportPropertyMetadata, DeliveryReportGetter, DeliveryReportSetter);
                PriorityPropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<QueueSMS, global::BridaNia.Model.Implementation.Enumerations.Priority>(new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(global::BridaNia.MetaModel.Enumerations.PropertyType.Enum, "Priority", "Priority", default(global::System.String), default(global::System.String), false, false, false, true, true, false, false, obj => (global::System.Object)((QueueSMS)obj).PriorityDefaultValue, default(global::BridaNia.MetaModel.ModelFeatures.ModelFeature)), o => PriorityPropertyMetadata, PriorityGetter, PrioritySetter);
            }

            /// <summary>
            /// Runs under the write lock from the creating constructors, not from the
            /// undo-deserializer or key-only constructors. Each property is assigned only while it
            /// still holds the compared value.
            /// </summary>
            private void InitializeDefaultValues()
            {
                if (DeliveryReport == BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance.Default) DeliveryReport = DeliveryReportDefaultValue;
                if (Priority == default(BridaNia.Model.Implementation.Enumerations.Priority)) Priority = PriorityDefaultValue;
            }

            /// <summary>
            /// The typed public constructors cast the parent to IParent&lt;AbstractNode&gt; and
            /// delegate to the shared constructor below.
            /// </summary>
            public QueueSMS(global::ServiceStudio.Model.AbstractEntity parent, string name) : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent, name) { }

            public QueueSMS(global::ServiceStudio.Model.AbstractFlow parent, string name) : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent, name) { }

            public QueueSMS(global::ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode parent, string name) : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent, name) { }

            /// <summary>
            /// Defaults are applied and OnAfterInit is called while the write lock is held. The
            /// lock is released in finally, even if either call throws.
            /// </summary>
            public QueueSMS(global::ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, string name) : base(parent, name)
            {
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }

            /// <summary>
            /// Builds the object from a key alone. It applies no defaults and takes no lock.
            /// </summary>
            private QueueSMS(global::BridaNia.ObjectKeys.ObjectKey key) : base(key) { }

            /// <summary>
            /// Does the same lock-guarded initialisation as the public constructor, but passes an
            /// existing ObjectKey to the base class.
            /// </summary>
            [global::ServiceStudio.Model.ModelAPIConstructor] 
            internal QueueSMS(global::ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, global::BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent, key, name)
            {
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }

            /// <summary>
            /// Restores state from undo data. After the base constructor reads its part, it reads
            /// MSISDN, then DeliveryReport, then Priority, and runs no default initialisation.
            /// </summary>
            public QueueSMS(global::ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
            {
                reader.Read(out _msisdn);
                reader.Read(out _deliveryReport);
                reader.Read(out _priority);
            }

            /// <summary>
            /// The base data is written first. Each of the three fields is then written in MSISDN,
            /// DeliveryReport, Priority order, but only when writer.ShouldSerialize accepts its
            /// metadata.
            /// </summary>
            public override void Serialize(global::ServiceStudio.Serialization.IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(MSISDNPropertyMetadata)) writer.Write(_msisdn);
                if (writer.ShouldSerialize(DeliveryReportPropertyMetadata)) writer.Write(_deliveryReport);
                if (writer.ShouldSerialize(PriorityPropertyMetadata)) writer.Write(_priority);
            }

            /// <summary>
            /// The enum values are read from attributes after the base attributes are loaded.
            /// </summary>
            public override void LoadPropertyAttributes(global::ServiceStudio.Serialization.IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _deliveryReport = loader.GetEnum<global::BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance>(DeliveryReportPropertyMetadata);
                _priority = loader.GetEnum<global::BridaNia.Model.Implementation.Enumerations.Priority>(PriorityPropertyMetadata);

                // MSISDN may be stored either as a child element or as a plain attribute string.
                // When it is not an element, the string is parsed into an expression inside
                // ExecuteDuringLoadOrImport, which runs it at once, while the loader is still on
                // this element.
                bool msisdnIsExpression = loader.LoadExpressionOrSQLExpressionAsElement(MSISDNPropertyMetadata);
                if (!msisdnIsExpression)
                {
                    ExecuteDuringLoadOrImport(delegate
                    {
                        var tempMSISDN = loader.GetString(MSISDNPropertyMetadata);
                        SetMSISDN(tempMSISDN);
                    });
                }
            }

            /// <summary>
            /// The enum attributes are added only when ShouldSave allows. MSISDN goes out as an
            /// attribute only when it is not saved as an element. SaveChildren covers the element
            /// case, so only one of the two paths writes MSISDN.
            /// </summary>
            public override void SavePropertyAttributes(global::ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, DeliveryReportPropertyMetadata)) saver.AddAttribute(DeliveryReportPropertyMetadata, _deliveryReport);
                if (saver.ShouldSave(this, PriorityPropertyMetadata)) saver.AddAttribute(PriorityPropertyMetadata, _priority);
                bool msisdnIsExpression = saver.SaveExpressionOrSQLExpressionAsElement(MSISDNPropertyMetadata);
                if (!msisdnIsExpression && saver.ShouldSave(this, MSISDNPropertyMetadata))
                {
                    saver.AddAttribute(MSISDNPropertyMetadata, _msisdn);
                }
            }

            /// <summary>
            /// Counterpart to LoadPropertyAttributes. When MSISDN is stored as an element, its
            /// child is loaded into the MSISDN collection index; otherwise the attribute path has
            /// already handled it.
            /// </summary>
            protected override void InnerLoadChildren(global::ServiceStudio.Serialization.IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                bool msisdnIsExpression = loader.LoadExpressionOrSQLExpressionAsElement(MSISDNPropertyMetadata);
                if (msisdnIsExpression) loader.LoadChildren(this, MSISDNPropertyDescriptor.CollectionIndex);
            }

            /// <summary>
            /// Writes MSISDN as a child element only in element mode, and only when ShouldSave
            /// allows. This is the complement of the attribute branch in SavePropertyAttributes.
            /// </summary>
            public override void SaveChildren(global::ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                bool msisdnIsExpression = saver.SaveExpressionOrSQLExpressionAsElement(MSISDNPropertyMetadata);
                if (msisdnIsExpression && saver.ShouldSave(this, MSISDNPropertyMetadata))
                {
                    saver.SaveChild(MSISDNPropertyMetadata, MSISDNPropertyDescriptor.CollectionIndex, MSISDN);
                }
            }

            /// <summary>
            /// The visitor calls are dispatched with the QueueSMS type, so the visitor's
            /// QueueSMS-specific overloads are chosen.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) => visitor.OnEnter(this);

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) => visitor.OnExit(this);

            /// <summary>
            /// After the base events, an OnPropertyUpdate is raised for each of the three
            /// properties that wasSet reports as set.
            /// </summary>
            protected override void CallEventsForMergedProperties(global::System.Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(MSISDNPropertyMetadata)) OnPropertyUpdate(MSISDNPropertyMetadata);
                if (wasSet(DeliveryReportPropertyMetadata)) OnPropertyUpdate(DeliveryReportPropertyMetadata);
                if (wasSet(PriorityPropertyMetadata)) OnPropertyUpdate(PriorityPropertyMetadata);
            }

            /// <summary>
            /// For each enum property, a merge either records it in skippedProperties or copies the
            /// foreign value with SetReason.Merge. Skipped properties are the ones whose events
            /// CallEventsForMergedProperties can later test through wasSet.
            /// </summary>
            internal override void MergeRegularProperties(global::System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                var foreign = (QueueSMS)Match.ForeignObject;
                if (global::ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, DeliveryReportPropertyMetadata))
                {
                    skippedProperties.Add(DeliveryReportPropertyMetadata);
                }
                else
                {
                    SetDeliveryReport(foreign.DeliveryReport, SetReason.Merge);
                }
                if (global::ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, PriorityPropertyMetadata))
                {
                    skippedProperties.Add(PriorityPropertyMetadata);
                }
                else
                {
                    SetPriority(foreign.Priority, SetReason.Merge);
                }
            }

            /// <summary>
            /// MSISDN is copied from the foreign object, and objects inside it are mapped through
            /// MatchTree.ForeignToLocal. When the foreign MSISDN is non-null, the new local
            /// expression takes over the foreign expression's Match, and that Match is pointed back
            /// at the local expression, so the pairing links both ways.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(global::System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                var foreign = (QueueSMS)Match.ForeignObject;
                if (global::ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, MSISDNPropertyMetadata, foreign?.MSISDN))
                {
                    skippedProperties.Add(MSISDNPropertyMetadata);
                }
                else
                {
                    global::ServiceStudio.Expressions.AbstractExpression.SetExpression(this, MSISDNPropertyDescriptor, foreign.MSISDN, obj => MatchTree.ForeignToLocal(obj));
                    if (foreign.MSISDN != null)
                    {
                        MSISDN.Match = foreign.MSISDN.Match;
                        MSISDN.Match.LocalObject = MSISDN;
                    }
                }
            }

            /// <summary>
            /// MSISDN text resources are visited only when MSISDN exists and the object kind
            /// reports translation resources for the MSISDN property of this node.
            /// </summary>
            internal override void ApplyToTextResources(BridaNia.Model.Implementation.VisitTextResource action)
            {
                base.ApplyToTextResources(action);
                if (MSISDN != null && this.AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, "MSISDN", MSISDN))
                {
                    MSISDN.ApplyToTextResources(action);
                }
            }

            /// <summary>
            /// Each call creates a new scope entry that wraps this node as its declaration object.
            /// </summary>
            public sealed override global::ServiceStudio.Scope.ScopeEntry AsScopeEntry(global::ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
            {
                return new QueueSMSScopeEntry(parent, context, this);
            }

            #pragma warning disable CA1034
            /// <summary>
            /// Container for the scope entries of the element
            /// Having it nested prevent it from being accidentaly used instead of the actual element.
            /// </summary>
            private sealed partial class QueueSMSScopeEntry
            {
                /// <summary>
                /// Passes parent, context and declaring node straight to the base constructor.
                /// </summary>
                public QueueSMSScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Nodes.QueueSMS declarationObject) : base(parent, context, declarationObject)
                {
                }
            }
            #pragma warning restore CA1034

            /// <summary>
            /// The top-level scope cache is created specifically for this node.
            /// </summary>
            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() => new QueueSMSScopeCache(this);

            /// <summary>
            /// Nine descriptors, in display order, with MSISDN first and Priority last. Once built,
            /// the list is reused on later reads.
            /// </summary>
            protected override global::System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new global::System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
                        {
                            MSISDNPropertyDescriptor,
                            LargeAccountPropertyDescriptor,
                            EncodingPropertyDescriptor,
                            PhoneSlotPropertyDescriptor,
                            BillingDescriptionPropertyDescriptor,
                            BillingCodePropertyDescriptor,
                            DeliveryReportPropertyDescriptor,
                            MaxLengthPropertyDescriptor,
                            PriorityPropertyDescriptor,
                        };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Both caches are built while holding a lock on typeof(QueueSMS). The result is Name
            /// and Description followed by the specific descriptors, which CustomizePropertiesOrder
            /// may then reorder. The finished list is shared by all instances.
            /// </summary>
            protected override global::System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(QueueSMS))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new global::System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
                            {
                                NamePropertyDescriptor,
                                DescriptionPropertyDescriptor,
                            };
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new global::System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Returns MatchTree.ForeignToLocal for the given object.
            /// </summary>
            private AbstractObject von(global::ServiceStudio.Model.AbstractObject obj) => MatchTree.ForeignToLocal(obj);
            #pragma warning restore CA1001
            #pragma warning restore CA1502 // Avoid excessive complexity
            #pragma warning restore CS0109
        }

        public sealed partial class SimpleQuery : global::ServiceStudio.Model.Nodes.AbstractQuery, global::ServiceStudio.Model.Interfaces.IInputParametersProvider, global::ServiceStudio.Model.Interfaces.IReferedByName
        {
            /// <summary>
            /// Returns the shared Instance of AbstractQueryKind&lt;Kind&gt;, not a new kind per
            /// query.
            /// </summary>
            public sealed override Nodes.AbstractQueryKind AbstractQueryKind => ServiceStudio.Model.Nodes.AbstractQueryKind<Kind>.Instance;

            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(ServiceStudio.Model.Visitor visitor) => visitor.Visit(this);

            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override global::ServiceStudio.Model.VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) => visitor.OnEnter(this);

            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) => visitor.OnExit(this);

            /// <summary>
            /// Each supported Type is compared by exact equality, so a type not listed gets no
            /// match even if it derives from a listed one. The first match yields its collections
            /// and stops. For example, IReferedByName yields QueryParametersCollectionMetadata and
            /// then QueryRecordsCollectionMetadata. Because this is an iterator, none of this runs
            /// until the result is enumerated.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractQueryRecord))
                {
                    yield return QueryRecordsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractVariable))
                {
                    yield return QueryParametersCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Argument))
                {
                    yield return ArgumentsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    yield return QueryParametersCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    yield return QueryParametersCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // IIntermediateObject is the widest case. It covers seven collections,
                    // including the AbstractQuery metadata collection.
                    yield return AbstractQuery.MetadataCollectionMetadata; yield return ArgumentsCollectionMetadata; yield return LinksCollectionMetadata; yield return QueryParametersCollectionMetadata; yield return QueryRecordsCollectionMetadata; yield return QueryConditionsCollectionMetadata; yield return QueryOrderItemsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return QueryRecordsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return QueryParametersCollectionMetadata; yield return QueryRecordsCollectionMetadata; yield return QueryConditionsCollectionMetadata; yield return QueryOrderItemsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata; yield return QueryParametersCollectionMetadata; yield return QueryRecordsCollectionMetadata; yield return QueryConditionsCollectionMetadata; yield return QueryOrderItemsCollectionMetadata; yield return ArgumentsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return QueryParametersCollectionMetadata; yield return QueryRecordsCollectionMetadata; yield return QueryOrderItemsCollectionMetadata; yield return ArgumentsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return ArgumentsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return QueryParametersCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return QueryParametersCollectionMetadata; yield return QueryRecordsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                {
                    yield return QueryParametersCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return QueryParametersCollectionMetadata; yield return QueryRecordsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return ArgumentsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return QueryParametersCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return QueryParametersCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.SimpleQueryRecord))
                {
                    yield return QueryRecordsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractQueryParameter))
                {
                    yield return QueryParametersCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Variables.SimpleQueryParameter))
                {
                    yield return QueryParametersCollectionMetadata; yield break;
                }
                // Reached only when no listed type matched. The type is passed to
                // CheckIfTypeIsInTypesForESpaceElementSelector, and the sequence ends with no
                // items.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
