/*
 * Exposes the stored child collections with their counts, and builds property-change transactions
 * for this process. The getters return the stored collection as is, which can be null, while the
 * count methods turn null into zero. The nested PropertyTransactionsGen wraps one
 * ReferenceProcess. For each settable property it creates a SetPropertyTransaction carrying the
 * object, the field's current value, the requested value and that property's metadata.
 */
using ServiceStudio.Import;
using ServiceStudio.Model.NameClashing;
using ServiceStudio.Undo;
using System;


namespace ServiceStudio.Model
{
    public sealed partial class ReferenceProcess : AbstractObject, Interfaces.IReferedByName, Interfaces.ITopLevelReferenceElement, Interfaces.IProcess
    {
        /// <summary>
        /// Can return null when no input parameter has been added. EnumerateInputParameters and
        /// GetInputParametersCount give null-tolerant access instead.
        /// </summary>
        public ISSSequence<Variables.ReferenceProcessInput> GetInputParameters()
        {
            return this.InputParameters;
        }

        /// <summary>
        /// A missing sequence and an empty one both give 0, so a count of 0 does not tell whether
        /// the sequence exists.
        /// </summary>
        public int GetInputParametersCount()
        {
            return this.InputParameters != null ? this.InputParameters.Count : 0;
        }

        public ISSSequence<Variables.ReferenceProcessOutput> GetOutputParameters()
        {
            return this.OutputParameters;
        }

        public int GetOutputParametersCount()
        {
            return this.OutputParameters != null ? this.OutputParameters.Count : 0;
        }

        /// <summary>
        /// Returns the stored collection itself, which is null until the first AddProcessActions or
        /// a SetProcessActions.
        /// </summary>
        public ISSCollection<AbstractProcessAction> GetProcessActions()
        {
            return this.ProcessActions;
        }

        public int GetProcessActionsCount()
        {
            return this.ProcessActions != null ? this.ProcessActions.Count : 0;
        }

        public ISSCollection<AbstractReferenceActivity> GetReferenceActivities()
        {
            return this.ReferenceActivities;
        }

        public int GetReferenceActivitiesCount()
        {
            return this.ReferenceActivities != null ? this.ReferenceActivities.Count : 0;
        }

        /// <summary>
        /// Builds transactions for the one ReferenceProcess given at construction. Each method
        /// reads the private backing field directly. The old value recorded is therefore the
        /// field's value when the method is called, not at some later point.
        /// </summary>
        private sealed class PropertyTransactionsGen : TransactionTypes.AbstractPropertyTransactions
        {
            public PropertyTransactionsGen(
              ReferenceProcess o)
              : base(o)
            {
            }

            /// <summary>
            /// Hides the base Obj behind a typed view, so the setters can reach ReferenceProcess's
            /// private fields and metadata getters. The cast holds because the only constructor
            /// takes a ReferenceProcess.
            /// </summary>
            private new ReferenceProcess Obj
            {
                get { return (ReferenceProcess)base.Obj; }
            }

            #region Properties
            public SetPropertyTransaction SetName(string val)
            {
                // Example: SetName("Approve") yields a transaction holding this process, its
                // current _name, "Approve" and the Name property metadata.
                return new SetPropertyTransaction(this.Obj, this.Obj._name, val, this.Obj.GetNameMetadata());
            }

            public SetPropertyTransaction SetDescription(string val)
            {
                return new SetPropertyTransaction(this.Obj, this.Obj._description, val, this.Obj.GetDescriptionMetadata());
            }

            public SetPropertyTransaction SetLabel(string val)
            {
                return new SetPropertyTransaction(this.Obj, this.Obj._label, val, this.Obj.GetLabelMetadata());
            }

            public SetPropertyTransaction SetExposeEntity(bool val)
            {
                return new SetPropertyTransaction(this.Obj, this.Obj._exposeEntity, val, this.Obj.GetExposeEntityMetadata());
            }

