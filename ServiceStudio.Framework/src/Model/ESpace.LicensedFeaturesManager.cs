using System.Collections.Generic;
using ServiceStudio.Undo;
using BridaNia.Model.Implementation.Oml;
using BridaNia.ObjectKeys;
using ServiceStudio.WeakReferences;
using System.Xml.Linq;
using BridaNia.Model.Implementation;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace
    {
        /// <summary>
        /// License features manager: Builds the set of relations
        /// between model elements and the used licensed features.
        /// </summary>
        public sealed partial class LicensedFeaturesManager
        {
            /// <summary>
            /// This class represents an operation that adds a licensed feature to a
            /// model element.
            /// </summary>
            private partial class AddLicensedFeatureOperation : Operation
            {
                /// <summary>
                /// Keeps the manager, feature and element so Undo and Redo act on the same pair.
                /// </summary>
                internal AddLicensedFeatureOperation(
                    LicensedFeaturesManager licensedFeaturesManager,
                    BridaNia.Model.Implementation.Oml.LicensedFeatureClass licensedFeature,
                    AbstractObject obj)
                {
                    this.licensedFeaturesManager = licensedFeaturesManager;
                    this.licensedFeature = licensedFeature;
                    this.obj = obj;
                }

                /// <summary>
                /// This method creates a new add licensed feature operation
                /// and adds it to the operation manager. 
                /// </summary>
                public static void Create(
                    ESpace eSpace,
                    LicensedFeaturesManager licensedFeaturesManager,
                    BridaNia.Model.Implementation.Oml.LicensedFeatureClass licensedFeature,
                    AbstractObject obj)
                {
                    // The operation is registered under the module's instance id, and the factory
                    // delegate builds it only when the operation manager asks for it.
                    Operation.CreateAndAdd(eSpace.InstanceId, delegate
                    {
                        return new AddLicensedFeatureOperation(
                            licensedFeaturesManager,
                            licensedFeature,
                            obj);
                    });
                }

                /// <summary>
                /// <see cref="Operation.Undo"/>
                /// </summary>
                public override void Undo()
                {
                    // Undoing an add removes the same feature from the same element; this relies
                    // on Remove inverting Add exactly.
                    this.licensedFeaturesManager.Remove(
                        this.licensedFeature,
                        this.obj);
                }

                /// <summary>
                /// <see cref="Operation.Redo"/>
                /// </summary>
                public override void Redo()
                {
                    // Redo repeats the original add with the stored arguments.
                    this.licensedFeaturesManager.Add(
                        this.licensedFeature,
                        this.obj);
                }

                /// <summary>
                /// <see cref="Operation.Dispose"/>
                /// </summary>
                public override void Dispose()
                {
                    // nothing to do
                }

                /// <summary>
                /// <see cref="Operation.ToString"/>
                /// </summary>
                public override string ToString()
                {
                    // Text used to identify the operation, for example when listing undo history.
                    return "LicensedFeaturesManager.Add " + this.licensedFeature.ToString();
                }
            }

            /// <summary>
            /// This class represents an operation that removes a licensed feature to a
            /// model element.
            /// </summary>
            private partial class RemoveLicensedFeatureOperation : Operation
            {
                /// <summary>
                /// Same fields as the add operation; only the direction of Undo and Redo differs.
                /// </summary>
                internal RemoveLicensedFeatureOperation(
                    LicensedFeaturesManager licensedFeaturesManager,
                    BridaNia.Model.Implementation.Oml.LicensedFeatureClass licensedFeature,
                    AbstractObject obj)
                {
                    this.licensedFeaturesManager = licensedFeaturesManager;
                    this.licensedFeature = licensedFeature;
                    this.obj = obj;
                }

                /// <summary>
                /// This method creates a new remove licensed feature operation
                /// and adds it to the operation manager. 
                /// </summary>
                public static void Create(
                    ESpace eSpace,
                    LicensedFeaturesManager licensedFeaturesManager,
                    BridaNia.Model.Implementation.Oml.LicensedFeatureClass licensedFeature,
                    AbstractObject obj)
                {
                    // Registered under the same module instance id as the add operation, so both
                    // share one undo history.
                    Operation.CreateAndAdd(eSpace.InstanceId, delegate
                    {
                        return new RemoveLicensedFeatureOperation(
                            licensedFeaturesManager,
                            licensedFeature,
                            obj);
                    });
                }

                /// <summary>
                /// <see cref="Operation.Undo"/>
                /// </summary>
                public override void Undo()
                {
                    // Undoing a removal puts the feature back on the element.
                    this.licensedFeaturesManager.Add(
                        this.licensedFeature,
                        this.obj);
                }

                /// <summary>
                /// <see cref="Operation.Redo"/>
                /// </summary>
                public override void Redo()
                {
                    // Redo removes the feature again with the stored arguments.
                    this.licensedFeaturesManager.Remove(
                        this.licensedFeature,
                        this.obj);
                }

                /// <summary>
                /// <see cref="Operation.Dispose"/>
                /// </summary>
                public override void Dispose()
                {
                    // nothing to do
                }

                /// <summary>
                /// <see cref="Operation.ToString"/>
                /// </summary>
                public override string ToString()
                {
                    // The prefix tells remove operations apart from add operations in the
                    // operation text.
                    return "LicensedFeaturesManager.Remove " + this.licensedFeature.ToString();
                }
            }
        }
    }
}
