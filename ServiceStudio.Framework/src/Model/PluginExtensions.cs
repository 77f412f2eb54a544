/*
 * Translates values between the editor's model types and the plugin API types, in both directions,
 * through static extension methods that share no state. Most members are switch tables over enums.
 * Some of them throw InvalidOperationException on a value they have no case for, while others fall
 * back to Undefined, None or Other, so a caller must know which kind it is calling. Several
 * methods cast plugin interfaces to concrete model classes, which works only when the plugin
 * object is backed by that model class. AsDropResult builds a model drop result from a plugin's
 * drop feedback by chaining several of these helpers, and GetRequiredTypes chains AsPropertyType
 * with the property-type table to find which type kinds a property accepts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using DropFeedback = ServiceStudio.PluginAPI.DragDrop.DropFeedback;
using ImageType = BridaNia.Model.Implementation.Enumerations.ImageType;
using InputType = BridaNia.Model.Implementation.Enumerations.InputType;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;
using SegmentationKind = BridaNia.MetaModel.Enumerations.SegmentationKind;
using TypeKind = BridaNia.RuntimeCommon.TypeKind;
using PlugInTypeKind = BridaNia.Model.Plugins.TypeKind;
using PlugInPropertyType = BridaNia.Model.Plugins.PropertyType;
using PlugInSegmentationKind = BridaNia.Model.Plugins.SegmentationKind;
using InteractionType = ServiceStudio.Presenter.InteractionType;
using Property = ServiceStudio.PluginAPI.Descriptors.Properties.Property;
using CustomObjectDescriptor = ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor;
using ICustomWidget = ServiceStudio.PluginAPI.Model.UI.ICustomWidget;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model {

  /// <summary>
  /// Has no fields, so its methods can be called in any order and from any caller without setup.
  /// </summary>
  public static class PluginExtensions {

    /// <summary>
    /// Maps the four grid layouts one to one. Any other value throws rather than quietly falling
    /// back to a default layout.
    /// </summary>
    public static ServiceStudio.PluginAPI.Model.UI.GridType AsPlugInGridType(this BridaNia.Model.Implementation.Enumerations.GridType gridtype) {
      switch (gridtype) {
        case BridaNia.Model.Implementation.Enumerations.GridType.Grid:
          return ServiceStudio.PluginAPI.Model.UI.GridType.Grid;
        case BridaNia.Model.Implementation.Enumerations.GridType.List:
          return ServiceStudio.PluginAPI.Model.UI.GridType.List;
        case BridaNia.Model.Implementation.Enumerations.GridType.Sequential:
          return ServiceStudio.PluginAPI.Model.UI.GridType.Sequential;
        case BridaNia.Model.Implementation.Enumerations.GridType.Datagrid:
          return ServiceStudio.PluginAPI.Model.UI.GridType.Datagrid;
        default:
          // The message carries the unmatched value, so the failing enum member can be read from
          // the exception text.
          throw new InvalidOperationException("Missing case in switch for gridtype: " + gridtype);
      }
    }

    /// <summary>
    /// Inverse of AsImageType over the same three members, so converting one way and back returns
    /// the starting value.
    /// </summary>
    public static ServiceStudio.PluginAPI.Model.UI.Legacy.ImageType AsPlugInImageType(this ImageType imageType) {
      switch (imageType) {
        case ImageType.Thumbnail:
          return ServiceStudio.PluginAPI.Model.UI.Legacy.ImageType.Thumbnail;
        case ImageType.Font:
          return ServiceStudio.PluginAPI.Model.UI.Legacy.ImageType.Font;
        case ImageType.ExtentedFont:
          return ServiceStudio.PluginAPI.Model.UI.Legacy.ImageType.ExtentedFont;
        default:
          throw new InvalidOperationException("Missing case in switch for imageType: " + imageType);
      }
    }

    /// <summary>
    /// Strict like its inverse: an image type with no case here throws instead of returning a
    /// default.
    /// </summary>
    public static ImageType AsImageType(this ServiceStudio.PluginAPI.Model.UI.Legacy.ImageType imageType) {
      switch (imageType) {
        case ServiceStudio.PluginAPI.Model.UI.Legacy.ImageType.Thumbnail:
          return ImageType.Thumbnail;
        case ServiceStudio.PluginAPI.Model.UI.Legacy.ImageType.Font:
          return ImageType.Font;
        case ServiceStudio.PluginAPI.Model.UI.Legacy.ImageType.ExtentedFont:
          return ImageType.ExtentedFont;
        default:
          throw new InvalidOperationException("Missing case in switch for imageType: " + imageType);
      }
    }

    /// <summary>
    /// Inverse of AsInputType over four members; a round trip such as Password to the plugin type
    /// and back returns Password.
    /// </summary>
    public static ServiceStudio.PluginAPI.Model.UI.Legacy.InputType AsPlugInInputType(this InputType inputType) {
      switch (inputType) {
        case InputType.Text:
          return ServiceStudio.PluginAPI.Model.UI.Legacy.InputType.Text;
        case InputType.Datetime:
          return ServiceStudio.PluginAPI.Model.UI.Legacy.InputType.Datetime;
        case InputType.Password:
          return ServiceStudio.PluginAPI.Model.UI.Legacy.InputType.Password;
        case InputType.Search:
          return ServiceStudio.PluginAPI.Model.UI.Legacy.InputType.Search;
        default:
          throw new InvalidOperationException("Missing case in switch for inputType: " + inputType);
      }
    }

    public static InputType AsInputType(this ServiceStudio.PluginAPI.Model.UI.Legacy.InputType inputType) {
      switch (inputType) {
        case ServiceStudio.PluginAPI.Model.UI.Legacy.InputType.Text:
          return InputType.Text;
        case ServiceStudio.PluginAPI.Model.UI.Legacy.InputType.Datetime:
          return InputType.Datetime;
        case ServiceStudio.PluginAPI.Model.UI.Legacy.InputType.Password:
          return InputType.Password;
        case ServiceStudio.PluginAPI.Model.UI.Legacy.InputType.Search:
          return InputType.Search;
        default:
          throw new InvalidOperationException("Missing case in switch for inputType: " + inputType);
      }
    }

    /// <summary>
    /// This mapping is lossy. Record and Structure both become Structure, Decimal becomes Currency,
    /// and WebUrl becomes Web. Any kind without a case, for example Time, gives Undefined instead
    /// of throwing, so Time converted here and back through AsTypeKind ends up as Undefined, not
    /// Time.
    /// </summary>
    public static PlugInTypeKind AsPlugInTypeKind(this TypeKind kind) {
      switch (kind) {
        case TypeKind.Text:
          return PlugInTypeKind.Text;
        case TypeKind.Html:
          return PlugInTypeKind.Html;
        case TypeKind.PhoneNumber:
          return PlugInTypeKind.PhoneNumber;
        case TypeKind.WebUrl:
          return PlugInTypeKind.Web;
        case TypeKind.Email:
          return PlugInTypeKind.Email;
        case TypeKind.Json:
          return PlugInTypeKind.Json;
        case TypeKind.DateTime:
          return PlugInTypeKind.DateTime;
        case TypeKind.Date:
          return PlugInTypeKind.Date;
        case TypeKind.Decimal:
          // The plugin side names this kind Currency. The reverse AsTypeKind maps both Currency
          // and the plugin's Decimal back to Decimal.
          return PlugInTypeKind.Currency;
        case TypeKind.LongInteger:
          return PlugInTypeKind.LongInteger;
        case TypeKind.Integer:
          return PlugInTypeKind.Integer;
        case TypeKind.Identifier:
          return PlugInTypeKind.Identifier;
        case TypeKind.Double:
          return PlugInTypeKind.Double;
        case TypeKind.Boolean:
          return PlugInTypeKind.Boolean;
        case TypeKind.BinaryData:
          return PlugInTypeKind.BinaryData;
        case TypeKind.Open:
          return PlugInTypeKind.Open;
        case TypeKind.Entity:
          return PlugInTypeKind.Entity;
        // Both kinds fold into one plugin kind, so a Record sent through this method and back
        // through AsTypeKind returns as Structure.
        case TypeKind.Record:
        case TypeKind.Structure:
          return PlugInTypeKind.Structure;
        default:
          return PlugInTypeKind.Undefined;
      }
    }

    /// <summary>
    /// Reverse of AsPlugInTypeKind. It also handles Time and the plugin's Decimal, which that
    /// mapping never produces. Any other plugin kind, Undefined included, gives Undefined.
    /// </summary>
    public static TypeKind AsTypeKind(this PlugInTypeKind type) {
      switch (type) {
        case PlugInTypeKind.Text:
          return TypeKind.Text;
        case PlugInTypeKind.DateTime:
          return TypeKind.DateTime;
        case PlugInTypeKind.Currency:
        case PlugInTypeKind.Decimal:
          return TypeKind.Decimal;
        case PlugInTypeKind.Date:
          return TypeKind.Date;
        case PlugInTypeKind.Time:
          return TypeKind.Time;
        case PlugInTypeKind.Integer:
          return TypeKind.Integer;
        case PlugInTypeKind.Boolean:
          return TypeKind.Boolean;
        case PlugInTypeKind.LongInteger:
          return TypeKind.LongInteger;
        case PlugInTypeKind.Double:
          return TypeKind.Double;
        case PlugInTypeKind.Structure:
          return TypeKind.Structure;
        case PlugInTypeKind.Entity:
          return TypeKind.Entity;
        case PlugInTypeKind.Web:
          return TypeKind.WebUrl;
        case PlugInTypeKind.Email:
          return TypeKind.Email;
        case PlugInTypeKind.Identifier:
          return TypeKind.Identifier;
        case PlugInTypeKind.PhoneNumber:
          return TypeKind.PhoneNumber;
        case PlugInTypeKind.Html:
          return TypeKind.Html;
        case PlugInTypeKind.Open:
          return TypeKind.Open;
        case PlugInTypeKind.BinaryData:
          return TypeKind.BinaryData;
        case PlugInTypeKind.Json:
          return TypeKind.Json;
        default:
          return TypeKind.Undefined;
      }
    }

    /// <summary>
    /// Maps the seven named tiers by name. Every other value, the model's None included, reaches
    /// the default and gives the plugin's None.
    /// </summary>
    public static PlugInSegmentationKind AsPluginSegmentationKind(this SegmentationKind type) {
      switch (type) {
        case SegmentationKind.Gold:
          return PlugInSegmentationKind.Gold;
        case SegmentationKind.Silver:
          return PlugInSegmentationKind.Silver;
        case SegmentationKind.Bronze:
          return PlugInSegmentationKind.Bronze;
        case SegmentationKind.Platinum:
          return PlugInSegmentationKind.Platinum;
        case SegmentationKind.Copper:
          return PlugInSegmentationKind.Copper;
        case SegmentationKind.Diamond:
          return PlugInSegmentationKind.Diamond;
        case SegmentationKind.Steel:
          return PlugInSegmentationKind.Steel;
        default:
          return PlugInSegmentationKind.None;
      }
    }

    /// <summary>
    /// The parent must be a model AbstractObject and the created instance must implement the widget
    /// interface. Otherwise the explicit casts throw InvalidCastException. The name, null by
    /// default, is passed on to CreateInstance unchanged.
    /// </summary>
    public static ICustomWidget CreateWidget(this ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets parent, CustomObjectDescriptor widgetDescriptor, string name = null) {
      return (ICustomWidget)widgetDescriptor.CreateInstance<ServiceStudio.Model.Interfaces.ICustomObject>((AbstractObject)parent, name);
    }

    /// <summary>
    /// The parameter and the result are both the aliased ServiceStudio.Presenter.InteractionType,
    /// so the four listed cases return themselves and every other value becomes Other.
    /// </summary>
    public static InteractionType AsPluginInteractionType(this ServiceStudio.Presenter.InteractionType interactionType) {
      switch (interactionType) {
        case ServiceStudio.Presenter.InteractionType.ESpaceTreeContextMenu:
          return InteractionType.ESpaceTreeContextMenu;
        case ServiceStudio.Presenter.InteractionType.FlowEditorContextMenu:
          return InteractionType.FlowEditorContextMenu;
        case ServiceStudio.Presenter.InteractionType.UIEditorContextMenu:
          return InteractionType.UIEditorContextMenu;
        case ServiceStudio.Presenter.InteractionType.UIEditorToolBar:
          return InteractionType.UIEditorToolBar;
        default:
          return InteractionType.Other;
      }
    }

    /// <summary>
    /// Unlike the plugin type-kind mapping, Record maps to Record here, not to Structure.
    /// Unmapped values give Undefined.
    /// </summary>
    public static TypeKind AsTypeKind(this PlugInPropertyType propType) {
      // Has no cases for Currency or String, although AsPropertyType maps those plugin types to
      // Decimal and Text. Here they reach the default and give Undefined.
      switch (propType) {
        case PlugInPropertyType.Text:
          return TypeKind.Text;
        case PlugInPropertyType.Html:
          return TypeKind.Html;
        case PlugInPropertyType.DateTime:
          return TypeKind.DateTime;
        case PlugInPropertyType.Date:
          return TypeKind.Date;
        case PlugInPropertyType.Decimal:
          return TypeKind.Decimal;
        case PlugInPropertyType.Integer:
          return TypeKind.Integer;
        case PlugInPropertyType.Entity:
          return TypeKind.Entity;
        case PlugInPropertyType.Record:
          return TypeKind.Record;
        case PlugInPropertyType.LongInteger:
          return TypeKind.LongInteger;
        case PlugInPropertyType.Boolean:
          return TypeKind.Boolean;
        case PlugInPropertyType.PhoneNumber:
          return TypeKind.PhoneNumber;
        case PlugInPropertyType.Email:
          return TypeKind.Email;
        case PlugInPropertyType.Identifier:
          return TypeKind.Identifier;
        case PlugInPropertyType.Double:
          return TypeKind.Double;
        case PlugInPropertyType.Web:
          return TypeKind.WebUrl;
        case PlugInPropertyType.Json:
          return TypeKind.Json;
        case PlugInPropertyType.Open:
          return TypeKind.Open;
        default:
          return TypeKind.Undefined;
      }
    }

    /// <summary>
    /// Casts the descriptor to AbstractProperty to read its underlying plugin type, then converts
    /// that type with AsPropertyType. That call throws for an unmatched type, so this method throws
    /// too.
    /// </summary>
    public static TypeKind[] GetRequiredTypes(this Property prop) {
      var propType = AsPropertyType(((BridaNia.Model.Plugins.AbstractProperty) prop).UnderlyingType);

      // A Variable property has no single kind. Its declared supported types are each converted by
      // the matching AsTypeKind overload, so an empty supported-type list gives an empty array,
      // unlike the other path.
      if (propType == PropertyType.Variable)
        return ((ServiceStudio.PluginAPI.Descriptors.Properties.VariableProperty) prop).SupportedTypes.Select(supportedType => AsTypeKind(supportedType)).ToArray();
      // Example: a plugin Image property becomes BinaryData in AsPropertyType and so requires
      // BinaryData, although the table below maps PropertyType.Image to Text.
      return GetRequiredTypes(propType);
    }

    /// <summary>
    /// Several property types collapse into one required kind. LongInteger requires Integer,
    /// DateTime requires Date and Double requires Decimal. Callers checking compatibility
    /// therefore get the broader kind, not the exact one. Unlisted types yield a one-element array
    /// holding Undefined, never an empty array.
    /// </summary>
    public static TypeKind[] GetRequiredTypes(this PropertyType propType) {
      // Every case allocates a new array, so a caller may change the returned array without
      // affecting later calls.
      switch (propType) {
        case PropertyType.Integer:
        case PropertyType.LongInteger:
          return new[] { TypeKind.Integer };
        case PropertyType.Date:
        case PropertyType.DateTime:
          return new[] { TypeKind.Date };
        case PropertyType.Decimal:
        case PropertyType.Double:
          return new[] { TypeKind.Decimal };
        case PropertyType.Html:
        // Both Html spellings require the same Html kind.
        case PropertyType.Html_String:
          return new[] { TypeKind.Html };
        case PropertyType.Text:
        case PropertyType.Identifier:
        case PropertyType.Email:
        case PropertyType.Web:
        case PropertyType.Phone:
        // These media types require Text in this table. A plugin property of these types still
        // reaches BinaryData through AsPropertyType, because that mapping runs first.
        case PropertyType.Image:
        case PropertyType.VideoFile:
        case PropertyType.AudioFile:
        case PropertyType.File:
        case PropertyType.Native_Type:
        case PropertyType.TextHeading:
        case PropertyType.Color:
        case PropertyType.CssClass:
        case PropertyType.Style:
        case PropertyType.Label:
        case PropertyType.Tooltip:
        case PropertyType.Placeholder:
        case PropertyType.Title:
        case PropertyType.Name:
        case PropertyType.Description:
        case PropertyType.JavaScript:
        case PropertyType.Css:
        case PropertyType.Font:
        case PropertyType.Format:
        case PropertyType.Mask:
        case PropertyType.Locale:
          return new[] { TypeKind.Text };
        case PropertyType.Boolean:
        // Both spellings of the boolean property type give the same Boolean requirement.
        case PropertyType.BOOLEAN:
          return new[] { TypeKind.Boolean };
        case PropertyType.BinaryData:
          return new[] { TypeKind.BinaryData };
        case PropertyType.Entity:
          return new[] { TypeKind.Entity };
        case PropertyType.Record:
          return new[] { TypeKind.Record };
        // Types such as Expression, Enumeration and ObjectReference end here. Variable also ends
        // here when called directly, because only the Property overload expands its supported
        // types.
        default:
          return new TypeKind[] { TypeKind.Undefined };
      }
    }

    /// <summary>
    /// A null feedback gives a null result instead of a result with empty parts. The other nested
    /// conversions each deal with their own missing values.
    /// </summary>
    public static ServiceStudio.DragDrop.DropResult AsDropResult(this DropFeedback dropFeedback) {
      if (dropFeedback == null) {
        return null;
      }
      // A selection is built only when both parts are set. For example, start 5 with length 3
      // gives TextSelection(5, 3), while start 5 with no length gives null.
      var textSelection = dropFeedback.TextSelectionStart.HasValue && dropFeedback.TextSelectionLength.HasValue ? new Presenter.TextSelection(dropFeedback.TextSelectionStart.Value, dropFeedback.TextSelectionLength.Value) : null;
      return new ServiceStudio.DragDrop.DropResult(
        new ServiceStudio.DragDrop.DropFeedback(
          dropFeedback.DropType?.AsDropType() ?? ServiceStudio.DragDrop.DropType.Undefined,
          dropFeedback.Icon.ToIcon(),
          dropFeedback.Text,
          dropFeedback.DropTargetOverride.AsDropTarget(),
          dropFeedback.AsDropTargetRelativeLocation()),
        Enumerable.Empty<AbstractObjectKind>(),
        ((AbstractObject)dropFeedback.NewObject).ToEnumerable(),
        !dropFeedback.NewElementsAlreadyInOrder,
        textSelection,
        null,
        ((AbstractObject)dropFeedback.ObjectToSelect).ToEnumerable()
      );
    }

    /// <summary>
    /// Explicit cast: a plugin type that is not backed by AbstractType throws InvalidCastException.
    /// </summary>
    public static ServiceStudio.Model.AbstractType AsAbstractType(this ServiceStudio.PluginAPI.Model.IType type) {
      return (ServiceStudio.Model.AbstractType)type;
    }

    /// <summary>
    /// Throws InvalidCastException when the object is not an AbstractObject; a null reference casts
    /// to null.
    /// </summary>
    public static ServiceStudio.Model.AbstractObject AsAbstractObject(this ServiceStudio.PluginAPI.Model.IModelObject obj) {
      return (ServiceStudio.Model.AbstractObject)obj;
    }

    /// <summary>
    /// Same conversion as the IModelObject overload, for custom objects, with the same cast
    /// failure.
    /// </summary>
    public static ServiceStudio.Model.AbstractObject AsAbstractObject(this ServiceStudio.PluginAPI.Model.ICustomObject obj) {
      return (ServiceStudio.Model.AbstractObject)obj;
    }

    /// <summary>
    /// Throws InvalidCastException for a widget that is not backed by AbstractWidget.
    /// </summary>
    public static ServiceStudio.Model.AbstractWidget AsAbstractWidget(this ServiceStudio.PluginAPI.Model.UI.IWidget widget) {
      return (ServiceStudio.Model.AbstractWidget)widget;
    }

    /// <summary>
    /// Converts the plugin content-node interface to the model one by explicit cast, which throws
    /// when the object does not implement it.
    /// </summary>
    public static IContentNode AsContentNode(this ServiceStudio.PluginAPI.Model.UI.IContentNode obj) {
      return (IContentNode) obj;
    }

    /// <summary>
    /// Uses as, so an object that is not a drop target gives null instead of throwing.
    /// </summary>
    public static ServiceStudio.DragDrop.IDropTarget AsDropTarget(this ServiceStudio.PluginAPI.Model.IModelObject obj) {
      return obj as ServiceStudio.DragDrop.IDropTarget;
    }

    /// <summary>
    /// Gives null when the feedback, its relative location or that location's reference child is
    /// null. Otherwise it places the drop before or after the reference child according to the
    /// After flag.
    /// </summary>
    static private ServiceStudio.DragDrop.DropTargetRelativeLocation AsDropTargetRelativeLocation(this DropFeedback dropFeedback) {
      if (dropFeedback?.DropTargetRelativeLocation?.ReferenceChild == null) {
        return null;
      } else {
        return new ServiceStudio.DragDrop.BeforeOrAfterChildDropTargetRelativeLocation(dropFeedback.DropTargetRelativeLocation.ReferenceChild, dropFeedback.DropTargetRelativeLocation.After);
      }
    }

    /// <summary>
    /// Maps the seven plugin drop types one to one and throws for anything else. AsDropResult calls
    /// it only when a drop type is set.
    /// </summary>
    public static ServiceStudio.DragDrop.DropType AsDropType(this BridaNia.Model.Plugins.DropType dropType) {
      switch (dropType) {
        case BridaNia.Model.Plugins.DropType.Open:
          return ServiceStudio.DragDrop.DropType.Open;
        case BridaNia.Model.Plugins.DropType.Move:
          return ServiceStudio.DragDrop.DropType.Move;
        case BridaNia.Model.Plugins.DropType.Copy:
          return ServiceStudio.DragDrop.DropType.Copy;
        case BridaNia.Model.Plugins.DropType.Create:
          return ServiceStudio.DragDrop.DropType.Create;
        case BridaNia.Model.Plugins.DropType.LinkCreate:
          return ServiceStudio.DragDrop.DropType.LinkCreate;
        case BridaNia.Model.Plugins.DropType.LinkUpdate:
          return ServiceStudio.DragDrop.DropType.LinkUpdate;
        case BridaNia.Model.Plugins.DropType.Replace:
          return ServiceStudio.DragDrop.DropType.Replace;
        default:
          throw new InvalidOperationException("Missing case in switch for " + dropType);
      }
    }

    /// <summary>
    /// Reverse of AsPluginSegmentationKind but stricter: None maps explicitly and any unmatched
    /// value throws, while the forward mapping falls back to None.
    /// </summary>
    public static BridaNia.MetaModel.Enumerations.SegmentationKind AsSegmentationKind(this BridaNia.Model.Plugins.SegmentationKind segmentationKind) {
      switch (segmentationKind) {
        case BridaNia.Model.Plugins.SegmentationKind.None:
          return BridaNia.MetaModel.Enumerations.SegmentationKind.None;
        case BridaNia.Model.Plugins.SegmentationKind.Gold:
          return BridaNia.MetaModel.Enumerations.SegmentationKind.Gold;
        case BridaNia.Model.Plugins.SegmentationKind.Silver:
          return BridaNia.MetaModel.Enumerations.SegmentationKind.Silver;
        case BridaNia.Model.Plugins.SegmentationKind.Bronze:
          return BridaNia.MetaModel.Enumerations.SegmentationKind.Bronze;
        case BridaNia.Model.Plugins.SegmentationKind.Platinum:
          return BridaNia.MetaModel.Enumerations.SegmentationKind.Platinum;
        case BridaNia.Model.Plugins.SegmentationKind.Copper:
          return BridaNia.MetaModel.Enumerations.SegmentationKind.Copper;
        case BridaNia.Model.Plugins.SegmentationKind.Diamond:
          return BridaNia.MetaModel.Enumerations.SegmentationKind.Diamond;
        case BridaNia.Model.Plugins.SegmentationKind.Steel:
          return BridaNia.MetaModel.Enumerations.SegmentationKind.Steel;
        default:
          throw new InvalidOperationException("Missing case in switch for " + segmentationKind);
      }
    }

    /// <summary>
    /// Resolves only descriptors that wrap a custom property. Null arguments and any other
    /// descriptor kind give null.
    /// </summary>
    public static ServiceStudio.PluginAPI.Descriptors.Properties.Property AsPluginProperty(this ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor prop, ServiceStudio.Model.Interfaces.ICustomObject obj) {
      if (prop == null || obj == null) return null;
      if (prop is CustomPropertyWrapperPropertyDescriptor customProp) {
        var customDescriptor = customProp.WrappedProperty;
        // Finds the custom property whose effective-value descriptor equals the wrapped one. No
        // match gives null, but more than one match makes SingleOrDefault throw
        // InvalidOperationException.
        return obj.GetCustomProperties().SingleOrDefault(p => (p.EffectiveValuePropertyDescriptor == customDescriptor))?.Property;
      }
      return null;
    }

    /// <summary>
    /// Uses as, so any model object that is not a custom object gives null.
    /// </summary>
    public static ServiceStudio.Model.Interfaces.ICustomObject AsCustomObject(this AbstractObject obj) {
      return obj as ServiceStudio.Model.Interfaces.ICustomObject;
    }

    /// <summary>
    /// Many-to-one: Decimal and Currency become Decimal, Text and String become Text, Enumeration
    /// and Enum become Enumeration, and the binary and media types become BinaryData. Every value
    /// without a case throws.
    /// </summary>
    public static PropertyType AsPropertyType(this BridaNia.Model.Plugins.PropertyType propType) {
      switch(propType) {
        case BridaNia.Model.Plugins.PropertyType.Decimal:
        case BridaNia.Model.Plugins.PropertyType.Currency:
          return PropertyType.Decimal;
        case BridaNia.Model.Plugins.PropertyType.Integer:
          return PropertyType.Integer;
        case BridaNia.Model.Plugins.PropertyType.Text:
        case BridaNia.Model.Plugins.PropertyType.String:
          return PropertyType.Text;
        case BridaNia.Model.Plugins.PropertyType.TextHeading:
          return PropertyType.TextHeading;
        case BridaNia.Model.Plugins.PropertyType.Binded:
          return PropertyType.Binded;
        case BridaNia.Model.Plugins.PropertyType.BinaryData:
        case BridaNia.Model.Plugins.PropertyType.Image:
        case BridaNia.Model.Plugins.PropertyType.File:
        case BridaNia.Model.Plugins.PropertyType.VideoFile:
        case BridaNia.Model.Plugins.PropertyType.AudioFile:
          return PropertyType.BinaryData;
        case BridaNia.Model.Plugins.PropertyType.Entity:
          return PropertyType.Entity;
        case BridaNia.Model.Plugins.PropertyType.Record:
          return PropertyType.Record;
        case BridaNia.Model.Plugins.PropertyType.Variable:
          return PropertyType.Variable;
        case BridaNia.Model.Plugins.PropertyType.Expression:
          return PropertyType.Expression;
        case BridaNia.Model.Plugins.PropertyType.Html:
          return PropertyType.Html;
        case BridaNia.Model.Plugins.PropertyType.Enumeration:
        case BridaNia.Model.Plugins.PropertyType.Enum:
          return PropertyType.Enumeration;
        case BridaNia.Model.Plugins.PropertyType.Boolean:
          return PropertyType.Boolean;
        case BridaNia.Model.Plugins.PropertyType.ObjectReference:
          return PropertyType.ObjectReference;
        // A built-in property's value is its owner's own property (Property<object>); chosen: the tree holds no value for this
        case BridaNia.Model.Plugins.PropertyType.BuiltInProperty:
          return PropertyType.AnyObject;
        case BridaNia.Model.Plugins.PropertyType.Icon:
          return PropertyType.Icon;
        // The widget plugins' properties (ServiceStudio.Plugin.Widgets, ServiceStudio.Plugin.NRWidgets): each maps to the BridaNia.MetaModel type of the same meaning; chosen: the tree holds no value for this
        case BridaNia.Model.Plugins.PropertyType.SourceRecord:
          return PropertyType.WidgetSourceRecord;
        case BridaNia.Model.Plugins.PropertyType.SourceRecordList:
          return PropertyType.WidgetSourceRecordList;
        // The style names cross over: the plugin's LegacyStyle becomes Style, while the plugin's
        // Style becomes ExpressionStyle.
        case BridaNia.Model.Plugins.PropertyType.LegacyStyle:
          return PropertyType.Style;
        case BridaNia.Model.Plugins.PropertyType.Style:
          return PropertyType.ExpressionStyle;
        case BridaNia.Model.Plugins.PropertyType.LambdaExpression:
          return PropertyType.LambdaExpression;
        case BridaNia.Model.Plugins.PropertyType.TypeReference:
        case BridaNia.Model.Plugins.PropertyType.WidgetReference:
        case BridaNia.Model.Plugins.PropertyType.ImageReference:
        case BridaNia.Model.Plugins.PropertyType.InputParameterReference:
          // Four reference kinds collapse into ObjectReference, so which kind of reference it was
          // cannot be recovered from the result.
          return PropertyType.ObjectReference;
        default:
          throw new InvalidOperationException("Missing case in switch for " + propType);
      }
    }
  }
}
