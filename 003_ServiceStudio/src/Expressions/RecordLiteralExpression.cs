using BridaNia.ObjectKeys;
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model;
using ServiceStudio.Model.EntityActions;
using ServiceStudio.Model.GenericTypes;
using ServiceStudio.Model.Nodes;
using ServiceStudio.Scope;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Merge;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using C5;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.Expressions
{
    public sealed partial class RecordLiteralExpression : AbstractObjectExpression, IDropTarget, ICustomCommandTarget
    {
        /// <summary>
        /// Starts with an empty field sequence; fields are only created once the expression type is
        /// known and HandleTypeChange runs.
        /// </summary>
        public RecordLiteralExpression(AbstractObject parent, IExpressionPropertyDescriptor associatedProperty)
            : base(parent, associatedProperty)
        {
            _fields = Collections.EmptySequence<RecordLiteralField>();
        }

        /// <summary>
        /// Renders as "{ a, b }". Fields without a value and unused fields are left out, so an
        /// empty literal gives "{  }".
        /// </summary>
        public override string GetText()
        {
            return "{ " + Fields.Where(f => f.Value != null && !f.IsUnused).Select(f => f.ToString()).StrCat(", ") + " }";
        }

        /// <summary>
        /// The base call runs first so that HandleTypeChange sees the new ExpressionType when it
        /// rebuilds the fields.
        /// </summary>
        public override void UpdateExpressionType(bool typeMayHaveChangedInternally = false)
        {
            base.UpdateExpressionType(typeMayHaveChangedInternally);
            HandleTypeChange();
        }

        /// <summary>
        /// True only for the entity's identifier when it is auto-numbered and this literal sits
        /// under a CreateEntity action. That value is generated, so the literal must not supply a
        /// field for it.
        /// </summary>
        bool IgnoreAttribute(AbstractAttribute attr)
        {
            CreateEntity createEntity = this.FindParent<AbstractExecuteAction>()?.Action as CreateEntity;
            AbstractEntity entity = createEntity?.Parent;

            AbstractEntityAttribute entityAutoNumberIdentifier = entity?.GetIdentifier() as AbstractEntityAttribute;

            // With no CreateEntity ancestor, or an entity without an attribute identifier, every
            // attribute is kept.
            if (entityAutoNumberIdentifier == null) return false;

            if (entityAutoNumberIdentifier == attr)
            {
                if (entityAutoNumberIdentifier.IsAutoNumber == BridaNia.Model.Implementation.Enumerations.AutoNumber.Yes) return true;
            }

            return false;
        }

        /// <summary>
        /// Rebuilds the fields to match the record type. Each included attribute gets exactly one
        /// field, in attribute order, followed by unused fields sorted by their previous name.
        /// </summary>
        protected override void HandleTypeChange()
        {
            // A null type means it is not resolved yet. Generic record types have no concrete
            // attributes to align with, so the fields are left as they are.
            if (ExpressionType == null) return;
            if (ExpressionType is RecordGenericType) return;

            AbstractRecord record = ExpressionType as AbstractRecord;
            if (record == null)
            {
                // Any other non-record type makes a record literal meaningless, so the whole
                // expression is removed.
                Delete();
                return;
            }
            // ToArray takes a snapshot because HandleRecordTypeChange may change the collection
            // while it is being enumerated.
            Fields.ToArray().Apply(f => f.HandleRecordTypeChange());

            var fieldsByAttribute = SafeGetFieldsByAttribute();

            var newAttributes = record.GetAttributes();
            var (attributesToIgnore, attributesToIncludeInOrder) = FilterAttributes(newAttributes);

            // Fields must exist for every included attribute before the reorder below, because the
            // new order indexes fieldsByAttribute by those attributes.
            UpdateFields(fieldsByAttribute, attributesToIncludeInOrder);
            // Runs after UpdateFields, which never creates fields for ignored attributes. Any
            // field an ignored attribute already had is deleted here.
            DeleteIgnoredFields(fieldsByAttribute, attributesToIgnore);

            var attributesToIncludeInOrder2 = attributesToIncludeInOrder;
            // remove the deleted attributes
            Fields.Where(f => f.IsUnused && f.Value == null).ToArray().Apply(f => f.Delete());
            var unusedFields = Fields.Where(f => f.IsUnused).OrderBy(f => f.PreviousAttributeValue.PreviousName);
            // Each lookup is guaranteed to succeed, because UpdateFields added a field for every
            // attribute in this list.
            var newOrder = attributesToIncludeInOrder2.Select(attr => fieldsByAttribute[attr]).Concat(unusedFields);
            Fields.SetOrderTo(newOrder);
        }

        /// <summary>
        /// Maps attributes to fields. If two fields share an attribute, ToDictionary throws. The
        /// error is then handled silently, and one field per attribute is kept.
        /// </summary>
        Dictionary<AbstractAttribute, RecordLiteralField> SafeGetFieldsByAttribute()
        {
            var fieldsWithoutNullAttributes = Fields.Where(f => f.Attribute != null);

            return Safe.Function(() =>
                            {
                                return fieldsWithoutNullAttributes.ToDictionary(
                                    f => f.Attribute,
                                    f => f);
                            })
                            .OnError(_ => HandleDuplicatedFieldsOrAttributes())
                            .ExecuteWithSilentErrorHandling("HandleTypeChange - ToDictionary");

            Dictionary<AbstractAttribute, RecordLiteralField> HandleDuplicatedFieldsOrAttributes()
            {
                // For each attribute, a field that has a value is preferred. For example, of the
                // fields {A: null, A: 5}, the one holding 5 is kept.
                var filteredFields = fieldsWithoutNullAttributes.GroupBy(f => f.Attribute)
                    .Select(g => g.OrderByDescending(f => f.Value != null).First())
                    .ToList();

                // When we're here, we guaranteed that there are duplicated attributes
                // and fields pointing to the same attribute. It is very likely that the
                // fields that don't have values set are the ones that cause the problem,
                // so removing them for now. We need to test this case with a field having
                // a value set (fieldsWithoutNullAttributes.Except(filteredFields).Any(f => f.Value != null)
                // is false)
                fieldsWithoutNullAttributes.Except(filteredFields).ToArray().Apply(f => { f?.ReplaceReferences(f.Attribute, null); });

                return filteredFields.ToDictionary(f => f.Attribute, f => f);
            }
        }

        (HashSet<AbstractAttribute> ignoreAttributes, List<AbstractAttribute> includeInOrder) FilterAttributes(IEnumerable<AbstractAttribute> attributes)
        {
            var ignoreAttributes = new HashSet<AbstractAttribute>();
            var includeInOrder = new List<AbstractAttribute>();

            // Attribute order is preserved in includeInOrder; it sets the final field order.
            foreach (AbstractAttribute attr in attributes)
            {
                if (IgnoreAttribute(attr))
                    ignoreAttributes.Add(attr);

                else
                    includeInOrder.Add(attr);
            }

            return (ignoreAttributes, includeInOrder);
        }

        void UpdateFields(Dictionary<AbstractAttribute, RecordLiteralField> fieldsByAttribute, IEnumerable<AbstractAttribute> includedAttributes)
        {
            foreach (AbstractAttribute attr in includedAttributes)
            {
                // RecordLiteralField of AbstractAttribute 'attr'
                RecordLiteralField field;
                if (fieldsByAttribute.TryGetValue(attr, out field))
                {
                    // Existing values are re-typed because the attribute's type may have changed
                    // with the record.
                    field.Value?.UpdateExpressionType();
                }
                else
                {
                    field = CreateRecordLiteralField(this, attr);
                    // Adding to the shared dictionary makes the new field available to the
                    // ordering step in HandleTypeChange.
                    fieldsByAttribute.Add(attr, field);
                }
            }
        }

        void DeleteIgnoredFields(Dictionary<AbstractAttribute, RecordLiteralField> fieldsByAttribute, HashSet<AbstractAttribute> ignoredAttributes)
        {
            foreach (AbstractAttribute attr in ignoredAttributes)
            {
                RecordLiteralField field;
                if (fieldsByAttribute.TryGetValue(attr, out field))
                {
                    field.Delete();
                }
            }
        }

        public override bool ContainsReferenceToObject(AbstractObject obj)
        {
            return Fields.Any(f => f.ContainsReferenceToObject(obj));
        }

        /// <summary>
        /// Produces atoms for the merge diff: "{", then "name:" followed by the value's atoms for
        /// each field, with "," between fields, then "}". Unused fields fall back to their previous
        /// name. Unlike GetText, fields without a value are included here.
        /// </summary>
        protected override IEnumerable<LCSAtom> InnerGetAtoms(LCSStringMinimumDetailLevel detailLevel)
        {
            yield return new LCSAtom("{", '{');
            for (int i = 0; i < Fields.Count; i++)
            {
                if (i != 0)
                {
                    yield return new LCSAtom(",", ',');
                }
                var field = Fields[i];
                if (field.Attribute != null)
                    yield return new LCSAtom(field.Attribute.DisplayName, field.Attribute);
                else
                    yield return new LCSAtom(field.PreviousAttributeValue.PreviousName, field.PreviousAttributeValue.PreviousName);
                yield return new LCSAtom(":", ':');
                if (field.Value != null)
                {
                    foreach (var val in field.Value.GetAtoms(detailLevel))
                    {
                        yield return val;
                    }
                }
            }
            yield return new LCSAtom("}", '}');
        }

        public override IEnumerable<ParsedExpression> GetParsedExpressions()
        {
            return Fields.SelectMany(f => f.GetParsedExpressions());
        }
    }
}
