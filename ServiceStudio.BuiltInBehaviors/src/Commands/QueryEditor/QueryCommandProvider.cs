/*
 * Builds the context-menu commands that add records, parameters and attributes to a query from the
 * folders of the query tree. GetCommands acts only on a folder whose parent is a query, and the
 * folder's exact name picks what gets suggested. Each command class keeps the chosen model object
 * in a readonly field. It shows that object's display name and icon, and on execution creates a
 * query record or order-by item for the query and returns CommandResult.Select of it. The
 * folder-targeted variants reach the query through target.Parent, so they depend on the parent
 * check that GetCommands makes before creating them.
 */
namespace ServiceStudio.Commands.QueryEditor
{
    using System.Linq;
    using System.Collections.Generic;

    using BridaNia.RuntimeCommon;

    using global::ServiceStudio.Model;
    using static global::ServiceStudio.Model.Variables;
    using static global::ServiceStudio.Model.Nodes;
    using global::ServiceStudio.Presenter;

    public sealed class QueryCommandProvider : AutoRegistryCommandProvider<QueryCommandProvider>
    {
        /// <summary>
        /// Caps each suggestion list after sorting: with 25 candidates, only the first 20 in sort
        /// order are offered.
        /// </summary>
        private const int MaximumNumberOfSuggestionsListed = 20;
        /// <summary>
        /// Tests the flag bit, so a value that combines ContextMenu with other bits also returns
        /// true.
        /// </summary>
        public override bool AppliesTo(InteractionType interactionType)
        {
            return (interactionType & InteractionType.ContextMenu) != 0;
        }

