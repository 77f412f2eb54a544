using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.RuntimeCommon;

using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model {

    public static partial class Nodes {


        public abstract partial class AbstractQuery : Interfaces.IQueryInstanceProvider, Interfaces.ITypeSuggestionsProvider {

            /// <summary>
            /// Gets the type parameter.
            /// </summary>
            /// <value>The type parameter.</value>
            global::ServiceStudio.Model.ListType Interfaces.IQueryInstanceProvider.Type {
                // The interface exposes the same list type as ListType, so callers through
                // IQueryInstanceProvider and direct callers always see one value.
                get { return this.ListType; }
            }

            /// <summary>
            /// Gets the required readable columns for the execution of the query
            /// </summary>
            /// <value>The readable columns.</value>
            IEnumerable<Pair<string, AbstractType>> Interfaces.IQueryInstanceProvider.Columns {
                get {
                    // Delegates to the virtual GetColumns so subclasses that override the column
                    // set are honoured through the interface too.
                    return this.GetColumns();
                }
            }

            /// <summary>
            /// Gets the readable columns, one for each record of the query.
            /// </summary>
            /// <returns>The name and type of each column.</returns>
            protected virtual IEnumerable<Pair<string, AbstractType>> GetColumns() {
                // One column per record, named after the record and typed by it; with no records
                // the sequence is empty.
                return Records.Select(rec => Pair.Create<string, AbstractType>(rec.Name, rec.Record));
            }


            /// <summary>
            /// Gets the required parameters for the execution of the query
            /// </summary>
            /// <value>The query parameters.</value>
            IEnumerable<Interfaces.IQueryParameter> Interfaces.IQueryInstanceProvider.Parameters {
                get {
                    // The cast is lazy, so an element that is not an IQueryParameter fails only
                    // when the sequence is enumerated.
                    return this.GetQueryParameters().Cast<Interfaces.IQueryParameter>();
                }
            }

            /// <summary>
            /// Gets the list type.
            /// </summary>
            /// <value>The list type</value>
            public global::ServiceStudio.Model.ListType ListType {
                // Direct cast rather than "as": if Type is not a ListType this throws
                // InvalidCastException instead of returning null.
                get { return (ListType)this.Type; }
            }

            /// <summary>
            /// Gets the list of Types to be used as suggestion in any drop-down menu in UI.
            /// </summary>
            /// <param name="showListType">if set to <c>true</c> argument shows the warning that the data was not refreshed.</param>
            /// <returns>List of Suggestions.</returns>
            IEnumerable<PropertyDescriptor.PredefinedValue> Interfaces.ITypeSuggestionsProvider.GetTypeSuggestions<TargetType>(bool showListType, bool useClientEntitiesPreferably) {
                // Suggestions carry this query's display name and icon so the drop-down can show
                // where each type comes from.
                return this.Type.ToTypeSuggestions<TargetType>(this.DisplayName, Icon, showListType, useClientEntitiesPreferably);
            }

            /// <summary>
            /// Gets the unrefreshed type
            /// </summary>
            /// <returns></returns>
            protected AbstractType GetUnrefreshedType() {
                // Reads the backing field directly, skipping whatever the Type property does on
                // access.
                return _type;
            }

            public override string GetStringRepresentationOverrideForProperty(PropertyDescriptor property) {
                if (property == TimeoutPropertyDescriptor) {
                    // A null timeout is shown as the module default only on the new runtime;
                    // otherwise the base representation is used.
                    if (!Timeout.HasValue && OwnerESpace.IsNewRuntime) {
                        return "(Module Default Timeout)";
                    }
                }

                return base.GetStringRepresentationOverrideForProperty(property);
            }

            /// <summary>
            /// Gets the default value of the property MaxRecords as a string.
            /// </summary>
            /// <value> The default value of the property MaxRecords</value>
            public virtual string MaxRecordsDefaultValue {
                // Null means there is no default; subclasses override to supply one.
                get { return null; }
            }

            /// <summary>
            /// Metadata callback, called when searching for all metadata
            /// </summary>
            private IEnumerable<AbstractMetadata> CollectAllMetadata() {
                return Metadata;
            }

            /// <summary>
            /// ReferedObjects callback, called when collecting all type references
            /// </summary>
            private IEnumerable<AbstractObject> CollectReferedObjects() {
                // Re-yields the base references unchanged; this is the hook where extra referenced
                // objects would be added.
                foreach (AbstractObject t in base.ReferedObjects) {
                    yield return t;
                }
            }

            /// <summary>
            /// Maps a foreign object to its local counterpart in the match tree.
            /// </summary>
            private AbstractObject CollectReference(AbstractObject obj) {
                return MatchTree.ForeignToLocal(obj);
            }

            /// <summary>
            /// Notification event handler method.
            /// </summary>
            /// <param name="e">Event object with information about this notification.</param>
            private bool OnExecuteQueryInTest_ReceivedNotification(TestNodes.ExecuteQuery e) {
                // A notification is handled only when it targets this exact query instance,
                // compared by reference.
                return (e.Query == this);
            }

            /// <summary>
            /// Notification event handler method.
            /// </summary>
            /// <param name="e">Event object with information about this notification.</param>
            private bool OnRefreshQuery_ReceivedNotification(Nodes.RefreshQuery e) {
                return (e.Target == this);
            }

            /// <summary>
            /// Notification event handler method.
            /// </summary>
            /// <param name="e">Event object with information about this notification.</param>
            private bool OnExecuteQueryInTest_HasToProcessNotification(TestNodes.ExecuteQuery e) {
                // Same reference check as the received handler, so processing and receiving always
                // agree on the target.
                return (e.Query == this);
            }

        }


    }
}
