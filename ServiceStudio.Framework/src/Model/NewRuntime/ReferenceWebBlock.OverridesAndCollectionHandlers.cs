        // Class attribute of this design (moved here from ReferenceWebBlock.SerializationAndParameters.cs): ServiceStudioObject and Icon.WebBlockReference exist nowhere.
        // [ServiceStudioObject(Icon = Icon.WebBlockReference, HiddenGeneric = true)]

        #region Interface Collections
        
        /// <summary>
        /// The interface collections expose the typed lists as views of the widget and placeholder
        /// element types the interfaces expect.
        /// </summary>
        ISSCollection<ToolboxWidget> IWebBlock.TopLevelWidgetsWithContent
        {
            get
            {
                return TopLevelWidgetsWithContent.AsTypedSSCollection<ToolboxWidget>();
            }
        }
        
        ISSCollection<IClientPlaceholderWidget> IPlaceholdersProvider.Placeholders
        {
            get
            {
                return Placeholders.AsTypedSSCollection<IClientPlaceholderWidget>();
            }
        }
        
        ISSCollection<IPlaceholderWidget> IPlaceholdersProvider.PlaceholderReferences
        {
            get
            {
                return PlaceholderReferences.AsTypedSSCollection<IPlaceholderWidget>();
            }
        }

        #endregion

        #region Overrided Properties

        /// <summary>
        /// See <see cref="IWeakReferenceableObject.WeakReferenceIdentifier"/>.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public override string WeakReferenceIdentifier
        {
            get
            {
                // Weak references find this block by its Name, so renaming it changes the
                // identifier they resolve against.
                return Name;
            }
        }

        /// <inheritdoc/>
        public override string OriginalNameInUserFriendlyFormat
        {
            get
            {
                // The user-facing original name and key are the stored OriginalName and
                // OriginalKey as they are, with no formatting.
                return OriginalName;
            }
        }

        /// <inheritdoc/>
        public override BridaNia.ObjectKeys.ObjectKey KeyInUserFriendlyFormat
        {
            get
            {
                return OriginalKey;
            }
        }
        /// <summary>
        /// See <see cref="WebFlow.ScopeRefererName"/>.
        /// </summary>
        public override string ScopeRefererName
        {
            get
            {
                // Scope referrer name and scope identifier both use Name, so lookups by either
                // follow renames.
                return Name;
            }
        }

        /// <summary>
        /// See <see cref="WebFlow.ScopeIdentifier"/>.
        /// </summary>
        public override string ScopeIdentifier
        {
            get
            {
                return Name;
            }
        }

        #endregion

        #region Methods

        #region Scope Related

        /// <inheritdoc/>
        public override IScopeEntry CreateScopeCache(ScopeEntry parent)
        {
            // The parent is set after construction through the initializer, so the cache has no
            // parent during its own constructor.
            return IScopeEntryWrapper.Create(new ReferenceWebBlockScopeCache(this)
            {
                ParentScopeEntry = parent
            });
        }

        /// <inheritdoc/>
        public override IScopeEntry CreateScopeEntry(ScopeEntry parent)
        {
            // The block is passed as both context and owner of its entry.
            return IScopeEntryWrapper.Create(new ReferenceWebBlockScopeEntry(parent, this, this));
        }

        #endregion

        #region Actions

        #region Deserialization

        /// <inheritdoc/>
        protected override void DeserializeValues(Undo.IDataSource stream)
        {
            // Base values are read first, then each property in the same order as the kind's
            // Properties list; a setter lambda writes the field directly, bypassing property__set
            // and its change tracking.
            base.DeserializeValues(stream);
            property__deserialize(stream, NamePropertyMetadata, _name, val => _name = val);
            property__deserialize(stream, DescriptionPropertyMetadata, _description, val => _description = val);
            property__deserialize(stream, ImagePropertyMetadata, _image, val => _image = val);
            property__deserialize(stream, HiddenPropertyMetadata, _hidden, val => _hidden = val);
            property__deserialize(stream, HasScreenDestinationPropertyMetadata, _hasScreenDestination, val => _hasScreenDestination = val);
            property__deserialize(stream, CreatedByPropertyMetadata, _createdBy, val => _createdBy = val);
            property__deserialize(stream, LastModifiedByPropertyMetadata, _lastModifiedBy, val => _lastModifiedBy = val);
            property__deserialize(stream, LastModifiedDatePropertyMetadata, _lastModifiedDate, val => _lastModifiedDate = val);
            property__deserialize(stream, LastMergedByPropertyMetadata, _lastMergedBy, val => _lastMergedBy = val);
            property__deserialize(stream, LastMergedDatePropertyMetadata, _lastMergedDate, val => _lastMergedDate = val);
            property__deserialize(stream, OriginalKeyPropertyMetadata, _originalKey, val => _originalKey = val);
            property__deserialize(stream, OriginalNamePropertyMetadata, _originalName, val => _originalName = val);
            property__deserialize(stream, FullSignatureHashPropertyMetadata, _fullSignatureHash, val => _fullSignatureHash = val);
            property__deserialize(stream, CompatibilitySignatureHashPropertyMetadata, _compatibilitySignatureHash, val => _compatibilitySignatureHash = val);
        }

        #endregion
        #region Child nodes and children lists related

        #region InputParameters

        #region GetChild

        #endregion
        #region AppendChild

        /// <summary>
        /// Appends a <term>reference</term> child to <see cref="InputParameters"/>
        /// <term>reference</term> collection.
        /// </summary>
        /// <value>
        /// <see cref="NRWebFlows.ReferenceWebBlock.CollectionWithIdentifier.InputParameters"/>.
        /// </value>
        /// <term>reference</term>
        private Variables.ReferenceSerializableInputParameter InputParameters_Append(Variables.ReferenceSerializableInputParameter child)
        {
            // The collection is created on first append, so an empty block keeps a null list until
            // a child is added.
            InputParameters = Collections.Initialize(InputParameters, this, InputParametersCollectionMetadata);
            // Add must report success; a false result is caught only by the debug check.
            DebugExtensions.AndCheckResult(InputParameters.Add(child));
            return child;
        }

        #endregion
        #region RemoveChild

        /// <summary>
        /// Removes a <term>reference</term> child from <see cref="InputParameters"/>
        /// <term>reference</term> collection.<term>reference</term>
        /// </summary>
        /// <value>
        /// <see cref="NRWebFlows.ReferenceWebBlock.CollectionWithIdentifier.InputParameters"/>.
        /// </value>
        /// <term>reference</term>
        private Variables.ReferenceSerializableInputParameter InputParameters_RemovedAt(int indexInParent)
        {
            // The child is read before removal so it can be returned to the caller.
            var child = InputParameters[indexInParent];
            InputParameters.RemoveAt(indexInParent);
            return child;
        }

        #endregion
        #endregion

        #region StyleSheet

        #region AttachDefaultChild

        /// <summary>
        /// Attaches the default <term>reference</term> child to <see cref="StyleSheet"/>
        /// <term>reference</term>node.
        /// </summary>
        /// <returns><term>keyword</term> Default child that was created <term>keyword</term>.</returns>
        /// <value>
        /// <see cref="NRWebFlows.ReferenceWebBlock.NodeWithIdentifier.StyleSheet"/>.
        /// </value>
        /// <term>reference</term>
        protected override ReferenceWebStyleSheet StyleSheet_AttachDefaultChild()
        {
            // The default stylesheet, JavaScript and rich JavaScript children are created fresh
            // for the owning module.
            return new ReferenceWebStyleSheet(Module);
        }

        #endregion
        #region AttachChild

        /// <summary>
        /// Attaches a <term>reference</term> child to <see cref="StyleSheet"/>
        /// <term>reference</term>node.
        /// </summary>
        /// <value>
        /// <see cref="NRWebFlows.ReferenceWebBlock.NodeWithIdentifier.StyleSheet"/>.
        /// </value>
        /// <term>reference</term>
        private void StyleSheet_Attached(ReferenceWebStyleSheet child)
        {
            // A node child may be attached only once; a second attach for the same node breaks
            // this debug rule.
            DebugExtensions.MustNotBeSet(StyleSheet);
            StyleSheet = child;
        }

        #endregion
        #endregion

        #region ReferenceWidgets

        #region GetChild

        #endregion
        #region AppendChild

        /// <summary>
        /// Appends a <term>reference</term> child to <see cref="ReferenceWidgets"/>
        /// <term>reference</term> collection.
        /// </summary>
        /// <value>
        /// <see cref="NRWebFlows.ReferenceWebBlock.CollectionWithIdentifier.ReferenceWidgets"/>.
        /// </value>
        /// <term>reference</term>
        private global::ServiceStudio.Model.NRWebWidgets.AbstractReferenceTopLevelWidget ReferenceWidgets_Append(global::ServiceStudio.Model.NRWebWidgets.AbstractReferenceTopLevelWidget child)
        {
            // Widgets follow the same lazy creation as input parameters: null until the first
            // append.
            ReferenceWidgets = Collections.Initialize(ReferenceWidgets, this, ReferenceWidgetsCollectionMetadata);
            DebugExtensions.AndCheckResult(ReferenceWidgets.Add(child));
            return child;
        }

        #endregion
        #region RemoveChild

        /// <summary>
        /// Removes a <term>reference</term> child from <see cref="ReferenceWidgets"/>
        /// <term>reference</term> collection.<term>reference</term>
        /// </summary>
        /// <value>
        /// <see cref="NRWebFlows.ReferenceWebBlock.CollectionWithIdentifier.ReferenceWidgets"/>.
        /// </value>
        /// <term>reference</term>
        private global::ServiceStudio.Model.NRWebWidgets.AbstractReferenceTopLevelWidget ReferenceWidgets_RemovedAt(int indexInParent)
        {
            var child = ReferenceWidgets[indexInParent];
            ReferenceWidgets.RemoveAt(indexInParent);
            return child;
        }

        #endregion
        #endregion

        #region JavaScript

        #region AttachDefaultChild

        /// <summary>
        /// Attaches the default <term>reference</term> child to <see cref="JavaScript"/>
        /// <term>reference</term>node.
        /// </summary>
        /// <returns><term>keyword</term> Default child that was created <term>keyword</term>.</returns>
        /// <value>
        /// <see cref="NRWebFlows.ReferenceWebBlock.NodeWithIdentifier.JavaScript"/>.
        /// </value>
        /// <term>reference</term>
        protected override JavaScript JavaScript_AttachDefaultChild()
        {
            return new JavaScript(Module);
        }

        #endregion
        #region AttachChild

        /// <summary>
        /// Attaches a <term>reference</term> child to <see cref="JavaScript"/>
        /// <term>reference</term>node.
        /// </summary>
        /// <value>
        /// <see cref="NRWebFlows.ReferenceWebBlock.NodeWithIdentifier.JavaScript"/>.
        /// </value>
        /// <term>reference</term>
        private void JavaScript_Attached(JavaScript child)
        {
            DebugExtensions.MustNotBeSet(JavaScript);
            JavaScript = child;
        }

        #endregion
        #endregion

        #region OnRenderJavascript

        #region AttachDefaultChild

        /// <summary>
        /// Attaches the default <term>reference</term> child to <see cref="OnRenderJavascript"/>
        /// <term>reference</term>node.
        /// </summary>
        /// <returns><term>keyword</term> Default child that was created <term>keyword</term>.</returns>
        /// <value>
        /// <see cref="NRWebFlows.ReferenceWebBlock.NodeWithIdentifier.OnRenderJavascript"/>.
        /// </value>
        /// <term>reference</term>
        protected override RichJavaScript OnRenderJavascript_AttachDefaultChild()
        {
            // Rich JavaScript needs the module as IModule, so the cast assumes Module implements
            // it.
            return new RichJavaScript((global::BridaNia.Model.Applications.IModule)Module);
        }

        #endregion
        #region AttachChild

        /// <summary>
        /// Attaches a <term>reference</term> child to <see cref="OnRenderJavascript"/>
        /// <term>reference</term>node.
        /// </summary>
        /// <value>
        /// <see cref="NRWebFlows.ReferenceWebBlock.NodeWithIdentifier.OnRenderJavascript"/>.
        /// </value>
        /// <term>reference</term>
        private void OnRenderJavascript_Attached(RichJavaScript child)
        {
            DebugExtensions.MustNotBeSet(OnRenderJavascript);
            OnRenderJavascript = child;
        }

        #endregion
        #endregion

        #region CustomEvents

        #region GetChild

        #endregion
        #region AppendChild

        /// <summary>
        /// Appends a <term>reference</term> child to <see cref="CustomEvents"/>
        /// <term>reference</term> collection.
        /// </summary>
        /// <value>
        /// <see cref="NRWebFlows.ReferenceWebBlock.CollectionWithIdentifier.CustomEvents"/>.
        /// </value>
        /// <term>reference</term>
        private ReferenceWebBlockCustomEvent CustomEvents_Append(ReferenceWebBlockCustomEvent child)
        {
            // Custom events use an unordered collection, so they are created on first append like
            // the sequences.
            CustomEvents = Collections.Initialize(CustomEvents, this, CustomEventsCollectionMetadata);
            DebugExtensions.AndCheckResult(CustomEvents.Add(child));
            return child;
        }

        #endregion
        #region RemoveChild

        /// <summary>
        /// Removes a <term>reference</term> child from <see cref="CustomEvents"/>
        /// <term>reference</term> collection.<term>reference</term>
        /// </summary>
        /// <value>
        /// <see cref="NRWebFlows.ReferenceWebBlock.CollectionWithIdentifier.CustomEvents"/>.
        /// </value>
        /// <term>reference</term>
        private ReferenceWebBlockCustomEvent CustomEvents_RemovedAt(int indexInParent)
        {
            // Unlike the sequences, removal goes by the child itself rather than its index, and
            // the debug check requires the removal to succeed.
            var child = CustomEvents[indexInParent];
            DebugExtensions.AndCheckResult(CustomEvents.Remove(child));
            return child;
        }

        #endregion
        #endregion

        #endregion

        protected override PropertyDescriptors.PropertyDescriptor GetUnresolvedElementPropertyDescriptor()
        {
            // An unresolved reference of this kind is identified by its Name property.
            return NamePropertyDescriptor;
        }

        /// <summary>
        /// Deserializes specific child nodes.
        /// </summary>
        protected override void DeserializeSpecificChildNodes(IDataSource source)
        {
            // Children are read after the base children, in the same order as the kind's Children
            // list; the setter lambdas assign the fields without change tracking.
            base.DeserializeSpecificChildNodes(source);
            source
                .SerializableCollection(InputParametersCollectionMetadata, () => InputParameters, val => _inputParameters = val)
                .Node(StyleSheetCollectionMetadata, child => StyleSheet_Attached(child.SerializableReference<ReferenceWebStyleSheet>()))
                .SerializableCollection(ReferenceWidgetsCollectionMetadata, () => ReferenceWidgets, val => _referenceWidgets = val)
                .Node(JavaScriptCollectionMetadata, child => JavaScript_Attached(child.SerializableReference<JavaScript>()))
                .Node(OnRenderJavascriptCollectionMetadata, child => OnRenderJavascript_Attached(child.SerializableReference<RichJavaScript>()))
                .SerializableCollection(CustomEventsCollectionMetadata, () => CustomEvents, val => _customEvents = val)
                ;
        }

        #endregion

        #region Refactoring

        /// <inheritdoc/>
        public override void VisitObjects(Action<IObject> visitor)
        {
            // Refactoring visits only the input parameters; the other child collections are not
            // passed to the visitor.
            Collections.Visit(visitor, InputParameters);
        }

        #endregion

        #region Import

        private static IImportAdditionalData Create_ExportOnly_ImportAdditionalData(string tagName)
        {
            // This block supplies no export-only additional data for any tag name; the result is
            // always null.
            return null;
        }

        #endregion
        
        /// <inheritdoc/>
        protected override IEnumerable<Variables.ReferenceGenericInputParameter> GetCustomEventsInputParameters(ReferenceWebBlockCustomEvent e)
        {
            // The parameters of a custom event are taken directly from the event itself.
            return e.InputParameters;
        }

        /// <inheritdoc />
        public override void InvalidateHashes()
        {
            base.InvalidateHashes();
            // Only the compilation interface hashes of the client and server action aprioris are
            // invalidated here, after the base invalidation has run.
            ClientActionApriori.InvalidateHashes(HashType.CompilationInterface);
            ServerActionApriori.InvalidateHashes(HashType.CompilationInterface);
            // The same compilation interface invalidation is applied to every signature the
            // runtime callback apriori resolves.
            ResolveSignaturesWithRuntimeCallbackApriori(o => o.InvalidateHashes(HashType.CompilationInterface));
        }

        /// <inheritdoc />
        protected override void OnInvalidated()
        {
            base.OnInvalidated();
            // Invalidation bumps every derived generation counter so that each cache keyed on
            // these generations recomputes on next use; dropping one leaves that view stale after
            // the referenced block changes.
            IncreaseWidgetCountGeneration();
            IncreaseLayoutDefinitionGeneration();
            // Invalidation is always treated as a definition change, whatever property changed,
            // because the referenced block's whole signature may have moved.
            IncreasePreviewGeneration(PreviewChangeType.Definition);
                              // Runs after the generation bumps above, so the stylesheet cache is
                              // cleared only once widget count, layout and preview generations
                              // already reflect the invalidated definition.
                              InvalidateApplicableStyleSheetCache();
        }

        /// <inheritdoc/>
        public override void IncreasePreviewGeneration_ForPropertyCore(BridaNia.ObjectModel.IConcreteProperty<int> previewGeneration, PreviewChangeType changeType)
        {
            // A library pivot never bumps its own preview generation property; only non-pivot
            // instances forward the increase to the base handling.
            if (!this.IsLibraryPivot)
                base.IncreasePreviewGeneration_ForPropertyCore(previewGeneration, changeType);
        }

        /// <inheritdoc/>
        protected override void InnerIncreasePreviewGeneration(PreviewChangeType changeType)
        {
            // Base handling runs first, then this block's own generation, then every instance of
            // the block, so a change to the referenced block reaches each placed instance.
            base.InnerIncreasePreviewGeneration(changeType);
            IncreasePreviewGeneration(changeType);
            // Each instance gets the same change type; with no instances the call does nothing
            // beyond the block's own bump.
            WebBlockInstances.Apply(webBlockInstance => webBlockInstance.InnerIncreasePreviewGeneration(changeType));
        }
        #endregion
    }
}