        /// <summary>
        /// Returns no commands unless the target is a folder under an AbstractQuery. The branches
        /// compare the folder name with exact literals, so a folder with any other name yields an
        /// empty list. The three literals differ, so at most one branch runs.
        /// </summary>
        protected override IEnumerable<ICommand> GetCommands(ICommandTarget target, IPresenter targetPresenter)
        {
            IFolder currentFolder = target as IFolder;
            if (currentFolder == null)
            {
                return Enumerable.Empty<ICommand>();
            }

            AbstractQuery abstractQuery = currentFolder.Parent as AbstractQuery;
            if (abstractQuery == null)
            {
                return Enumerable.Empty<ICommand>();
            }

            List<ICommand> result = new List<ICommand>();

            // Offers every user-visible, non-meta named record in the query's OwnerESpace, ordered
            // by the records' own comparison, whether or not the query already uses it.
            if (currentFolder.Name == "Output Entities / Structures")
            {
                AbstractNamedRecord[] namedRecords = abstractQuery.OwnerESpace.GetAllChildrenOfType<AbstractNamedRecord>().
                    Where(namedRecord => namedRecord.IsUserVisible && !namedRecord.IsMetaObject).
                    OrderBy(namedRecord => namedRecord).
                    Select(namedRecord => namedRecord).
                    ToArray();

                // Truncation happens after sorting, so the kept records are the first ones in sort
                // order.
                if(namedRecords.Length > MaximumNumberOfSuggestionsListed)
                {
                    namedRecords = namedRecords.Take(MaximumNumberOfSuggestionsListed).ToArray();
                }

                result.AddRange(namedRecords.Select(entity => new AddQueryRecordFromFolder(entity)));
            }

            if (currentFolder.Name == "Entities / Structures")
            {
                // The cast requires this folder's query to be a SimpleQuery; any other query kind
                // throws InvalidCastException here.
                SimpleQuery simpleQuery = (SimpleQuery) abstractQuery;

                // Entities already used by the query, with null records and non-entity records
                // dropped; a set so the Contains checks below are cheap.
                HashSet<AbstractEntity> queryEntities = simpleQuery.QueryRecords.Select(queryRecord => queryRecord.Record).Where(simpleRecord => simpleRecord != null).OfType<AbstractEntity>().LegacyToHashSet();
                // Entities that the query's entities point to through identifier-typed attributes;
                // the Parent of an EntityIdentifierType is the entity it identifies. Evaluated
                // lazily at the Concat below.
                IEnumerable<AbstractEntity> referedEntities = queryEntities.SelectMany(entity => entity.EntityAttributes).Select(attribute => attribute.AttributeType)
                        .OfType<EntityIdentifierType>().Select(identifierType => identifierType.Parent);

                // Entities whose identifier type is used as the type of a query parameter.
                HashSet<AbstractEntity> entitiesReferedByQueryParameters = simpleQuery.QueryParameters.Select(param => param.Type)
                        .OfType<EntityIdentifierType>().Select(identifierType => identifierType.Parent).LegacyToHashSet();

                // Entities in the OwnerESpace that have an identifier attribute pointing back at
                // one of the query's entities. Together with the set above, this suggests both
                // directions of each reference.
                IEnumerable<AbstractEntity> inverseEntities = abstractQuery.OwnerESpace.GetAllChildrenOfType<AbstractEntity>()
                    .Where(entity => entity.EntityAttributes.Select(attribute => attribute.AttributeType).
                    OfType<EntityIdentifierType>().Select(identifierType => identifierType.Parent).Where(ent => queryEntities.Contains(ent)).Any());


                // Same reverse lookup, made against the entities referenced by the parameters.
                IEnumerable<AbstractEntity> inverseParameterEntities = abstractQuery.OwnerESpace.GetAllChildrenOfType<AbstractEntity>()
                    .Where(entity => entity.EntityAttributes.Select(attribute => attribute.AttributeType).
                    OfType<EntityIdentifierType>().Select(identifierType => identifierType.Parent).Where(ent => entitiesReferedByQueryParameters.Contains(ent)).Any());


                // Joins the four sources; Distinct removes entities reached by more than one
                // route. For example, a query holding Order, where Order has CustomerId and
                // OrderLine has OrderId, suggests Customer and OrderLine. Order itself is listed
                // only if one of the four routes reaches it.
                AbstractEntity[] entities = referedEntities.Concat(entitiesReferedByQueryParameters).Concat(inverseEntities).Concat(inverseParameterEntities)
                    .Where(entity => entity.IsUserVisible && !entity.IsMetaObject).Distinct().OrderBy(entity => entity).Select(entity => entity).ToArray();

                // When nothing is related, for example on a query with no entity records or
                // parameters, this falls back to every visible entity so the menu still has
                // suggestions.
                if(entities.IsEmpty())
                {
                    entities = abstractQuery.OwnerESpace.GetAllChildrenOfType<AbstractEntity>()
                        .Where(entity => entity.IsUserVisible && !entity.IsMetaObject).OrderBy(entity => entity).Select(entity => entity).ToArray();
                }

                if (entities.Length > MaximumNumberOfSuggestionsListed)
                {
                    entities = entities.Take(MaximumNumberOfSuggestionsListed).ToArray();
                }

                result.AddRange(entities.Select(entity => new AddQueryRecordFromFolder(entity)));
            }

            if(currentFolder.Name == "Order By")
            {
                // Same SimpleQuery requirement as the branch above.
                SimpleQuery simpleQuery = (SimpleQuery) abstractQuery;

                // Offers Text-kind parameters that are typed and not yet in the order items. A
                // parameter with a null Type is filtered out before its kind is read.
                result.AddRange(simpleQuery.QueryParameters.Where(parameter => !HasOrderItem(simpleQuery, parameter) && parameter.Type != null &&
                 parameter.Type.AbstractTypeKind == AbstractConstantDBTypeKind<Model.BasicTypes.Text.Kind>.Instance).
                 OrderBy(parameter => parameter).Select(parameter => parameter).Select(parameter => new AddQueryOrderByParameterFromFolder(parameter)));

                // Walks the query's entity records in sorted order, so their attributes are
                // grouped record by record in the menu. Records with null or non-entity records
                // are skipped, which makes the cast below hold. No 20-item cap applies in this
                // branch.
                foreach (SimpleQueryRecord queryRecord in simpleQuery.QueryRecords.Where(rec => rec.Record != null && rec.Record is AbstractEntity).
                    OrderBy(rec => rec).Select(rec => rec))
                {
                    AbstractEntity entity = (AbstractEntity)queryRecord.Record;
                    // The duplicate check matches on record and attribute together, so an
                    // attribute already ordered under one record is still offered for another
                    // record of the same entity.
                    result.AddRange(entity.EntityAttributes.Where(entityAttribute => !HasOrderItem(simpleQuery, queryRecord, entityAttribute)).Select(entityAttribute => new AddQueryOrderByAttributeFromFolder(queryRecord, entityAttribute)));
                }

            }

            return result;
        }

