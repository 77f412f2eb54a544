/*
 * Stores Text and funnels every write through SetText. SetText normalises the value, skips
 * unchanged values, and makes the record, assign and notify steps under the object's write lock.
 */
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel;
using BridaNia.RuntimeCommon;

using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Properties;

namespace ServiceStudio.Expressions
{
	public sealed partial class ReferenceExpression
	{
        /// <summary>
        /// Backing field for Text; loading and undo deserialisation assign it directly.
        /// </summary>
        private string _text;
        #region Specific Properties
		
		#region Text
		
        /// <summary>
        /// Normalises the value first, so two inputs that differ only in the way
        /// FixEmptyStringAndNormalizeNewLines rewrites them count as the same and change nothing.
        /// </summary>
        private void SetText(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
            if (_text != value)
            {
                // The record, assign and notify steps run under the write lock, and the finally
                // block releases it even if one of them throws.
                EnterWriteLock();
                try
                {
                    // Called before the assignment, so the getter still reads the old text.
                    Operations.CreateChangeField<ReferenceExpression, string>(this, _textGetter, _textSetter, TextPropertyDescriptor.PropertyCSharpType);
                    _text = value;
                    // The update is raised while the lock is still held.
                    OnPropertyUpdate(TextPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        
        public string Text
        {
            get
            {
			 	return _text;
			}
			set
			{
			    // Ordinary assignments pass SetReason.PropertyChanged; merges call SetText with
			    // SetReason.Merge instead.
			    SetText(value, SetReason.PropertyChanged);
			}
		}
		#endregion 
		

		#endregion Specific Properties
	}
}
