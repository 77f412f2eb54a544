/*
 * Builds, lazily, the property rows the properties panel shows for a data set. During a merge it
 * yields one self descriptor and stops. Otherwise it may first yield the open editor's
 * executed-SQL property, then summary rows for the table's sources, joins, filters, grouped and
 * aggregated attributes, sorts and implicit parameters, in that order. Each group numbers its rows
 * from 1 on its own. A data set without a table yields at most the SQL row.
 */
using BridaNia.Model;
using BridaNia.Model.Implementation.Enumerations;

using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.DataSetOperations;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

using System;
using System.Linq;
using System.Collections.Generic;

using ServiceStudio.ServerCommunications;
using ServiceStudio.Properties;

namespace ServiceStudio.Presenter.PropertyExtenders
{
    public class DataSetPropertyExtender : AutoRegistryPropertyExtender<DataSetPropertyExtender, AbstractDataSet>
    {
        /// <summary>
        /// Falls back to the given text when no expression is set, so an empty join or filter
        /// condition still gets a readable label.
        /// </summary>
        private static string TextOrEmpty(AbstractExpression expr, string emptyValue)
        {
            if (expr == null)
                return emptyValue;
            return expr.GetText();
        }

        protected override IEnumerable<PropertyDescriptor> GetProperties(AbstractDataSet obj, MergeContext mergeContext, bool forFindText)
        {
            // A merge shows the data set as a single descriptor, so none of the detail rows below
            // are produced.
            if (mergeContext.IsMerge())
            {
                yield return new SelfPropertyDataSetDescriptor(obj, mergeContext);
                yield break;
            }

            // The executed-SQL row is left out of text searches and is never offered for
            // client-side data sets.
            if (!forFindText && !obj.IsClientSide)
            {
                var aggregatorPresenter = RuntimeImplementation.Instance.GetAggregator(obj.OwnerESpace).Concrete();
                if (aggregatorPresenter != null)
                {
                    IDataSetEditorPresenter currentDataSetEditorPresenter = null;
                    // A nonzero editor kind means editors are child presenters, so the one editing
                    // this object is looked up. Otherwise the single data set editor among the
                    // multiple editors is taken. SingleOrDefault throws if more than one editor
                    // matches.
                    if ((int)AutoRegistryType<DataSetEditor>.Instance.EditorKind != 0)
                        currentDataSetEditorPresenter = AggregatorPresenterExtensions.SelectChildPresentersOfType<IDataSetEditorPresenter>(aggregatorPresenter).SingleOrDefault(editor => editor.ObjectInEdition == obj);
                    else
                        currentDataSetEditorPresenter = aggregatorPresenter.MultipleEditorsPresenter.Editors.OfType<IDataSetEditorPresenter>().SingleOrDefault();
                    // The SQL row appears only when an editor was found, the properties panel is
                    // editing this same data set, and the installation is Cloud or OSCloud.
                    if (currentDataSetEditorPresenter != null && aggregatorPresenter.PropertiesPresenter.ObjectInEdition == obj && (aggregatorPresenter.ServerCommunicationsProvider.InstallationKind == InstallationKind.Cloud || aggregatorPresenter.ServerCommunicationsProvider.InstallationKind == InstallationKind.OSCloud))
                    {
                        yield return currentDataSetEditorPresenter.ExecutedSQLProperty;
                    }
                }
            }

            var table = obj.Table;
            if (table == null)
                yield break;

            // A details root that is an AddSource means one main source. Otherwise the sources are
            // gathered from the combine operations.
            var root = table.DetailsRootOperation as AddSource;
            if (root != null)
            {
                yield return new ObjectSummaryPropertyDescriptor(root.Icon, root.DisplayName, root.DisplayName, Strings.DataSetMainSource, root);
            }
            else
            {
                // Only combine operations whose sources all come from an AddSource contribute.
                // Their sources are then sorted by their own ordering.
                var sources =
                    table.TableOperations
                    .OfType<CombineSources>()
                    .Where(cs => cs.Sources.All(source => source.SourceOperation is AddSource))
                    .SelectMany(cs => cs.Sources)
                    .OrderBy(s => s)
                    .ToList();
                foreach (var source in sources)
                {
                    string attrDesc = source.DisplayName;
                    // Example: a source named "Cust" over an object named "Customer" reads "Cust
                    // (Customer)". When the two names are equal, only the name is shown.
                    if (attrDesc != ((IImportTarget)source.SourceOperation).Object.Name)
                        attrDesc += " (" + ((IImportTarget)source.SourceOperation).Object.Name + ")";
                    yield return new ObjectSummaryPropertyDescriptor(((IImportTarget)source.SourceOperation).Object.Icon, source.Name, attrDesc, Strings.DataSetMainSource, source);
                }
            }

            var index = 1;
            // Joins from all combine operations share one counter, so they read 1, 2, 3 across
            // operations.
            foreach (var join in table.TableOperations.OfType<CombineSources>().SelectMany(cs => cs.Joins))
            {
                yield return new ObjectSummaryPropertyDescriptor(join.Icon, index.ToString(), TextOrEmpty(join.Condition, Strings.ComparisonOnEmptySource), Strings.Join, join);
                index++;
            }

            index = 1;
            foreach (var filter in table.TableOperations.OfType<CombineSources>().SelectMany(cs => cs.Filters))
            {
                yield return new ObjectSummaryPropertyDescriptor(filter.Icon, index.ToString(), TextOrEmpty(filter.Condition, Strings.ComparisonOnEmptySource), Strings.DataSetFilterBy, filter);
                index++;
            }

            // Group-by and aggregate attributes that keep an original attribute are merged into
            // one list, ordered by their preview display order. An aggregate reads as its name,
            // then the aggregation type name and the original attribute in parentheses. Single()
            // throws unless exactly one preview attribute exists.
            var attributes =
                table.TableOperations.OfType<GroupBy>().SelectMany(gb => gb.GroupByAttributes)
                    .Where(ga => ga.OriginalAttribute != null)
                    .Select(ga =>
                    {
                        // The integrity check runs before AttributesInPreview is read. Because the
                        // query is lazy, this happens as the rows are enumerated.
                        ServiceStudio.Model.ModelExtensions.VerifyIntegrityAndFixIfNecessary(ga);
                        return new { name = ga.DisplayName + " (" + ga.OriginalAttribute.DisplayName + ")", order = ga.AttributesInPreview.Single().DisplayOrder, icon = ga.Icon, obj = (AbstractObject)ga };
                    })
                .Concat(table.TableOperations.OfType<GroupBy>().SelectMany(gb => gb.AggregateAttributes)
                    .Where(aa => aa.OriginalAttribute != null)
                    .Select(aa => new { name = aa.DisplayName + " (" + aa.AggregationType.ToString() + "(" + aa.OriginalAttribute.DisplayName + "))", order = aa.AttributesInPreview.Single().DisplayOrder, icon = aa.Icon, obj = (AbstractObject)aa }))
                    .OrderBy(attrDetails => attrDetails.order);

            index = 1;
            foreach (var attrDetails in attributes)
            {
                var prop = new ObjectSummaryPropertyDescriptor(attrDetails.icon, index.ToString(), attrDetails.name, Strings.DataSetSource_AggregatedAttribute, attrDetails.obj);
                yield return prop;
                index++;
            }

            index = 1;
            foreach (var sort in table.TableOperations.OfType<CombineSources>().SelectMany(cs => cs.Sorts))
            {
                // A sort without an original attribute shows "*" as both text and icon.
                var desc = "*";
                var icon = "*";
                if (sort.OriginalAttribute != null)
                {
                    desc = sort.OriginalAttribute.DisplayName;
                    // A dynamic sort shows only the attribute name and keeps the default icon,
                    // since it has no fixed direction.
                    if (!sort.IsDynamic)
                    {
                        desc = desc + " - " + (sort.Sort == Sort.Ascending ? Strings.Ascending : Strings.Descending);
                        icon = sort.Sort == Sort.Ascending ? "f088" : "f087";
                    }
                }
                yield return new ObjectSummaryPropertyDescriptor(icon.ToIcon(), index.ToString(), desc, Strings.DataSetOrder, sort);
                index++;
            }

            // Implicit parameters are listed only for server-side data sets whose table has no
            // single AddSource root.
            if (root == null && !obj.IsClientSide)
            {
                index = 1;
                foreach (var implicitParameter in obj.ImplicitParameters.ToList())
                {
                    var icon = obj.GetIconForExpression(implicitParameter.Value);
                    // Uses a generic comparison icon when the parameter's value yields none.
                    if (icon.IsEmpty())
                        icon = Strings.Icons.VariableComparison.ToIcon();
                    yield return new ObjectSummaryPropertyDescriptor(icon, index.ToString(), implicitParameter.DisplayName, Strings.ImplicitParameter, implicitParameter);
                    index++;
                }
            }
        }

    }
}