        /// <summary>
        /// A null QueryOrderItems counts as empty, so a query without order items reports every
        /// parameter as not yet ordered.
        /// </summary>
        private static bool HasOrderItem(SimpleQuery query, AbstractQueryParameter param)
        {
            return (query.QueryOrderItems ?? Enumerable.Empty<AbstractQueryOrderItem>()).OfType<QueryOrderByParameter>().Any(orderItem => orderItem.Parameter == param);
        }

        /// <summary>
        /// True only when an attribute order item matches both the record and the attribute,
        /// compared with ==.
        /// </summary>
        private static bool HasOrderItem(SimpleQuery query, AbstractQueryRecord queryRec, AbstractEntityAttribute attr)
        {
            return (query.QueryOrderItems ?? Enumerable.Empty<AbstractQueryOrderItem>()).OfType<QueryOrderByAttribute>().
                                                                    Any(orderItem => orderItem.QueryRecord == queryRec && orderItem.Attribute == attr);
        }

        /// <summary>
        /// Picks the record class from the query kind: SimpleQuery gets a SimpleQueryRecord, and
        /// any other query is cast to AdvancedQuery, which throws for a kind that is neither. The
        /// result asks the UI to select the new record.
        /// </summary>
        private static CommandResult CreateQueryRecord(AbstractQuery query, AbstractNamedRecord recordObject)
        {
            SimpleQuery simpleQuery = query as SimpleQuery;
            AbstractQueryRecord queryRecord;
            if (simpleQuery == null)
            {
                queryRecord = new AdvancedQueryRecord((AdvancedQuery)query, recordObject);
            }
            else
            {
                queryRecord = new SimpleQueryRecord(simpleQuery, recordObject);
            }
            return CommandResult.Select(queryRecord);
        }

        [Command(InteractionType.QueryTreeContextMenu)]
        public sealed class AddQueryRecord : ParameterizedCommand<AbstractQuery>
        {
            private readonly AbstractNamedRecord recordObject;

            public AddQueryRecord(AbstractNamedRecord recordObject)
            {
                this.recordObject = recordObject;
            }

            protected override string GetDisplayName(AbstractQuery target, IPresenter targetPresenter)
            {
                // Each underscore is doubled in the label, so a record shown as Order_Line is
                // listed as "Add Order__Line".
                return "Add " + recordObject.DisplayName.Replace("_", "__");
            }

            protected override Icon GetIcon(AbstractQuery target, IPresenter targetPresenter)
            {
                return this.recordObject.Icon;
            }

            protected override CommandResult InnerExecute(AbstractQuery target)
            {
                return CreateQueryRecord(target, recordObject);
            }
        }

        [Command(InteractionType.ContextMenu)]
        public sealed class AddQueryRecordFromFolder : ParameterizedCommand<IFolder>
        {
            private readonly AbstractNamedRecord recordObject;

            public AddQueryRecordFromFolder(AbstractNamedRecord recordObject)
            {
                this.recordObject = recordObject;
            }

            protected override string GetDisplayName(IFolder target, IPresenter targetPresenter)
            {
                return "Add " + recordObject.DisplayName.Replace("_", "__");
            }

            protected override Icon GetIcon(IFolder target, IPresenter targetPresenter)
            {
                return this.recordObject.Icon;
            }

            protected override CommandResult InnerExecute(IFolder target)
            {
                // The folder's parent is cast without a check; GetCommands only creates this
                // command after confirming the parent is an AbstractQuery.
                return CreateQueryRecord((AbstractQuery)target.Parent, recordObject);
            }
        }

        [Command(InteractionType.ContextMenu)]
        public sealed class AddQueryOrderByParameter : ParameterizedCommand<SimpleQuery>
        {
            private readonly SimpleQueryParameter parameter;

            public AddQueryOrderByParameter(SimpleQueryParameter parameter)
            {
                this.parameter = parameter;
            }

            protected override string GetDisplayName(SimpleQuery target, IPresenter targetPresenter)
            {
                return "Add " + parameter.DisplayName.Replace("_", "__");
            }

            protected override Icon GetIcon(SimpleQuery target, IPresenter targetPresenter)
            {
                return this.parameter.Icon;
            }

            protected override CommandResult InnerExecute(SimpleQuery target)
            {
                return CommandResult.Select(new QueryOrderByParameter(target, parameter));
            }
        }

