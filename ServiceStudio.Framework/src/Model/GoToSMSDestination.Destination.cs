namespace ServiceStudio.Model
{
    using System.Collections.Generic;
    using System.Linq;
    using BridaNia.ObjectKeys;
    using BridaNia.Internal.Db;
    using BridaNia.RuntimeCommon;
    using BridaNia.ServiceStudio.ShortcutKeys;
    using Newtonsoft.Json;

    using ServiceStudio.DragDrop;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Scope;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.Properties;
    using ServiceStudio.Undo;



    static partial class Nodes
    {
        /// <summary>
        /// SMS: Link Destination
        /// </summary>
        public sealed partial class GoToSMSDestination :
            AbstractGoToDestinationNode,
            ISMSDestination
        {

            #region Kind

            /// <summary>
            /// Kind of a Link Destination
            /// </summary>
            public sealed partial class Kind :
                AbstractGoToDestinationNodeKind<Kind>
            {
                /// <summary>
                /// Properties exposed by a Link Destination, in the order they are enumerated:
                /// position, disabled flag, then the destination.
                /// </summary>
                }

            }
            #endregion


            #region Properties

            #region Destination

            /// <summary>
            /// <see cref="Destination"/> PropertyCollection
            /// </summary>
            public PropertyCollection DestinationProperties
            {
                get
                {
                    // Builds a new collection on every call, so callers do not share one instance.
                    return new PropertyCollection(new PropertyMapping(DestinationPropertyDescriptor, this.GetProperty(DestinationPropertyMetadata)));
                }
            }

            /// <summary>
            /// <see cref="Destination"/> Property Name
            /// </summary>
            public static string DestinationPropertyName
            {
                get
                {
                    return DestinationPropertyDescriptor.Name;
                }
            }

            #endregion Destination

            #region PreviousDestinationValue

            /// <summary>
            /// <see cref="PreviousDestinationValue"/> PropertyCollection
            /// </summary>
            public PropertyCollection PreviousDestinationValueProperties
            {
                get
                {
                    return new PropertyCollection(new PropertyMapping(PreviousDestinationValuePropertyDescriptor, this.GetProperty(PreviousDestinationValuePropertyMetadata)));
                }
            }

            /// <summary>
            /// <see cref="PreviousDestinationValue"/> Property Name
            /// </summary>
            public static string PreviousDestinationValuePropertyName
            {
                get
                {
                    return PreviousDestinationValuePropertyDescriptor.Name;
                }
            }

            #endregion PreviousDestinationValue

            #endregion

            #region Methods

            #region Reference Methods

            /// <summary>
            /// List of references of the object, including the destination
            /// </summary>
            /// <returns>Enumerator with nodes references</returns>
            public override IEnumerable<AbstractObject> GetReferences()
            {
                // Base references come first; the destination is added last and only when it is
                // set.
                foreach(var reference in base.GetReferences())
                    yield return reference;
                if(Destination is not null)
                    yield return Destination.AsAbstractObject;
            }

            #endregion

            #region Handlers

            /// <summary>
            /// Invalidates the verify cache of a handler.
            /// </summary>
            /// <param name="o">Handler whose verify cache is invalidated.</param>
            private static void InvalidateSelfVerifyCache(CustomEventHandler o)
            {
                o.InvalidateSelfVerifyCache();
            }

            /// <summary>
            /// Called when Destination Property Changed is about to happen
            /// </summary>
            private void BeforeDestinationPropertyChanged()
            {
                // Drops the stored previous name and its references so the old destination is no
                // longer kept reachable through this node.
                if (PreviousDestinationValue is not null) {
                    PreviousDestinationValue.ClearReferences();
                    PreviousDestinationValue = null;
                }
                if (_stringTypedParametersCache is not null) {
                    _stringTypedParametersCache = null;
                }
                // Each content's handler verify caches are invalidated, because their validity
                // depended on the old destination.
                foreach(GoToSMSDestinationContent content in Contents)
                    content.HandlersVerifyCache.ForEach(InvalidateSelfVerifyCache);

                // The wire's source is cleared here and rebuilt from the new destination in
                // OnDestinationPropertyChanged.
                Wire.ClearSource();

                // Pin label caches on both ends of every navigation link are cleared, since their
                // labels may show the old destination.
                for (int i = 0; i < NavigationLinks.Count; i++)
                {
                    var link = NavigationLinks.ElementAt(i);
                    link.SourceImage.Pin.ClearLabelCache();
                    link.DestinationImage.Pin.ClearLabelCache();
                }
            }

            /// <summary>
            /// Called when Destination Property Changed has happened
            /// </summary>
            /// <param name="oldDestination">Old SMS Destination</param>
            /// <param name="newDestination">New SMS Destination</param>
            private void OnDestinationPropertyChanged(ISMSDestinationWithUrl oldDestination, ISMSDestinationWithUrl newDestination)
            {
                // With a null destination no source dependency is added and the previous value
                // stays null, so GetPreviousNames yields nothing.
                if(newDestination is not null) {
                    Wire.AddSourceDependency(newDestination);
                    // Records the new destination so its name can still be matched if it is
                    // renamed later.
                    PreviousDestinationValue = new PreviousValue(newDestination);
                }
                ForEachContents(content => content.HandlersVerifyCache.ForEach(InvalidateSelfVerifyCache));
                if(Parameters is not null) {
                    Parameters.InvalidateSelfVerifyCache();
                }

                // Runs after the new dependency is added, so the wire is rebuilt from the new
                // destination, with the old one passed for comparison.
                Wire.UpdateSourceFromDestination(oldDestination);

                // update all labels
                var labels = NavigationLinks.Select(p => p.SourceImage.Pin);
                labels.ForEach(l => l.UpdateFromContext());
            }

            #endregion


            #endregion

        }

    }
}
