/*
 * Supplies expression-type rules, mandatory validation and default values for the ComboBox widget,
 * a sealed partial class whose other members live elsewhere. For each expression property it picks
 * the types the expression must produce, falling back to the base widget for properties it does
 * not handle, then lets a per-class hook adjust that choice. Validation for the Mandatory property
 * is routed to that property's descriptor, while other properties go to the base class. Three
 * read-only properties give defaults for mandatory, effective width and effective left margin.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using GoldParser;
using Newtonsoft.Json;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using SkiaSharp;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Services;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Commands;
using ServiceStudio.Undo;
using ServiceStudio.Expressions;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.Import;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Model.HtmlModel;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
/*************************************************
** THIS FILE IS AUTO-GENERATED - DO NOT CHANGE ***
*************************************************/
namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        /// <summary>This widget allows the <see cref='ServiceStudio.Model.WebWidgets.Input' /> of <see cref='ServiceStudio.Model.WebWidgets.ComboBoxOption' /> sub-widgets and returns a value (such as <see cref='ServiceStudio.Model.WebWidgets.Text' />, <see cref='ServiceStudio.Model.WebWidgets.Integer' />, <see cref='ServiceStudio.Model.WebWidgets.LongInteger' />, <see cref='ServiceStudio.Model.WebWidgets.Decimal' /> or <see cref='ServiceStudio.Model.WebWidgets.Boolean' />) based on user choice.</summary>
        public sealed partial class ComboBox : AbstractTopLevelWidgetWithParentEditRecordAndValidation, BridaNia.Model.UI.Web.Widgets.IComboBoxWidget, Interfaces.IWidgetWithMandatory, Interfaces.IObjectWithSizeProperties, IComboBox, PluginAPI.Model.UI.Legacy.IComboBox, PluginAPI.Model.UI.Legacy.IGenericInput, PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor {
            /// <summary>
            /// Maps a property to the expression types it accepts. For example, the Mandatory
            /// property yields a Boolean type bound to OwnerESpace, and the source record list must
            /// be a List.
            /// </summary>
            public sealed override ServiceStudio.Expressions.RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty) {
                PropertyDescriptor property = exprProperty.AsPropertyDescriptor;
                ServiceStudio.Expressions.RequiredTypes requiredTypes;
                // Variable and special variable accept any type. Properties not matched by these
                // branches get whatever the base class requires.
                if(property == VariablePropertyDescriptor)
                    requiredTypes = ServiceStudio.Expressions.RequiredTypes.Any;
                else if(property == MandatoryPropertyDescriptor)
                    requiredTypes = new ServiceStudio.Expressions.RequiredTypes(OwnerESpace, TypeKind.Boolean);
                else if(property == SourceRecordListPropertyDescriptor)
                    requiredTypes = new ServiceStudio.Expressions.RequiredTypes(OwnerESpace, TypeKind.List);
                else if(property == SpecialVariablePropertyDescriptor)
                    requiredTypes = ServiceStudio.Expressions.RequiredTypes.Any;
                else
                    requiredTypes = base.GetRequiredExpressionTypes(exprProperty);
                // The chosen value is passed by ref, so this hook can replace or adjust it before
                // it is returned, whichever branch produced it.
                GetRequiredExpressionTypesOverride(exprProperty, ref requiredTypes);
                return requiredTypes;
            }

            public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage) {
                // Only the Mandatory property is checked by its own descriptor. The early return
                // keeps the base validation from also running for it.
                if(exprProperty.AsPropertyDescriptor == MandatoryPropertyDescriptor) {
                    MandatoryPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                    return;
                }
                base.ValidateMandatoryOfExpression(exprProperty, addMessage);
            }

            /// <summary>
            /// The default is held as expression text rather than as a bool.
            /// </summary>
            public string MandatoryDefaultValue => "False";
            /// <summary>
            /// By default the width stretches and the left margin follows the container margin.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidthDefaultValue => BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.Stretch;
            public BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeftDefaultValue => BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType.ContainerMargin;
        }
    }
}