        [Command(InteractionType.ContextMenu)]
        public sealed class AddQueryOrderByParameterFromFolder : ParameterizedCommand<IFolder>
        {
            private readonly SimpleQueryParameter parameter;

            public AddQueryOrderByParameterFromFolder(SimpleQueryParameter parameter)
            {
                this.parameter = parameter;
            }

            protected override string GetDisplayName(IFolder target, IPresenter targetPresenter)
            {
                return "Add " + parameter.DisplayName.Replace("_", "__");
            }

            protected override Icon GetIcon(IFolder target, IPresenter targetPresenter)
            {
                return this.parameter.Icon;
            }

            protected override CommandResult InnerExecute(IFolder target)
            {
                // The folder's parent must be a SimpleQuery; the Order By branch casts it the same
                // way before creating this command.
                return CommandResult.Select(new QueryOrderByParameter((SimpleQuery)target.Parent, parameter));
            }
        }

        [Command(InteractionType.ContextMenu)]
        public sealed class AddQueryOrderByAttribute : ParameterizedCommand<SimpleQuery>
        {
            private readonly SimpleQueryRecord queryRecord;
            private readonly AbstractEntityAttribute attribute;

            public AddQueryOrderByAttribute(SimpleQueryRecord queryRecord, AbstractEntityAttribute attribute)
            {
                this.queryRecord = queryRecord;
                this.attribute = attribute;
            }

            protected override string GetDisplayName(SimpleQuery target, IPresenter targetPresenter)
            {
                return attribute.DisplayName.Replace("_", "__");
            }

            protected override Icon GetIcon(SimpleQuery target, IPresenter targetPresenter)
            {
                return this.attribute.Icon;
            }

            protected override string GetParentDisplayName(SimpleQuery target, IPresenter targetPresenter)
            {
                return "Add " + queryRecord.DisplayName.Replace("_", "__");
            }

            protected override Icon GetParentIcon(SimpleQuery target, IPresenter targetPresenter)
            {
                return this.queryRecord.Icon;
            }

            protected override CommandResult InnerExecute(SimpleQuery target, IPresenter targetPresenter)
            {
                // Rewrites the current command description by putting the parent label in front,
                // so the recorded action names the record as well as the attribute. The
                // description is read before the new item is created.
                Command.ChangeCurrentCommandDescription(targetPresenter.Aggregator, GetParentDisplayName(target, targetPresenter) + " " + Command.GetCurrentCommandDescription(targetPresenter.Aggregator));
                // Attribute is set through the initializer after the constructor, which receives
                // only the query and the record.
                return CommandResult.Select(new QueryOrderByAttribute(target, queryRecord) { Attribute = attribute });
            }
        }

        [Command(InteractionType.ContextMenu)]
        public sealed class AddQueryOrderByAttributeFromFolder : ParameterizedCommand<IFolder>
        {
            private readonly SimpleQueryRecord queryRecord;
            private readonly AbstractEntityAttribute attribute;

            public AddQueryOrderByAttributeFromFolder(SimpleQueryRecord queryRecord, AbstractEntityAttribute attribute)
            {
                this.queryRecord = queryRecord;
                this.attribute = attribute;
            }

            protected override string GetDisplayName(IFolder target, IPresenter targetPresenter)
            {
                return attribute.DisplayName.Replace("_", "__");
            }

            protected override Icon GetIcon(IFolder target, IPresenter targetPresenter)
            {
                return this.attribute.Icon;
            }

            protected override string GetParentDisplayName(IFolder target, IPresenter targetPresenter)
            {
                return "Add " + queryRecord.DisplayName.Replace("_", "__");
            }

            protected override Icon GetParentIcon(IFolder target, IPresenter targetPresenter)
            {
                return this.queryRecord.Icon;
            }

            protected override CommandResult InnerExecute(IFolder target, IPresenter targetPresenter)
            {
                // Same description prefixing as in AddQueryOrderByAttribute, using this class's
                // parent label.
                Command.ChangeCurrentCommandDescription(targetPresenter.Aggregator, GetParentDisplayName(target, targetPresenter) + " " + Command.GetCurrentCommandDescription(targetPresenter.Aggregator));
                // The folder's parent is cast to SimpleQuery, as in the Order By branch that
                // created this command.
                return CommandResult.Select(new QueryOrderByAttribute((SimpleQuery)target.Parent, queryRecord) { Attribute = attribute });
            }
        }
    }
}