            public SetPropertyTransaction SetImage(byte[] val)
            {
                return new SetPropertyTransaction(this.Obj, this.Obj._image, val, this.Obj.GetImageMetadata());
            }

            public SetPropertyTransaction SetCreatedBy(string val)
            {
                return new SetPropertyTransaction(this.Obj, this.Obj._createdBy, val, this.Obj.GetCreatedByMetadata());
            }

            public SetPropertyTransaction SetLastModifiedBy(string val)
            {
                return new SetPropertyTransaction(this.Obj, this.Obj._lastModifiedBy, val, this.Obj.GetLastModifiedByMetadata());
            }

            public SetPropertyTransaction SetLastModifiedDate(System.DateTime val)
            {
                // The DateTime is passed exactly as given; no time zone or kind conversion happens
                // here.
                return new SetPropertyTransaction(this.Obj, this.Obj._lastModifiedDate, val, this.Obj.GetLastModifiedDateMetadata());
            }

            public SetPropertyTransaction SetLastMergedBy(string val)
            {
                return new SetPropertyTransaction(this.Obj, this.Obj._lastMergedBy, val, this.Obj.GetLastMergedByMetadata());
            }

            public SetPropertyTransaction SetLastMergedDate(System.DateTime val)
            {
                return new SetPropertyTransaction(this.Obj, this.Obj._lastMergedDate, val, this.Obj.GetLastMergedDateMetadata());
            }

            public SetPropertyTransaction SetOriginalKey(BridaNia.ObjectKeys.ObjectKey val)
            {
                return new SetPropertyTransaction(this.Obj, this.Obj._originalKey, val, this.Obj.GetOriginalKeyMetadata());
            }

            public SetPropertyTransaction SetOriginalName(string val)
            {
                return new SetPropertyTransaction(this.Obj, this.Obj._originalName, val, this.Obj.GetOriginalNameMetadata());
            }

            public SetPropertyTransaction SetFullSignatureHash(System.Guid val)
            {
                return new SetPropertyTransaction(this.Obj, this.Obj._fullSignatureHash, val, this.Obj.GetFullSignatureHashMetadata());
            }

            public SetPropertyTransaction SetCompatibilitySignatureHash(System.Guid val)
            {
                return new SetPropertyTransaction(this.Obj, this.Obj._compatibilitySignatureHash, val, this.Obj.GetCompatibilitySignatureHashMetadata());
            }

            public SetPropertyTransaction SetFolder(AbstractModelFolder val)
            {
                return new SetPropertyTransaction(this.Obj, this.Obj._folder, val, this.Obj.GetFolderMetadata());
            }

            public SetPropertyTransaction SetInputParameters(ISSSequence<Variables.ReferenceProcessInput> val)
            {
                // Replaces the whole sequence reference, unlike AddInputParameters, which inserts
                // into the existing sequence. A null val is possible, and the getters and count
                // methods already allow for it.
                return new SetPropertyTransaction(this.Obj, this.Obj._inputParameters, val, this.Obj.GetInputParametersMetadata());
            }

            public SetPropertyTransaction SetOutputParameters(ISSSequence<Variables.ReferenceProcessOutput> val)
            {
                return new SetPropertyTransaction(this.Obj, this.Obj._outputParameters, val, this.Obj.GetOutputParametersMetadata());
            }

            public SetPropertyTransaction SetProcessActions(ISSCollection<AbstractProcessAction> val)
            {
                return new SetPropertyTransaction(this.Obj, this.Obj._processActions, val, this.Obj.GetProcessActionsMetadata());
            }

            public SetPropertyTransaction SetReferenceActivities(ISSCollection<AbstractReferenceActivity> val)
            {
                return new SetPropertyTransaction(this.Obj, this.Obj._referenceActivities, val, this.Obj.GetReferenceActivitiesMetadata());
            }

            #endregion
        }
    }
}
