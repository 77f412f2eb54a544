/*
 * Lists what the node depends on as a lazy sequence. In order, it gives the base class
 * dependencies, the referenced InteractiveSMS, the text resources named by each previous SMS
 * source, and the text resources the MSISDN expression refers to.
 */
namespace ServiceStudio.Model
{
    using C5;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Common;
    using ServiceStudio.Expressions;
    using ServiceStudio.ModelFeatures;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Serialization;
    using ServiceStudio.WeakReferences;
    using System.Collections.Generic;
    using System.Linq;
    using ServiceStudio.Undo;
    using BridaNia.Model;
    using BridaNia.Internal.Db;

    public static partial class Nodes
    {
        public sealed partial class QueueInteractiveSMS
        {
            public override IEnumerable<IDependable> GetDependencies()
            {
                foreach (var subDep in base.GetDependencies()) { yield return subDep; }                
                yield return this.InteractiveSMS;
                
                // With no previous SMS sources this step is skipped. Otherwise each source name is
                // resolved through TextResource.FromName, and all the results are flattened into
                // one stream.
                if (this.AllPreviousSMSSources != null)
                {
                    foreach (var subDep in
                        (from sms in this.AllPreviousSMSSources
                            from dep in TextResource.FromName(sms, false)
                            select dep))
                    {
                        yield return subDep;
                    }
                }

                // Text-resource dependencies found inside the MSISDN expression are added last.
                // The node is passed both as the owner and as the context of the lookup.
                foreach (var subDep in PropertyDescriptors.EspaceReferencePropertyDescriptor.ComputeDependenciesTextResources(this, this.MSISDN, this))
                {
                    yield return subDep;
                }
            }
        }
    }
}
