/*
 * Pairs the local, foreign and base values of one object-valued property of a matched model object
 * for the merge. Each value is read through the stored property descriptor from that source's
 * owner object. GetValue is the hub: display text, string form, equality and dependency collection
 * all build on it. When the match is not forced, a foreign value that is a model object is mapped
 * to its local counterpart. Diff decisions come from the property's metadata, looked up on the
 * local owner, else the foreign one, else the base one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Merge
{
    /// <summary>
    /// Concrete property pair for properties whose value are other objects, e.g., a field whose value is a data type. 
    /// </summary>
    /// <remarks>
    /// This class implements the factory interface, by exposing a static method that might return a concrete instance of this type, depending on the type of the property described by the given property descriptor.
    /// </remarks>
    public class ObjectPropertyPair : PropertyPair
    {
        public override PropertyDescriptor Property => property;

        private readonly PropertyDescriptor property;

        /// <summary>
        /// The label is the descriptor's display name for the matched object, falling back to its
        /// plain name when that is null.
        /// </summary>
        public ObjectPropertyPair(Match match, PropertyDescriptor prop) : base(match, prop.GetDisplayName(match.AnyObject) ?? prop.Name)
        {
            property = prop;
        }

        /// <summary>
        /// Collects the matches the foreign value refers to, so they can be merged along with this
        /// pair; the HashSet drops duplicates.
        /// </summary>
        public override IEnumerable<Match> GetDependencies()
        {
            var ret = new HashSet<Match>();

            var value = GetValue(MergeSource.Foreign) as AbstractObject;
            var sqlExpression = value as SQLExpressions.AbstractSQLExpression;
            var javascriptExpression = value as JavascriptExpressions.JavascriptExpression;
            var expression = value as Expressions.ParsedExpression;
            var lightweightExpression = value as LightweightExpressions.LightweightExpression;
            // This SQL check stands apart from the if/else chain below. The chain's last branch
            // excludes SQL expressions, so an SQL value contributes only the objects it refers to,
            // not its own match.
            if (sqlExpression != null)
            {
                ret.AddRange(sqlExpression.ReferedObjects.Select(obj => obj.Match));
            }

            // An expression value adds the objects it refers to rather than itself; the
            // JavaScript, lightweight and parsed cases are checked in that order and only the
            // first that applies is used.
            if (javascriptExpression != null)
            {
                ret.AddRange(javascriptExpression.ReferedObjects.Select(obj => obj.Match));
            }
            else if (lightweightExpression != null)
            {
                ret.AddRange(lightweightExpression.ReferedObjects.Select(obj => obj.Match));
            }
            else if (expression != null)
            {
                ret.AddRange(expression.ReferedObjects.Select(obj => obj.Match));
            }
            else if (value != null && sqlExpression == null)
            {
                // Any other object value is itself a dependency, plus what it is built from: an
                // anonymous structure's list type, and the named records an anonymous type uses.
                ret.Add(value.Match);

                if (value is AnonymousStructure structure)
                {
                    ret.Add(structure.ListType.Match);
                }

                if (GetValue(MergeSource.Foreign) is IAnonymousType and AbstractType anonymousStructure)
                {
                    ret.AddRange(anonymousStructure.GetNamedRecordsInUse().Select(rec => rec.Match));
                }
                
                // the property of type may not be the only way to get the (possible) new type
                // for example, a join pair will not have property at all, but its type property
                if (GetOwnerObject(MergeSource.Foreign) is IObjectWithTypeProperty relationshipEnd && relationshipEnd.Type != null)
                {
                    ret.Add(relationshipEnd.Type.Match);
                }
            }
            return ret;
        }

        /// <summary>
        /// Hands the search on to the foreign value's match, sharing the caller's visited and
        /// result sets; a null or non-object value adds nothing.
        /// </summary>
        internal override void GetForeignDependencies(HashSet<Match> visited, HashSet<Match> foreignDependencies)
        {
            var value = GetValue(MergeSource.Foreign) as AbstractObject;
            if (value != null)
            {
                value.Match.GetForeignDependencies(visited, foreignDependencies, true);
            }
        }

        /// <summary>
        /// Returns null when the source has no owner object, for example when the object exists on
        /// only one side.
        /// </summary>
        internal override object GetValue(MergeSource source)
        {
            var owner = GetOwnerObject(source);
            if (owner == null)
            {
                return null;
            }
            
            var value = property.GetValue(owner);
            // An empty string is turned into null, so "" on one side and an unset value on the
            // other count as the same value.
            if (value != null && value.Equals(""))
            {
                value = null;
            }

            // Forced matches keep the raw foreign value. Otherwise a foreign object is swapped for
            // its alternate local object when one exists, so it compares against local references;
            // when none exists, the foreign object is kept.
            if (!Match.IsForcedMatch && source == MergeSource.Foreign)
            {
                var valueObject = value as AbstractObject;
                if (valueObject != null)
                {
                    var localValue = MatchTree.ForeignToAlternateLocal(valueObject);
                
                    if (localValue != null)
                    {
                        value = localValue;
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Null stays null, model objects show their DisplayName, and anything else uses ToString.
        /// </summary>
        internal override string GetDisplayValue(MergeSource source)
        {
            var val = GetValue(source);
            if (val == null)
            {
                return null;
            }

            if (val is AbstractObject obj)
            {
                return obj.DisplayName;
            }
            return val.ToString();
        }

        /// <summary>
        /// Uses the normalized or remapped value, formatted against the owner object of the same
        /// source.
        /// </summary>
        internal override string GetStringRepresentation(MergeSource source)
        {
            var value = GetValue(source);
            return property.GetStringRepresentationWithoutExtraInfo(GetOwnerObject(source), value);
        }

        /// <summary>
        /// Only when either value is not an IPropertyObject can the synthesized-name rule apply;
        /// other cases, and name properties without custom name pairs, fall through to the base
        /// comparison.
        /// </summary>
        internal override bool IsEqualFor(MergeSource source1, MergeSource source2)
        {
            var value1 = GetValue(source1);
            var value2 = GetValue(source2);

            if (!(value1 is IPropertyObject value1PropObject) || !(value2 is IPropertyObject value2PropObject))
            {
                if (property.IsSynthesized)
                {
                    var owner = GetOwnerObject(MergeSource.Local) ?? GetOwnerObject(MergeSource.Foreign) ?? GetOwnerObject(MergeSource.Base);
                    var meta = property.MetadataGetter(owner);
                    
                    //look for custom name override properties
                    if (meta.IsNameProperty)
                    {
                        // For a synthesized name property, equality is decided by the CustomName
                        // and CustomNameIsSuffix pairs of the same match: they must all be equal
                        // between the two sources.
                        var customNameProps = Match.Properties.Where(propPair =>
                            propPair.Property != null && 
                            (propPair.Property.Name == "CustomName" || 
                             propPair.Property.Name == "CustomNameIsSuffix"));

                        if (!customNameProps.IsEmpty())
                        {
                            return customNameProps.All(propPair => propPair.IsEqualFor(source1, source2));
                        }
                    }
                }
            }
            
            return base.IsEqualFor(source1, source2);
        }

        /// <summary>
        /// Merge-unit flags come straight from the match that owns this pair.
        /// </summary>
        public override bool IsMergeUnit => Match.IsMergeUnit;
        public override bool IsHiddenMergeUnit => Match.IsHiddenMergeUnit;
        public override bool IsReferenceMergeUnit => Match.IsReferenceMergeUnit;

        /// <summary>
        /// Metadata that says ignore always wins. Synthesized properties are ignored too, with one
        /// exception: a name property is kept when custom name pairs exist and the local and
        /// foreign values differ.
        /// </summary>
        public override bool IgnoreForDiff
        {
            get
            {
                var owner = GetOwnerObject(MergeSource.Local) ?? GetOwnerObject(MergeSource.Foreign) ?? GetOwnerObject(MergeSource.Base);
                var meta = property.MetadataGetter(owner);
                if (meta.IgnoreForDiff)
                {
                    return true;
                }
                
                if (property.IsSynthesized)
                {
                    //name changes should be included if they are accompanied by a change to the CustomName/CustomNameIsSuffix overrides
                    if (meta.IsNameProperty)
                    {
                        var anyCustomName = Match.Properties.Any(propPair =>
                            propPair.Property != null && 
                            (propPair.Property.Name == "CustomName" || 
                             propPair.Property.Name == "CustomNameIsSuffix"));

                        if (anyCustomName && LocalValue != ForeignValue)
                        {
                            return false;
                        }
                    }
                    
                    return true;
                }
                
                return false;
            }
        }
        
        public override bool IncludeForDiff
        {
            get
            {
                var owner = GetOwnerObject(MergeSource.Local) ?? GetOwnerObject(MergeSource.Foreign) ?? GetOwnerObject(MergeSource.Base);
                var meta = property.MetadataGetter(owner);
                
                // With the feature flag on, a node's IsDisabled property is always shown in the
                // diff, whatever its metadata says.
                if (FeaturesProvider.Values.ConsiderIsDisabledForDiffOnNodes && owner is AbstractNode && property == AbstractNode.IsDisabledPropertyDescriptor)
                {
                    return true;
                }
                
                return meta.IncludeForDiff;
            }
        }
        
        /// <summary>
        /// Visibility is judged on the first owner found, in the same local, foreign, base order.
        /// </summary>
        public override bool IsVisible => property.IsUserVisible(GetOwnerObject(MergeSource.Local) ?? GetOwnerObject(MergeSource.Foreign) ?? GetOwnerObject(MergeSource.Base));

        public override bool CorrespondsTo(PropertyDescriptor propDesc)
        {
            return property.Equals(propDesc);
        }

        public override bool IsActualObjectProperty => true;

        /// <summary>
        /// The LCS atoms read raw values through the descriptor, so unlike GetValue there is no
        /// empty-string normalization and no foreign-to-local remapping here.
        /// </summary>
        internal override IEnumerable<LCSAtom> GetLCSSequence(MergeSource source, LCSStringMinimumDetailLevel detailLevel)
        {
            return GetOwnerObject(source).AsLCSAtomEnumerable(property, (o, p) => p.GetValue(o), detailLevel);
        }
    }
}
