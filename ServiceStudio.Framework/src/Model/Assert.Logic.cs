/*
 * Models a test assertion that holds one Condition expression on top of the label inherited from
 * AbstractAssert. The public and key-based constructors run OnAfterInit under the write lock,
 * while the undo constructor reads the condition straight into its field. The condition can be
 * persisted as an attribute or as a child element: the attribute and child load and save methods
 * check the same element test so that each path handles one of the two cases. The merge methods
 * copy the foreign condition and raise its update, and the property-descriptor lists are built
 * lazily and shared across instances.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using static ServiceStudio.Undo.Operations;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class TestNodes
    {
        #region Assert

        public sealed partial class Assert : AbstractAssert
        {
            /// <summary>
            /// Static cache shared by every Assert, filled on first read of
            /// SpecificPropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Per-instance list of inherited descriptors, but it is only consumed while the static
            /// propertyCollection is still null, so only the first instance's list ends up in the
            /// shared collection.
            /// </summary>
            private List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Static combined list (inherited first, then specific), built once inside the lock in
            /// PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            public Assert(IParent<AbstractNode> parent) : base(parent)
            {
                // The finally block releases the write lock even if OnAfterInit throws.
                EnterWriteLock();
                try
                {
                    // the OnAfterInit needs to be inside the lock to prevent data races during loading file
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Key-only constructor: unlike the other constructors it takes no lock and does not
            /// run OnAfterInit.
            /// </summary>
            Assert(ObjectKey key) : base(key)
            {
            }

            [ModelAPIConstructor]
            internal Assert(IParent<AbstractNode> parent, ObjectKey key) : base(parent, key)
            {
                EnterWriteLock();
                try
                {
                    // the OnAfterInit needs to be inside the lock to prevent data races during loading file
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// The condition is read right after the base constructor has consumed its fields,
            /// matching the order in which Serialize writes them; the field is assigned directly,
            /// so no property-update event is raised.
            /// </summary>
            public Assert(IUndoDeserializer reader) : base(reader)
            {
                reader.Read(out _condition);
            }

            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

                if (writer.ShouldSerialize(ConditionPropertyMetadata))
                {
                    writer.Write(_condition);
                }
            }

            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                // When the condition is stored as an element, InnerLoadChildren loads it instead;
                // otherwise the attribute string is applied through SetCondition, deferred by
                // ExecuteDuringLoadOrImport.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(() =>
                    {
                        SetCondition(loader.GetString(ConditionPropertyMetadata));
                    });
                }
            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                // Mirrors SaveChildren: the attribute is written only when the element form is not
                // used, so the condition is saved at most once.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata) && saver.ShouldSave(this, ConditionPropertyMetadata))
                {
                    saver.AddAttribute(ConditionPropertyMetadata, _condition);
                }
            }

            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

                if (loader.LoadExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata))
                {
                    loader.LoadChildren(this, ConditionPropertyDescriptor.CollectionIndex);
                }
            }

            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                if (saver.SaveExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata) && saver.ShouldSave(this, ConditionPropertyMetadata))
                {
                    saver.SaveChild(ConditionPropertyMetadata, ConditionPropertyDescriptor.CollectionIndex, Condition);
                }
            }
            #region Merge Support

            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                // Raises the update only for the condition, and only if the merge actually set it.
                if (wasSet(ConditionPropertyMetadata)) { OnPropertyUpdate(ConditionPropertyMetadata); }
            }

            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);

                Assert fAssert = (Assert)Match.ForeignObject;
                // A skipped property is recorded for the caller and ends the merge of this
                // expression.
                if (Match.SkipProperty(ConditionPropertyMetadata, fAssert?.Condition)) { skippedProperties.Add(ConditionPropertyMetadata); return; }
                // Copies the foreign condition into this node, resolving references through
                // MatchTree.ForeignToLocal.
                AbstractExpression.SetExpression(this, ConditionPropertyDescriptor, fAssert.Condition, MatchTree.ForeignToLocal);
                // The local condition reuses the foreign condition's Match and becomes its
                // LocalObject, so the match now points at the newly set local expression.
                if (fAssert.Condition != null) { Condition.Match = fAssert.Condition.Match; Condition.Match.LocalObject = Condition; }
            }
            #endregion

            #region localization resources
            internal override void ApplyToTextResources(VisitTextResource action)
            {
                base.ApplyToTextResources(action);

                // Condition resources are visited only when the kind reports translation resources
                // for the "Condition" property.
                if (Condition != null && this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "Condition", this.Condition))
                {
                    Condition.ApplyToTextResources(action);
                }
            }
            #endregion

            #region Scope
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new AssertScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new AssertScopeCache(this);
            }

            #endregion

            #region Properties

            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Lazy initialisation without a lock, unlike PropertyCollection.
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            ConditionPropertyDescriptor
                        };
                    }

                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object serialises every instance that tries to build the
                    // shared static list.
                    lock (typeof(Assert))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>
                            {
                                TestNodes.AbstractAssert.LabelPropertyDescriptor
                            };
                        }

                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(this.inheritedProperties);
                            propertyCollection.AddRange(this.SpecificPropertyCollection);
                            // Runs once, after Label and Condition are added, and may reorder the
                            // shared list.
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            #endregion

            #region Modelling utilities

            private AbstractObject ForeignToLocal(AbstractObject obj)
            {
                return MatchTree.ForeignToLocal(obj);
            }

            #endregion

        }

        #endregion

    }
}
