/*
 * Merges a matched foreign QueueInteractiveSMS node into this local node and then raises update
 * events for the merged properties. MergeRegularProperties copies the previous value, Name,
 * InteractiveSMS, CustomName and CustomNameIsSuffix from Match.ForeignObject.
 * MergeExpressionsAndSQLExpressions does the same for the MSISDN expression. For every property
 * the Match says to skip, the metadata goes into the caller's skippedProperties set instead of
 * being copied. CallEventsForMergedProperties then raises OnPropertyUpdate for each property its
 * wasSet callback reports. ApplyToTextResources passes a text-resource visitor on to the MSISDN
 * expression.
 */
using System;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using ServiceStudio.Expressions;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;


namespace ServiceStudio.Model
{
    #region Namespace: Nodes

    public static partial class Nodes
    {
        #region Class: QueueInteractiveSMS

        partial class QueueInteractiveSMS
        {
            #region Public methods

            /// <summary>
            /// The base call handles inherited properties first; then each of the six properties
            /// here gets exactly one OnPropertyUpdate, and only when wasSet returns true for its
            /// metadata.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(NamePropertyMetadata))
                {
                    OnPropertyUpdate(NamePropertyMetadata);
                }

                // MSISDN
                if (wasSet(MSISDNPropertyMetadata))
                {
                    OnPropertyUpdate(MSISDNPropertyMetadata);
                }

                if (wasSet(InteractiveSMSPropertyMetadata))
                {
                    OnPropertyUpdate(InteractiveSMSPropertyMetadata);
                }

                if (wasSet(PreviousInteractiveSMSValuePropertyMetadata))
                {
                    OnPropertyUpdate(PreviousInteractiveSMSValuePropertyMetadata);
                }

                if (wasSet(CustomNamePropertyMetadata))
                {
                    OnPropertyUpdate(CustomNamePropertyMetadata);
                }

                if (wasSet(CustomNameIsSuffixPropertyMetadata))
                {
                    OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
                }
            }

            #endregion Public methods

            #region Internal methods

            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                // A plain cast, so a foreign object of any other type throws InvalidCastException
                // instead of merging partially.
                QueueInteractiveSMS node = (QueueInteractiveSMS)Match.ForeignObject;

                // The previous value is merged before InteractiveSMS, so a PreviousValue created
                // further down for an unresolved reference overwrites the one copied here.
                if (MergeExtensions.SkipProperty(Match, PreviousInteractiveSMSValuePropertyMetadata))
                {
                    skippedProperties.Add(PreviousInteractiveSMSValuePropertyMetadata);
                }
                else
                {
                    SetPreviousInteractiveSMSValue(node.PreviousInteractiveSMSValue, SetReason.Merge);
                }

                if (MergeExtensions.SkipProperty(Match, NamePropertyMetadata))
                {
                    skippedProperties.Add(NamePropertyMetadata);
                }
                else
                {
                    SetName(node.Name, SetReason.Merge);
                }

                if (MergeExtensions.SkipProperty(Match, InteractiveSMSPropertyMetadata))
                {
                    skippedProperties.Add(InteractiveSMSPropertyMetadata);
                }
                else
                {
                    // The foreign reference is translated to its local counterpart through
                    // MatchTree; a local counterpart that is a zombie is treated as if no
                    // counterpart existed.
                    InteractiveSMS localValue = node.InteractiveSMS == null ? null : (InteractiveSMS)MatchTree.ForeignToLocal(node.InteractiveSMS);
                    if (localValue != null && localValue.IsZombie)
                    {
                        localValue = null;
                    }

                    // The foreign node pointed at something with no live local match, so the
                    // foreign object is kept as a PreviousValue; InnerRefreshState later tries to
                    // resolve it or registers it as a named reference.
                    if (localValue == null && node.InteractiveSMS != null)
                    {
                        PreviousInteractiveSMSValue = new PreviousValue(this, node.InteractiveSMS);
                    }

                    SetInteractiveSMS(localValue, SetReason.Merge);
                }

                if (MergeExtensions.SkipProperty(Match, CustomNamePropertyMetadata))
                {
                    skippedProperties.Add(CustomNamePropertyMetadata);
                }
                else
                {
                    SetCustomName(node.CustomName, SetReason.Merge);
                }

                if (MergeExtensions.SkipProperty(Match, CustomNameIsSuffixPropertyMetadata))
                {
                    skippedProperties.Add(CustomNameIsSuffixPropertyMetadata);
                }
                else
                {
                    SetCustomNameIsSuffix(node.CustomNameIsSuffix, SetReason.Merge);
                }
            }

            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                QueueInteractiveSMS node = (QueueInteractiveSMS)Match.ForeignObject;

                // MSISDN
                if (MergeExtensions.SkipProperty(Match, MSISDNPropertyMetadata, node?.MSISDN))
                {
                    skippedProperties.Add(MSISDNPropertyMetadata);
                }
                else
                {
                    // The expression is set through its descriptor with a mapper that turns every
                    // foreign object it reaches into the matching local one.
                    AbstractExpression.SetExpression(this, MSISDNPropertyDescriptor, node.MSISDN, obj => MatchTree.ForeignToLocal(obj));
                    if (node.MSISDN != null)
                    {
                        // The foreign expression's Match is reused and its LocalObject is pointed
                        // at the expression just set on this node, so that match pairs the foreign
                        // MSISDN with this local copy.
                        MSISDN.Match = node.MSISDN.Match;
                        MSISDN.Match.LocalObject = MSISDN;
                    }
                }
            }

            internal override void ApplyToTextResources(VisitTextResource action)
            {
                base.ApplyToTextResources(action);

                // MSISDN
                if (MSISDN != null)
                {
                    // MSISDN's text is only visited when this kind reports translation resources
                    // for the "MSISDN" property with the current expression.
                    if (AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "MSISDN", MSISDN))
                    {
                        MSISDN.ApplyToTextResources(action);
                    }
                }
            }

            #endregion Internal methods
        }

        #endregion Class: QueueInteractiveSMS
    }

    #endregion Namespace: Nodes
}
