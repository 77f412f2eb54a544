/*
 * Holds the SQL text last executed for a data set as a display property. The value lives in this
 * descriptor rather than in the model.
 */
using static global::ServiceStudio.Model.Nodes;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Commands;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public sealed partial class ExecutedSQLPropertyDescriptor : PropertyDescriptor<AbstractDataSet, string>
    {
        /// <summary>
        /// GetValue ignores obj, so all data sets read through one descriptor instance share this
        /// string.
        /// </summary>
        private string executedSQL;
        private static readonly PropertyDescriptorInfo ExecutedSQLPropertyInfo;
        static ExecutedSQLPropertyDescriptor()
        {
            ExecutedSQLPropertyInfo = new PropertyDescriptorInfo(PropertyType.ExecutedSQL, "ExecutedSQL", "Executed SQL", null, null,
                true, false, true, true, true, true, false, _ => null, null);
        }

        /// <summary>
        /// No metadata, getter or setter delegates are passed, because GetValue and SetValue
        /// replace them.
        /// </summary>
        public ExecutedSQLPropertyDescriptor() : base(ExecutedSQLPropertyInfo, null, null, null)
        {
            executedSQL = string.Empty;
        }

        public override string GetValue(AbstractDataSet obj)
        {
            return executedSQL;
        }

        protected override CommandResult SetValue(AbstractDataSet obj, string propValue)
        {
            // Only a real change bumps the data set's view generation; setting the same text does
            // nothing. No command result is ever produced.
            if (executedSQL != propValue)
            {
                executedSQL = propValue;
                obj.IncreaseViewGeneration();
            }
            return null;
        }

        protected override bool AllowToSetValueWhenReadOnly => true;

        protected override bool CanConvertToModel(AbstractDataSet obj, object propValue)
        {
            // Null is accepted, in addition to whatever the base conversion allows.
            return propValue == null || base.CanConvertToModel(obj, propValue);
        }
    }
}
