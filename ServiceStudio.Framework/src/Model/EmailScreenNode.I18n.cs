/*
 * Handles EmailScreen's two child slots: the InputParameters sequence and the single Subject
 * expression. Generic model code reaches children by CollectionIndex or by kind; each override
 * here answers for those two slots and passes every other index or kind to the base class. Input
 * parameters are added and removed through the IParent interface, which makes the change inside
 * the eSpace's scope-cache update and then raises the child and collection notifications. The
 * Subject is attached and detached through AddExpression and RemoveExpression, and the merge,
 * text-resource and scope code also work through it.
 */
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
        public sealed partial class EmailScreen
        {
            /// <summary>
            /// Input parameters accept only the exact SerializableInputParameter kind, because this
            /// is an equality test, so derived kinds are refused. The Subject slot accepts any kind
            /// that is an AbstractExpressionKind. In both cases the kind must also pass IsAllowedIn
            /// for this node.
            /// </summary>
            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex,
                AbstractObjectKind childKind)
            {
                if (collectionIndex == CollectionIndex.InputParameters)
                {
                    return childKind == Variables.AbstractSerializableInputParameterKind<Variables.SerializableInputParameter.Kind>.Instance && childKind.IsAllowedIn(this);
                }
                if (collectionIndex == SubjectPropertyDescriptor.CollectionIndex)
                {
                    return childKind is Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
                }
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <inheritdoc/>
            protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == CollectionIndex.InputParameters) return _inputParameters;
                // The single Subject is wrapped as a sequence so callers can treat both slots as
                // collections.
                if (collectionIndex == SubjectPropertyDescriptor.CollectionIndex) return Subject.ToSSSequence();
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
            /// <inheritdoc/>
            internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
            {
                // Prepares the input parameter sequence to receive capacity more items during
                // load.
                if (collectionIndex == CollectionIndex.InputParameters)
                {
                    // These are debug checks only: with the feature flag off, the current sequence
                    // must be read-only; with it on, a writable one is also accepted when this
                    // index may contain system objects.
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        // InputParameters should be readonly
                        DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly);
                    }
                    else
                    {
                        //Some collections may contain a system object
                        DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }

                    // An empty sequence is replaced by a new one sized exactly for the load.
                    if (_inputParameters.IsEmpty())
                    {
                        _inputParameters = Collections.CreateSSSequence<Variables.SerializableInputParameter>(this, InputParametersCollectionMetadata, capacity);
                    }
                    else
                    {
                        // preexisting parameters must all come from system structures.
                        DebugExtensions.MustBeTrue(_inputParameters.All(x => x.FromSystemStructure));
                        // Parameters that are already present are kept ahead of the loaded ones.
                        // The new sequence is sized for both, so 2 existing parameters and a
                        // capacity of 3 give room for 5, and the existing two are copied in first.
                        ISSSequence<Variables.SerializableInputParameter> previousParameters = _inputParameters;
                        _inputParameters = Collections.CreateSSSequence<Variables.SerializableInputParameter>(this, InputParametersCollectionMetadata, capacity + previousParameters.Count);
                        _inputParameters.AddAll(previousParameters);
                    }
                    // Returns here so the base class never handles the InputParameters index.
                    return;
                }
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }
            /// <inheritdoc/>
            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
            {
                if (collectionIndex == CollectionIndex.InputParameters) return InputParameters.IsEmpty();
                // Subject counts as empty when no expression is set.
                if (collectionIndex == SubjectPropertyDescriptor.CollectionIndex) return Subject == null;
                return base.ChildCollectionIsEmpty(collectionIndex);
            }
            void IParent<Variables.SerializableInputParameter>.AddChild(Variables.SerializableInputParameter child, bool isLazyLoading)
            {
                // The sequence is re-obtained through Initialize and the child appended inside the
                // scope-cache change, with isLazyLoading passed on. The added and
                // collection-updated notifications are raised only after that block returns.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    InputParameters = InputParameters.Initialize(this, InputParametersCollectionMetadata);
                    InputParameters.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated);
            }
            void IParent<Variables.SerializableInputParameter>.RemoveChild(Variables.SerializableInputParameter child)
            {
                // The index is taken before removal because OnAfterChildRemoved needs it
                // afterwards. Removal runs with lazy loading off, and the collection update comes
                // before the after-removed hook, which is the reverse of AddChild's order.
                int indexInParent = InputParameters.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    InputParameters.RemoveAt(indexInParent);
                });
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }
            void IParent<Variables.SerializableInputParameter>.OnChildUpdate(Variables.SerializableInputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // A parameter's own change is forwarded as a ChildUpdated update of the whole
                // collection, keeping the original metadata, its owner and the change-tracking
                // flag.
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

                OnAfterChildUpdated(child);
            }
            /// <summary>
            /// For a given SerializableInputParameter, returns the metadata with information about its parent collection.
            /// </summary>
            /// <param name="child">A SerializableInputParameter of this screen.</param>
            /// <returns>Returns the metadata with information about its parent collection.</returns>
            CollectionMetadata IParent<Variables.SerializableInputParameter>.GetChildCollectionMetadata(Variables.SerializableInputParameter child)
            {
                // The child is not inspected, because every input parameter lives in the one
                // InputParameters collection.
                return InputParametersCollectionMetadata;
            }

            /// <summary>
            /// For a given SerializableInputParameter, returns its parent collection.
            /// </summary>
            /// <param name="child">A SerializableInputParameter of this screen.</param>
            /// <returns>Returns the parent collection of the SerializableInputParameter.</returns>
            ISSCollection<Variables.SerializableInputParameter> IParent<Variables.SerializableInputParameter>.GetChildCollection(Variables.SerializableInputParameter child)
            {
                return InputParameters;
            }

            /// <summary>
            /// For a given Kind, returns the parent collection's metadata.
            /// </summary>
            /// <param name="kind">A Kind of this object.</param>
            /// <returns>Returns the metadata of the parent collection.</returns>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Only the exact SerializableInputParameter kind maps here; other kinds go to the
                // base class.
                if (kind == Variables.AbstractSerializableInputParameterKind<Variables.SerializableInputParameter.Kind>.Instance) return InputParametersCollectionMetadata;
                return base.GetChildCollectionMetadataForKind(kind);
            }

            /// <summary>
            /// Null when the email has no subject expression.
            /// </summary>
            public Expressions.AbstractExpression Subject => _subject;
            /// <summary>
            /// It will set the property Subject
            /// </summary>
            public void SetSubject(string value)
            {
                // Builds the Subject from expression text through SetExpression with the Subject
                // descriptor; attribute loading uses this.
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, SubjectPropertyDescriptor, value);
            }
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    // Subject is the only expression slot this node reports.
                    yield return SubjectCollectionMetadata;
                }
            }
            /// <returns> the expression with the id expressionIndex, or null </returns>
            public sealed override Expressions.AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex)
            {
                if (expressionIndex == SubjectPropertyDescriptor.CollectionIndex) return Subject;
                return base.GetExpression(expressionIndex);
            }
            protected sealed override void AddExpression(Expressions.AbstractExpression child)
            {
                // A subject expression can be attached only while no Subject is set. It is stored
                // with PropertyChanged as the reason and then announced through OnAfterChildAdded.
                if (child.AssociatedProperty.AsPropertyDescriptor == SubjectPropertyDescriptor)
                {
                    Subject.MustNotBeSet();
                    SetSubject(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                base.AddExpression(child);
            }
            protected sealed override void RemoveExpression(Expressions.AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == SubjectPropertyDescriptor)
                {
                    // Detaching requires a set Subject and clears it to null.
                    Subject.MustBeSet();
                    SetSubject(null, SetReason.PropertyChanged);
                    return;
                }
                base.RemoveExpression(child);
            }
            protected sealed override CollectionMetadata GetExpressionCollectionId(Expressions.AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == SubjectPropertyDescriptor) return SubjectCollectionMetadata;
                return base.GetExpressionCollectionId(child);
            }
            public sealed override Expressions.RequiredTypes GetRequiredExpressionTypes(PropertyDescriptors.IExpressionPropertyDescriptor exprProperty)
            {
                Expressions.RequiredTypes requiredExpressionTypes;
                // The Subject must evaluate to Text, resolved against the owning eSpace.
                if (exprProperty.AsPropertyDescriptor == SubjectPropertyDescriptor)
                {
                    requiredExpressionTypes = new Expressions.RequiredTypes(OwnerESpace, TypeKind.Text);
                }
                else
                {
                    requiredExpressionTypes = base.GetRequiredExpressionTypes(exprProperty);
                }
                return requiredExpressionTypes;
            }

            public sealed override void ValidateMandatoryOfExpression(PropertyDescriptors.IExpressionPropertyDescriptor exprProperty, System.Action<Verify.VerifyMessage> addMessage)
            {
                if (exprProperty.AsPropertyDescriptor == SubjectPropertyDescriptor)
                {
                    // Mandatory checks for Subject are left to its descriptor, which reports
                    // through addMessage.
                    SubjectPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                    return;
                }
                base.ValidateMandatoryOfExpression(exprProperty, addMessage);
            }

            #region Merge_Configurations

            internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
            {
                // The base merge runs first; then Description is taken from the matched foreign
                // EmailScreen unless the match skips it, and skipped properties are collected for
                // the caller.
                base.MergeRegularProperties(skippedProperties);
                var otherObject = (EmailScreen)Match.ForeignObject;
                if (Match.SkipProperty(DescriptionPropertyMetadata))
                {
                    skippedProperties.Add(DescriptionPropertyMetadata);
                }
                else
                {
                    SetDescription(otherObject.Description, SetReason.Merge);
                }
            }

            internal override void MergeExpressionsAndSQLExpressions(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                var otherObject = (EmailScreen)Match.ForeignObject;
                // The foreign Subject is passed to SkipProperty so the decision can weigh the
                // expression itself.
                if (Match.SkipProperty(SubjectPropertyMetadata, otherObject?.Subject))
                {
                    skippedProperties.Add(SubjectPropertyMetadata);
                }
                else
                {
                    // The foreign expression is copied, with its references mapped to local
                    // objects through MatchTree.ForeignToLocal.
                    ServiceStudio.Expressions.AbstractExpression.SetExpression(this, SubjectPropertyDescriptor, otherObject.Subject,
                        obj => MatchTree.ForeignToLocal(obj));

                    // The new local Subject takes over the foreign expression's Match and becomes
                    // its LocalObject, so the match links the local copy and the foreign original.
                    if (otherObject.Subject != null)
                    {
                        Subject.Match = otherObject.Subject.Match;
                        Subject.Match.LocalObject = Subject;
                    }
                }
            }
            #endregion Merge_Configurations

            #region Apply_To_Text_Resources

            /// <inheritdoc/>
            internal override void ApplyToTextResources(BridaNia.Model.Implementation.VisitTextResource action)
            {
                base.ApplyToTextResources(action);
                // Subject text is visited only when a Subject exists and the node's kind reports
                // translation resources for the Subject property.
                if (Subject != null && this.AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, SubjectPropertyMetadata.Name, Subject))
                {
                    Subject.ApplyToTextResources(action);
                }
            }
            #endregion Apply_To_Text_Resources

            #region I18n_Logging
            
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                // Scope lookups for this node use email-screen entry and cache types.
                return new EmailScreenScopeEntry(parent, context, this);
            }
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new EmailScreenScopeCache(this);
            }

            #endregion
        }
    }
}
