/*
 * Turns a presenter that sits below an aggregator presenter into a text path and back again.
 * Encoding walks up the ParentPresenter links to the aggregator. It then writes one step per level
 * from the top down, and each step names the strategy that picks the child out of its siblings,
 * plus that strategy's parameters. Decoding starts from a given aggregator and strips the root
 * marker. It then peels off one step at a time with a regex and matches each step against the
 * current presenter's children until the text runs out or a step stops matching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;
using System.Text.RegularExpressions;
using ServiceStudio.Framework.Recorder;

namespace ServiceStudio.Presenter.Recorder
{
    /// <summary>
    /// Presenters have a generic way of recording and playing: 
    /// - To record: take a presenter and keep all info required to locate it in its hierarchy: ServiceStudio local object (if any), local path, concrete type and position in the hierarchy;
    /// - To playback: find one of the presenters already locate in the playback hierarchy, then using the recorded path, try to locate the same presenter in this hierarchy.
    /// </summary>
    public class AbstractPresenterSerializer : AutoRegistryPresenterSerializer<AbstractPresenterSerializer, AbstractPresenter>
    {
        /// <summary>
        /// Step kinds. Their enum names are written into the recorded text and read back with
        /// Enum.Parse, so renaming a member breaks paths that were already recorded.
        /// </summary>
        private enum ChildResolveStrategy
        {
            ObjectEditor,
            ById,
            ByIdAndPosition,
            ByConcreteType,
            ByConcreteTypeAndPosition
        }

        /// <summary>
        /// Built on first use and then reused; being static, they are shared by every serializer
        /// instance.
        /// </summary>
        private static Regex idPattern;
        private static Regex stepPattern;

        protected override string Encode(AbstractPresenter presenter)
        {
            // This debug check tests the same condition AppliesTo uses. Without an aggregator
            // ancestor, EncodePath reaches a null parent and fails.
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(IsUnderAggregator(presenter));
            return EncodePath(presenter);
        }

        protected override AbstractPresenter Decode(IBaseAggregatorPresenter aggregator, ServiceStudio.Model.ESpace activeESpace, string recorded)
        {
            return (AbstractPresenter)DecodePath(aggregator.Concrete(), activeESpace, recorded);
        }

        protected override bool AppliesTo(IPresenter presenter)
        {
            return IsUnderAggregator(presenter);
        }

        /// <summary>
        /// Recursive walk up the ParentPresenter links. It returns true as soon as the presenter
        /// itself or any ancestor is an aggregator, and false when the chain ends at null.
        /// </summary>
        private bool IsUnderAggregator(IPresenter presenter)
        {
            if (presenter is IAggregatorPresenter) { return true; };

            if (presenter.ParentPresenter != null) { return IsUnderAggregator(presenter.ParentPresenter); }

            return false;
        }

        /// <summary>
        /// The recursion builds the prefix from the aggregator downward. A presenter two levels
        /// below the aggregator yields: root marker, separator, step for the middle presenter,
        /// separator, step for itself.
        /// </summary>
        private string EncodePath(IPresenter presenter)
        {
            if (presenter is IAggregatorPresenter) { return global::StringResources.LookupString(179401); }

            return EncodePath(presenter.ParentPresenter) + global::StringResources.LookupString(179398) + EncodeChild(presenter, presenter.ParentPresenter);
        }

        private string EncodeChild(IPresenter child, IPresenter parent)
        {
            ChildResolveStrategy childHandlingStrategy = GetChildResolveStrategy(child, parent);

            return EncodeChildWithStrategy(child, parent, childHandlingStrategy);
        }

        private string EncodeChildWithStrategy(IPresenter child, IPresenter parent, ChildResolveStrategy strategy)
        {
            switch (strategy)
            {
                case ChildResolveStrategy.ObjectEditor:
                    {
                        string id = child.Id;
                        AbstractObjectIdentifier objectIdentifier;
                        string restOfId;

                        // Splits the id into an object identifier and any trailing part. The
                        // object is recorded by its path with parent, and the trailing part is
                        // appended only when it is non-empty.
                        ParseObjectEditorId(id, out objectIdentifier, out restOfId);

                        return strategy + global::StringResources.LookupString(179396) + AutoRegistryRecordableSerializer.GetPathWithParent(objectIdentifier.GetAbstractObject()) + global::StringResources.LookupString(179411) + (StringUtils.IsEmpty(restOfId) ? string.Empty : global::StringResources.LookupString(179409) + restOfId + global::StringResources.LookupString(179411));
                    }

                case ChildResolveStrategy.ById:
                    return strategy + global::StringResources.LookupString(179415) + child.Id + global::StringResources.LookupString(179411);

                case ChildResolveStrategy.ByIdAndPosition:
                    // Position is the index among siblings that share this id, not among all
                    // children. For example, children with ids a, b, a give the second a position
                    // 1.
                    return strategy + global::StringResources.LookupString(179415) + child.Id + global::StringResources.LookupString(179439) + parent.ChildPresenters.Where(sibling => sibling.Id == child.Id).IndexOf(child).ToString() + global::StringResources.LookupString(179411);

                case ChildResolveStrategy.ByConcreteType:
                    return strategy + global::StringResources.LookupString(179415) + child.GetType().FullName + global::StringResources.LookupString(179411);

                case ChildResolveStrategy.ByConcreteTypeAndPosition:
                    // Same idea keyed on runtime type. The index counts only siblings of exactly
                    // the same type, so subclasses are not counted.
                    return strategy + global::StringResources.LookupString(179415) + child.GetType().FullName + global::StringResources.LookupString(179439) + parent.ChildPresenters.Where(sibling => sibling.GetType() == child.GetType()).IndexOf(child).ToString() + global::StringResources.LookupString(179411);

                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Tries the most specific choice first: object-editor ids, then a recordable id unique
        /// among siblings, then a type unique among siblings, then id plus position if the id is
        /// recordable, else type plus position. Example: three siblings of one type with recordable
        /// ids a, a, b. The first a is unique by neither id nor type, so it gets ByIdAndPosition
        /// with index 0, while b gets ById.
        /// </summary>
        private ChildResolveStrategy GetChildResolveStrategy(IPresenter child, IPresenter parent)
        {
            if (IsObjectEditorId(child.Id)) { return ChildResolveStrategy.ObjectEditor; }

            if (IsRecordableId(child.Id))
            {
                if (parent.ChildPresenters.Where(sibling => sibling.Id == child.Id).IsSingle()) { return ChildResolveStrategy.ById; }
            }

            if (parent.ChildPresenters.Where(sibling => sibling.GetType() == child.GetType()).IsSingle()) { return ChildResolveStrategy.ByConcreteType; }

            if (IsRecordableId(child.Id)) { return ChildResolveStrategy.ByIdAndPosition; }

            return ChildResolveStrategy.ByConcreteTypeAndPosition;
        }

        private bool IsObjectEditorId(string id)
        {
            // Cheap pre-check before attempting the full parse.
            if (!id.Contains('*')) { return false; }

            try
            {
                AbstractObjectIdentifier objectIdentifier;
                string restOfId;

                ParseObjectEditorId(id, out objectIdentifier, out restOfId);

                return true;
            }
            catch
            {
                // Any exception from parsing or from building the identifier means the id is not
                // treated as an object-editor id.
                return false;
            }
        }

        private void ParseObjectEditorId(string id, out AbstractObjectIdentifier objectIdentifier, out string restOfId)
        {
            string separator = global::StringResources.LookupString(179436);

            int sepIdx = id.IndexOf(separator);
            // With no separator, the whole id is the object identifier and restOfId is null, which
            // the encoder treats as empty.
            if (sepIdx == -1) { objectIdentifier = new AbstractObjectIdentifier(id); restOfId = null; return; }

            objectIdentifier = new AbstractObjectIdentifier(id.Left(sepIdx));
            // Skips the full separator length so the remainder starts right after it.
            restOfId = id.Substring(sepIdx + separator.Length);
        }

        private bool IsRecordableId(string id)
        {
            if (idPattern == null) { idPattern = new Regex(global::StringResources.LookupString(179426), RegexOptions.IgnoreCase | RegexOptions.Compiled); }

            // Null or empty ids are never recordable, so such children fall back to type-based
            // steps.
            if (!StringUtils.IsEmpty(id))
            {
                return idPattern.IsMatch(id);
            }

            return false;
        }

         private IPresenter DecodePath(IAggregatorPresenter aggregator, ServiceStudio.Model.ESpace eSpace, string recorded)
         {
              // Recorded paths must begin with the root marker, which is stripped before resolving
              // children of the aggregator.
              global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(recorded.StartsWith(global::StringResources.LookupString(179451)));

              return ResolveChild(eSpace, recorded.Substring(global::StringResources.LookupString(179451).Length), aggregator);
         }

        private IPresenter ResolveChild(ServiceStudio.Model.ESpace eSpace, string recorded, IPresenter parent)
        {
            // End of the path: the presenter reached so far is the result.
            if (StringUtils.IsEmpty(recorded)) { return parent; }

            string resolveStrategyName;
            string[] parameters;
            string restOfRecorded;

            ParseRecordedStep(recorded, out resolveStrategyName, out parameters, out restOfRecorded);

            // Throws if the step name is not one of the enum members.
            ChildResolveStrategy resolveStrategy = (ChildResolveStrategy)Enum.Parse(typeof(ChildResolveStrategy), resolveStrategyName);

            switch (resolveStrategy)
            {
                case ChildResolveStrategy.ObjectEditor:
                    return ResolveObjectEditor(eSpace, parent, parameters, restOfRecorded);

                case ChildResolveStrategy.ById:
                    return ResolveById(eSpace, parent, parameters, restOfRecorded);

                case ChildResolveStrategy.ByConcreteType:
                    return ResolveByConcreteType(eSpace, parent, parameters, restOfRecorded);

                case ChildResolveStrategy.ByIdAndPosition:
                    return ResolveByIdAndPosition(eSpace, parent, parameters, restOfRecorded);

                case ChildResolveStrategy.ByConcreteTypeAndPosition:
                    return ResolveByConcreteTypeAndPosition(eSpace, parent, parameters, restOfRecorded);

                default:
                    throw new InvalidOperationException();
            }
        }

        private IPresenter ResolveObjectEditor(ServiceStudio.Model.ESpace eSpace, IPresenter parent, string[] parameters, string restOfRecorded)
        {
            // parameters[0] is the recorded object path, resolved against the active eSpace. A
            // second parameter, when present, names a property of that object.
            AbstractObject serviceStudioObject = AutoRegistryRecordableSerializer.GetObject(eSpace, parameters[0]);

            // Single throws unless exactly one property with that name is returned.
            PropertyDescriptor propertyDescriptor = (parameters.Length == 1
                                                        ? null
                                                        : serviceStudioObject.GetProperties(new PropertyFilter((obj, property) => true), default(MergeContext), true).Single(pair => pair.Second.Name == parameters[1]).Second);

            // Instead of searching the existing children, this creates a fresh editor presenter
            // under parent for the object and property; the rest of the path resolves below it.
            IEditorPresenter editorPresenter = global::EditorRegistry.FindElement(serviceStudioObject, propertyDescriptor, default(MergeContext)).CreateEditorPresenter((AbstractPresenter)parent, default(MergeContext), serviceStudioObject, propertyDescriptor, null, false);

            return ResolveChild(eSpace, restOfRecorded, editorPresenter);
        }

        private IPresenter ResolveById(ServiceStudio.Model.ESpace eSpace, IPresenter parent, string[] parameters, string restOfRecorded)
        {
            string id = parameters[0];

            IEnumerable<IPresenter> presenters = parent.ChildPresenters.Where(child => child.Id == id);

            // A missing or ambiguous match does not throw. Resolution stops there and returns the
            // deepest presenter found, ignoring the remaining steps.
            if (presenters.IsSingle()) { return ResolveChild(eSpace, restOfRecorded, presenters.Single()); }

            return parent;
        }

        private IPresenter ResolveByConcreteType(ServiceStudio.Model.ESpace eSpace, IPresenter parent, string[] parameters, string restOfRecorded)
        {
            string typeName = parameters[0];

            IEnumerable<IPresenter> presenters = parent.ChildPresenters.Where(child => child.GetType().FullName == typeName);

            // Same fallback as ById: without exactly one child of that type name, the current
            // parent is returned.
            if (presenters.IsSingle()) { return ResolveChild(eSpace, restOfRecorded, presenters.Single());}

            return parent;
        }

        private IPresenter ResolveByIdAndPosition(ServiceStudio.Model.ESpace eSpace, IPresenter parent, string[] parameters, string restOfRecorded)
        {
            string id = parameters[0];
            // Positions are parsed with the invariant culture.
            int position = int.Parse(parameters[1], System.Globalization.CultureInfo.InvariantCulture);

            IPresenter[] presenters = parent.ChildPresenters.Where(child => child.Id == id).ToArray();
            // An index outside the filtered array throws IndexOutOfRangeException instead of
            // falling back to parent as the unique-match strategies do.
            return ResolveChild(eSpace, restOfRecorded, presenters[position]);
        }

        private IPresenter ResolveByConcreteTypeAndPosition(ServiceStudio.Model.ESpace eSpace, IPresenter parent, string[] parameters, string restOfRecorded)
        {
            string typeName = parameters[0];
            int position = int.Parse(parameters[1], System.Globalization.CultureInfo.InvariantCulture);

            IPresenter[] presenters = parent.ChildPresenters.Where(child => child.GetType().FullName == typeName).ToArray();
            return ResolveChild(eSpace, restOfRecorded, presenters[position]);
        }

        /// <summary>
        /// Separates the portion of the string that identifies the filter to apply to the list of candidate widgets; parameter values are also extracted.
        /// </summary>
        private void ParseRecordedStep(string recorded, out string strategyName, out string[] parameters, out string restOfRecorded)
        {
            // Group 1 holds the strategy name, and group 2 has one capture per parameter.
            if (stepPattern == null) { stepPattern = new Regex(global::StringResources.LookupString(179440), RegexOptions.IgnoreCase | RegexOptions.Compiled); }

            Match m1 = stepPattern.Match(recorded);
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(m1.Success);
            strategyName = m1.Groups[1].Value;
            // Each capture drops its first and last character, its enclosing delimiters; a
            // five-character capture yields its middle three.
            parameters = m1.Groups[2].Captures.Cast<Capture>().Select(capture => capture.Value.Substring(1, capture.Value.Length - 2)).ToArray();

            // The remainder after the matched length is resolved as the next step.
            restOfRecorded = recorded.Substring(m1.Length);
        }
    }
}
