// Left out of the build (see the Compile Remove line in ServiceStudio.Presenter.csproj): members of another
// design moved here from DataSetEditorPresenter.WorkQueue.cs and .4.cs (each block names its file); nothing built calls them
// (the one call of SetAttributeChanges was replaced by a note) and they need names declared nowhere.
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.CrashAPI;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Model;
using static ServiceStudio.Model.BasicTypes;
using static ServiceStudio.Model.DataSetOperations;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.ServerCommunications;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using BridaNia.Communication.ServiceCenter;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace ServiceStudio.Presenter
{
    public partial class DataSetEditorPresenter
    {
        // from DataSetEditorPresenter.WorkQueue.cs
		/// <summary>
		/// Adds a filter that compares one new test local with the grouped key attribute of the
		/// sources, then stores the key's test value on the implicit parameter. First throws when
		/// no implicit parameter is named "CurrentKey".
		/// </summary>
		internal static void AddTestLocalVariables(AbstractDataSet aggregate, GroupByKey key, ITableOperation operation)
		{
			IParent<LocalVariable> localsParent = aggregate.FindParent<IParent<LocalVariable>>();
			string firstName = DataSetEditorPresenter.CreateUniqueLocalName(aggregate, localsParent, key.Type);
			string secondName = DataSetEditorPresenter.CreateUniqueLocalName(aggregate, localsParent, key.Type);
			operation.AddLocal<ServiceStudio.Model.Filter>((CombineSources sources) => new Equal(new Variable(firstName, key.Type), new VariableReference<AbstractEntityAttribute>(secondName, key.Type, key.Type, sources.GetEntityField(key.Attribute))
			{
				FieldReferenceType = FieldReferenceType.AttrReference,
				EntityScoped = key.Entity
			}));
			aggregate.ImplicitParameters.First((DataSetImplicitParameter parameter) => parameter.DisplayName == "CurrentKey").SetTestValue(key.TestValue);
		}
        // from DataSetEditorPresenter.PendingChangesCommit.cs
        /// <summary>
        /// Only changes whose Source is the data set's sort attribute are used. Nothing happens
        /// when no sort attribute is set.
        /// </summary>
        private void SetAttributeChanges(String rowKey, IEnumerable<PendingChangeCache.RecordAttributePendingChange> attributeChanges) {
            attributeChanges.Where(
                change =>
                    change.Source != null &&
                    dataSet.SortEntityAttribute != null &&
                    change.Source.Id == dataSet.SortEntityAttribute.Id
            ).Apply(
                change => (ObjectInEdition as AbstractDataSet).Table.UpdateSortValue(rowKey, change.Value)
            );
        }
// ---- end of moved members ----
    }
}
