/*
 * Describes a web screen node to a descriptor-driven property system. A cached list joins the base
 * node's descriptors with eight screen ones, and a name lookup checks those eight before deferring
 * to the base. Each public setter passes its value to a partial Set method tagged
 * SetReason.PropertyChanged, while getters read fields directly. Visitor hooks dispatch to the
 * overloads for this exact type, and validation runs the base checks before adding description and
 * title-expression checks.
 */
using System;
using System.Reactive;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Reactive.Disposables;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Verify;
using ServiceStudio.Commands;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
        public sealed partial class WebScreen: AbstractWebInteractiveContentNode, IObjectWithCustomizableIcon
        {
            /// <summary>
            /// Stays null until Properties is first read, then holds the combined array for every
            /// later read.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // Base descriptors come first, then the eight screen descriptors in the order
                    // listed. ToArray materialises the sequence once, so later reads neither
                    // enumerate base.Properties again nor see later changes to it.
                    if (properties == null)
                        properties = CollectionsExtensions.Concat<PropertyDescriptor>(base.Properties,
                            new PropertyDescriptor[]{
                                DescriptionPropertyDescriptor,
                                TitlePropertyDescriptor,
                                TitleExpressionPropertyDescriptor,
                                ImagePropertyDescriptor,
                                CustomURLPropertyDescriptor,
                                PageNamePropertyDescriptor,
                                URLStructurePropertyDescriptor,
                                PublicPropertyDescriptor}).ToArray<PropertyDescriptor>();
                    return properties;
                }
            }
            /// <summary>
            /// Compares against the eight screen descriptors in order and returns the first match.
            /// Any other name goes to the base lookup, so a screen descriptor here wins over a base
            /// descriptor with the same name.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == DescriptionPropertyDescriptor.Name)
                    return DescriptionPropertyDescriptor;
                if (name == TitlePropertyDescriptor.Name)
                    return TitlePropertyDescriptor;
                if (name == TitleExpressionPropertyDescriptor.Name)
                    return TitleExpressionPropertyDescriptor;
                if (name == ImagePropertyDescriptor.Name)
                    return ImagePropertyDescriptor;
                if (name == CustomURLPropertyDescriptor.Name)
                    return CustomURLPropertyDescriptor;
                if (name == PageNamePropertyDescriptor.Name)
                    return PageNamePropertyDescriptor;
                if (name == URLStructurePropertyDescriptor.Name)
                    return URLStructurePropertyDescriptor;
                if (name == PublicPropertyDescriptor.Name)
                    return PublicPropertyDescriptor;
                return base.GetPropertyByName(name);
            }
            /// <summary>
            /// Each property setter below calls its partial method with SetReason.PropertyChanged.
            /// Other callers of the Set methods can pass a different reason, which tells an
            /// ordinary property assignment apart from other kinds of change.
            /// </summary>
            partial void SetTitle(string value,SetReason reason);
            public string Title
            {
                get
                {
                    return _title;
                }
                set
                {
                    SetTitle(value,SetReason.PropertyChanged);
                }
            }
            partial void SetImage(byte[] value,SetReason reason);
            /// <summary>
            /// The getter returns the stored array reference itself. Changing its elements alters
            /// the node's image without going through SetImage.
            /// </summary>
            public byte[] Image
            {
                get
                {
                    return _image;
                }
                set
                {
                    SetImage(value,SetReason.PropertyChanged);
                }
            }
            partial void SetCustomURL(bool value,SetReason reason);
            public bool CustomURL
            {
                get
                {
                    return _customURL;
                }
                set
                {
                    SetCustomURL(value,SetReason.PropertyChanged);
                }
            }
            partial void SetPageName(string value,SetReason reason);
            public string PageName
            {
                get
                {
                    return _pageName;
                }
                set
                {
                    SetPageName(value,SetReason.PropertyChanged);
                }
            }
            partial void SetURLStructure(URLStructure value,SetReason reason);
            public URLStructure URLStructure
            {
                get
                {
                    return _urlStructure;
                }
                set
                {
                    SetURLStructure(value,SetReason.PropertyChanged);
                }
            }
            partial void SetPublic(bool value,SetReason reason);
            public bool Public
            {
                get
                {
                    return _public;
                }
                set
                {
                    SetPublic(value,SetReason.PropertyChanged);
                }
            }
            /// <summary>
            /// Double dispatch: the call resolves to the Visitor overload for WebScreen, not to one
            /// for the base node type.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // The VisitorResult from OnEnter goes back to the base traversal code, which
                // decides what to do next with it.
                return visitor.OnEnter(this);
            }
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// The base checks run first, so their messages come before the screen's own. In this
            /// method the description is limited to 2000 characters, and the title expression is
            /// then validated through its descriptor. Each finding is passed to addMessage, not
            /// returned.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
                TitleExpressionPropertyDescriptor.Validate(this, addMessage);
            }
            #region IObjectWithCustomizableIcon
            /// <summary>
            /// An explicit interface implementation, so this member is visible only through an
            /// IObjectWithCustomizableIcon reference. It returns the same image descriptor that
            /// Properties lists and GetPropertyByName returns.
            /// </summary>
            PropertyDescriptor IObjectWithCustomizableIcon.ImagePropertyDescriptor
            {
                get { return ImagePropertyDescriptor; }
            }
            #endregion
        }
    }
}
