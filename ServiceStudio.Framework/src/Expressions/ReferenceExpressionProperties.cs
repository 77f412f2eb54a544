/*
 * Static descriptors for the type and Text properties. Each has a getter/setter pair over the raw
 * backing field, which the change-recording calls receive. Each also has metadata, and Text
 * additionally has a descriptor that routes reads and writes through the public Text property.
 */
using System;

using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel;
using BridaNia.RuntimeCommon;

using ServiceStudio.Common;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

using static BridaNia.Model.Implementation.Expressions.ExpressionProperties;
using ServiceStudio.Serialization;

namespace ServiceStudio.Expressions
{
	public sealed partial class ReferenceExpression
	{
		#region Type property

        /// <summary>
        /// Reads and writes _type directly; the type setter passes this pair when it records a
        /// change.
        /// </summary>
        private static readonly Func<ReferenceExpression, ExpressionTypeReference> _typeGetter = obj => obj._type;
		private static readonly Action<ReferenceExpression, ExpressionTypeReference> _typeSetter = (obj, val) => obj._type = val;

        /// <summary>
        /// Metadata named after ExpressionProperties.Type; the XML load and save helpers pass it.
        /// </summary>
        private static readonly FrameworkPropertyMetadata typePropertyMetadata = new FrameworkPropertyMetadata(ExpressionProperties.Type.Name, false, true);

		#endregion // Type property
		#region Text property

        /// <summary>
        /// Raw accessors for _text, bypassing SetText; SetText passes them when it records a
        /// change.
        /// </summary>
        private static readonly Func<ReferenceExpression, string> _textGetter = obj => obj._text;
		private static readonly Action<ReferenceExpression, string> _textSetter = (obj, val) => obj._text = val;

        /// <summary>
        /// Metadata for Text whose default value is string.Empty.
        /// </summary>
        public static readonly PropertyMetadata TextPropertyMetadata = new PropertyMetadata(@"Text", null, false, string.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, false, null);

        /// <summary>
        /// The descriptor's setter goes through Text, so edits made through it are normalised,
        /// recorded and announced by SetText.
        /// </summary>
        public static readonly PropertyDescriptor TextPropertyDescriptor = new StringPropertyDescriptor<ReferenceExpression>(
            new PropertyDescriptorInfo(PropertyType.String, @"Text", @"Text", null, null, false, false, false, true, true, true, false, obj => null, null),
            o => TextPropertyMetadata,
            @obj => @obj.Text,
            (@obj, val) => @obj.Text = val,
            false
        );

		#endregion // Text property
	}
}
