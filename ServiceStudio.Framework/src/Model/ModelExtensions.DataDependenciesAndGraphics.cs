/*
 * Keeps the dependency records of screen data sources in step with the expressions they use,
 * checks those dependencies, and sizes diagram nodes by measuring their text.
 * UpdateScreenDataSourceDependencies walks a data source with CollectDataSetExpressionsVisitor. It
 * then deletes and creates ViewDataSourceDependency objects so the stored set matches what the
 * expressions refer to. VerifyDataDependencies later reads that set and uses CheckLoopDependencies
 * to find cycles. GetSize measures comments and diagram entities through SkiaSharpGraphicsApi and
 * converts the pixel results with ViewToModelUnits, while the remaining extensions cover flows,
 * metadata cloning, bulk entity actions, object paths and an aggregate repair.
 */
using static global::ServiceStudio.Model.Nodes;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text.RegularExpressions;
using GoldParser;
using ServiceStudio.Clone;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.Properties;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Scope;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ServerCommunications;
using ServiceStudio.UIProviders;
using ServiceStudio.PluginAPI.Model;
using BridaNia.Model.UI;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Presenter;
using ServiceStudio.Verify;
using SkiaSharp;


namespace ServiceStudio.Model
{
    public static partial class ModelExtensions
    {
        /// <summary>
        /// Math.Round(15.96) gives 16, so view coordinates snap to multiples of 16.
        /// </summary>
        internal static readonly double GridSnappingPixels = Math.Round(15.96);

        /// <summary>
        /// Captures a prefix of the form "Entities.&lt;word&gt;." in the named group "prefix".
        /// </summary>
        private static Regex staticEntityRegex = new Regex("(?<prefix>Entities\\.\\w+\\.)");

        #region Data Dependencies

        internal static void UpdateScreenDataSourceDependencies(this IViewDataSourceWithDependencies parent)
        {
            // The visitor gathers every expression under the data source except those beneath
            // implicit data set parameters.
            var expressionsVisitor = new CollectDataSetExpressionsVisitor();
            parent.AsAbstractObject.Accept(expressionsVisitor);

            // This is a lazy query: each Contains call below runs it again, and so does Except,
            // always over the same visitor result.
            var newDependencies =
                expressionsVisitor.Expressions
                    .SelectMany(expr => expr.ReferedObjects.OfType<IViewDataSourceWithDependencies>())
                    .Distinct();

            // ToArray takes a snapshot first, because deleting a dependency changes the
            // ViewDataDependencies collection being filtered.
            parent.ViewDataDependencies.Where(dep => !newDependencies.Contains(dep.Dependency)).ToArray().Apply(dep => dep.Delete());

            // It is read after the deletions, so it only holds dependencies that are still wanted.
            var oldDependencies = parent.ViewDataDependencies.Select(dep => dep.Dependency);

            foreach (var newDep in newDependencies.Except(oldDependencies))
            {
                // A zombie data source gets no new dependency record, but a record already stored
                // for one is kept as long as an expression still refers to it.
                if (!newDep.AsAbstractObject.IsZombie)
                    new ViewDataSourceDependency(parent, newDep);
            }
        }

        /// <summary>
        /// When changing this widget, all the Widgets that depend on it can't keep using their cache
        /// </summary>
        internal static void InvalidateReferersDataDependencies(this IViewDataSourceWithDependencies parent)
        {
            // Every data action and data set of the same owner loses its cached verification
            // result, whether or not it actually depends on this one.
            foreach (var referer in parent.GetDataSourceDependants())
                referer.AsAbstractObject.InvalidateSelfVerifyCache();
        }

        /// <summary>
        /// Referers of the data-actions and data-sets
        /// </summary>
        private static IEnumerable<IViewDataSourceWithDependencies> GetDataSourceDependants(this IViewDataSourceWithDependencies self)
        {
            // The owner must be a web interactive content node; with any other parent the cast
            // yields null and the next line throws.
            var owner = self.GetParent() as NRNodes.AbstractWebInteractiveContentNode;

            return owner.DataActions.Cast<IViewDataSourceWithDependencies>().Concat(owner.DataSets.Cast<IViewDataSourceWithDependencies>());
        }

        internal static void VerifyDataDependencies(this IViewDataSourceWithDependencies self, Action<VerifyMessage> addMessage)
        {
            // This is reported without returning, so the dependency checks below still run for an
            // on-demand source that nothing refreshes.
            if (self.IsFetchOnDemand && !self.AsAbstractObject.Referers.OfType<RefreshQuery>().Any())
                addMessage(new VerifyMessage(self, VerifyMessageId.OnDemandDataSetMustBeRefreshed, self.AsAbstractObject.DisplayName));

            // Two or more dependencies are reported once and end the checks, so the loop below
            // sees at most one dependency and CheckLoopDependencies runs at most once.
            if (self.ViewDataDependencies.Count >= 2)
            {
                addMessage(new VerifyMessage(self, VerifyMessageId.InvalidDataSet_MultipleDependecy, self.AsAbstractObject.DisplayName));
                return;
            }

            foreach (var dependency in self.ViewDataDependencies)
            {
                var dependencySource = dependency.Dependency as IViewDataSourceWithDependencies;

                // A source that does not fetch on demand cannot depend on one that does; the
                // reverse pairing is accepted.
                if (!self.IsFetchOnDemand && dependencySource.IsFetchOnDemand)
                {
                    addMessage(new VerifyMessage(self, VerifyMessageId.InvalidDataSet_InconsistentDependency, self.AsAbstractObject.DisplayName, dependencySource.AsAbstractObject.DisplayName));
                    return;
                }

                if (CheckLoopDependencies(self))
                {
                    addMessage(new VerifyMessage(self, VerifyMessageId.InvalidDataSet_LoopDependecy, self.AsAbstractObject.DisplayName));
                    return;
                }
            }
        }

        /// <summary>
        /// Searches the dependency graph with a worklist starting at original and returns true as
        /// soon as any reachable source depends back on original. Example: A depends on B, B on C
        /// and C on A. Processing A queues B, B queues C, and C's dependency equals A, so the
        /// result is true. The verified set stops revisits, so a cycle that does not pass through
        /// original ends with false.
        /// </summary>
        private static bool CheckLoopDependencies(IViewDataSourceWithDependencies original)
        {
            // Original sits in both collections from the start, so it is processed first and never
            // queued again.
            var dependenciesToProcess = Collections.CreateSSCollection(original);
            var verifiedDependecies = Collections.CreateSSCollection(original);

            while (!dependenciesToProcess.IsEmpty())
            {
                var sourceDependency = dependenciesToProcess.First();
                foreach (var dependency in sourceDependency.ViewDataDependencies)
                {
                    var dependencySource = dependency.Dependency as IViewDataSourceWithDependencies;
                    if (dependencySource == original)
                        return true;

                    if (!verifiedDependecies.Contains(dependencySource))
                    {
                        dependenciesToProcess.Add(dependencySource);
                        verifiedDependecies.Add(dependencySource);
                    }
                }
                // Each entry is removed only after its dependencies are queued, so First keeps
                // picking unprocessed entries until the worklist is empty.
                dependenciesToProcess.Remove(sourceDependency);
            }
            return false;
        }

        #endregion

        #region Aggregate

        /// <summary>
        /// True when the reference has no direct children at all.
        /// </summary>
        internal static bool IsEmptyReference(this Reference reference)
        {
            return !reference.DirectChildren.Any();
        }

        internal static IEnumerable<AbstractObject> Flows(this Reference reference)
        {
            // NR web flows come first in the sequence, then web flows.
            return reference.ReferenceNRWebFlows.Cast<AbstractObject>().Concat(reference.ReferenceWebFlows.Cast<AbstractObject>());
        }

        internal static IEnumerable<AbstractObject> EmptyFlows(this Reference reference)
        {
            // A flow counts as empty only when it has no direct children.
            return from flow in reference.Flows()
                   where flow.DirectChildren.IsEmpty()
                   select flow;
        }

        #endregion

        #region Metadata

        internal static void CreateMissingMetadata(this IObjectWithMetadata obj)
        {
            // Templates come from the owning eSpace for the object's runtime type. Each one is
            // cloned onto the object only when no metadata with the same Name exists yet, so
            // repeated calls add nothing and existing values stay untouched.
            foreach (var metadata in obj.OwnerESpace.GetInitialMetadataFor(obj.GetType()))
            {
                if(!obj.Metadata.Any(m => m.Name == metadata.Name))
                    ObjectCloner.CloneObject(metadata, obj);
            }
        }

        #endregion

        /// <summary>
        /// Only create, update and create-or-update actions have a bulk counterpart, which is the
        /// create-or-update-all action on the same entity. It is offered for client entities, or
        /// for other entities when the bulk feature can be used in both server and Service Studio
        /// for this eSpace. SingleOrDefault throws if the entity has more than one such action, and
        /// the return value is true exactly when an action was found.
        /// </summary>
        public static bool TryGetEquivalentBulkEntityAction(this AbstractEntityAction entityAction,
            out AbstractEntityAction bulkEntityAction)
        {
            var entityActionKind = entityAction.AbstractEntityActionKind;

            switch (entityActionKind)
            {
                case EntityActions.CreateEntity.Kind _:
                case EntityActions.UpdateEntity.Kind _:
                case EntityActions.CreateOrUpdateEntity.Kind _:
                    bulkEntityAction = entityAction.Parent.IsClientEntity || ServiceStudio.ModelFeatures.ModelFeatures.CanBeUsedInServerAndServiceStudio(ServiceStudio.ModelFeatures.ModelFeatures.BulkEntityActions, entityAction.OwnerESpace)
                    ? entityAction.Parent.EntityActions.SingleOrDefault(
                        a => a.AbstractEntityActionKind is EntityActions.CreateOrUpdateAllEntity.Kind)
                    : null;
                    break;

                default:
                    bulkEntityAction = null;
                    break;
            }

            return bulkEntityAction != null;
        }

        public static string ObjectFullPath(this AbstractObject obj, bool includeESpace, bool objToString)
        {
            // Builds the path from the object outward by prepending each ancestor. Example: object
            // B in folder F, whose parent A has no folder, gives "B", then "F\B", then "A\F\B".
            var path = string.Empty;
            for (; obj != null; obj = obj.GetParent())
            {
                // With includeESpace false the walk stops below the eSpace; with it true, the
                // eSpace and any of its own parents are included.
                if (obj is ESpace && !includeESpace)
                    break;

                // The separator is added only when something is already in the path, so the first
                // segment gets no trailing backslash.
                if (!StringUtils.IsEmpty(path))
                    path = "\\" + path;

                path = (objToString ? obj.ToString() : obj.DisplayName) + path;

                // If the object's kind places it in an eSpace tree folder, that folder goes ahead
                // of the object's own segment.
                var folder = obj.AbstractObjectKind.GetESpaceTreeFolderForObject(obj);
                if (!StringUtils.IsEmpty(folder))
                    path = folder + "\\" + path;
            }
            return path;
        }

        #region TruckChange Healing

        /// <summary>
        /// When Aggregate is the parent from GroupByAttribute we need to whe can have the condition that
        /// recreates the group field to avoid errors on TrueChange
        /// </summary>
        /// <param name="attribute">GroupByAtribute Aggregate field</param>
        public static void VerifyIntegrityAndFixIfNecessary(this GroupByAttribute attribute)
        {
            // There is nothing to repair while the attribute still has preview attributes.
            if (attribute.PreviewAttributes.Any()) return;

            // The new AttributeReference is created inside a Command run in the presenter context
            // of the eSpace's aggregator, labelled with the given text.
            Command.Execute(Runtime.Instance.GetAggregator(attribute.OwnerESpace).GetPresenterContext()
                                    , "Aggregate healed by TrueChange"
                                    , () => { new AttributeReference(attribute); });
        }

        #endregion


        #region Verify Messages

        /// <summary>
        /// True only for the inbound and outbound required-connector messages.
        /// </summary>
        public static bool IsRequiredConnectorError(this VerifyMessageId messageId)
           => messageId.IsOneOf(
               VerifyMessageId.RequiredConnector_In,
               VerifyMessageId.RequiredConnector_Out);

        #endregion

        #region Node units conversion

        public static int ViewToModelUnits(this int viewValue)
        {
            return ViewToModelUnits((double)viewValue);
        }

        public static int ViewToModelUnits(this float viewValue)
        {
            return ViewToModelUnits((double)viewValue);
        }

        /// <summary>
        /// The int cast truncates toward zero, so fractional model units are dropped rather than
        /// rounded.
        /// </summary>
        public static int ViewToModelUnits(this double viewValue)
        {
            return (int)(viewValue / ViewToModelScale);
        }

        public static double ModelToViewUnits(this int modelValue)
        {
            // Scales to view units, then rounds to the nearest multiple of GridSnappingPixels.
            // Math.Round uses banker's rounding: a scaled value of 40 gives 40/16 = 2.5, which
            // rounds to 2 and yields 32, and 24 gives 1.5, which also rounds to 2 and yields 32.
            return Math.Round((modelValue * ViewToModelScale) / GridSnappingPixels ) *  GridSnappingPixels;
        }

        public static Pair<int, int> GetSize(this AbstractNode node)
        {
            // Only comments and diagram entities are measured; every other node gets the fixed
            // default size.
            switch (node)
            {
                case Nodes.Comment comment:
                    return GetCommentNodeSize(comment);
                case DiagramEntity diagramEntity:
                    return GetDiagramEntitySize(diagramEntity);
                default:
                    return ModelFrameworkConstants.NodeSizes.DefaultNodeSize;
            }
        }

        private static Pair<int, int> GetCommentNodeSize(Nodes.Comment comment)
        {
            // A null comment text is measured as an empty string.
            return (comment.Text ?? string.Empty).GetCommentNodeSize();
        }

        public static Pair<int, int> GetCommentNodeSize(this string commentText)
        {
            IGraphicsApi graphicsApi = new SkiaSharpGraphicsApi();
            var textSize = graphicsApi.MeasureString(commentText, AbstractNodeKind<Nodes.Comment.Kind>.Instance);
            // The text size is converted to model units and then raised to at least 914 wide and
            // 399 high, so short or empty comments still get a minimum box.
            return Pair.Create(Math.Max(textSize.Width.ViewToModelUnits(), 914), Math.Max(textSize.Height.ViewToModelUnits(), 399));
        }

        private static Pair<int, int> GetDiagramEntitySize(DiagramEntity diagramEntity)
        {
            var entity = diagramEntity.Entity;
            var attrs = entity.EntityAttributes;

            IGraphicsApi graphicsApi = new SkiaSharpGraphicsApi();
            // The width comes from the widest of the attribute names and the entity's own name,
            // measured with the font registered for the diagram entity kind.
            double textWidth = attrs.Select(attr => attr.DisplayName).Concat(entity.DisplayName).Max(displayName =>
                graphicsApi.MeasureString(displayName, diagramEntity.AbstractObjectKind).Width);
            // Adds fixed padding in view units before converting: 24 plus 5 to the width, and 28
            // plus 16 per attribute plus 5 to the height. With three attributes the height is 28 +
            // 48 + 5 = 81 view units.
            return Pair.Create(
                (24d +
                 textWidth +
                 5d).ViewToModelUnits(),
                (28 +
                 attrs.Count() * 16 +
                 5).ViewToModelUnits());
        }
        #endregion

        /// <summary>
        /// Collects expressions in visit order; because OnEnter for expressions returns Continue,
        /// nested expressions are collected alongside their parents.
        /// </summary>
        private sealed class CollectDataSetExpressionsVisitor : RecursiveVisitor
        {
            private readonly List<AbstractExpression> expressions;

            public IEnumerable<AbstractExpression> Expressions
            {
                get { return expressions; }
            }

            public CollectDataSetExpressionsVisitor()
            {
                expressions = new List<AbstractExpression>();
            }

            /// <summary>
            /// Skipping children keeps expressions below implicit data set parameters out of the
            /// collected list.
            /// </summary>
            public override VisitorResult OnEnter(DataSetImplicitParameter obj)
            {
                return VisitorResult.SkipChildren;
            }

            public override VisitorResult OnEnter(AbstractExpression obj)
            {
                expressions.Add(obj);
                return VisitorResult.Continue;
            }
        }

        internal class SkiaSharpGraphicsApi : IGraphicsApi
        {
            public StringSize MeasureString(string text, AbstractObjectKind nodeKind)
            {
                // A kind without a registered font falls back to the first entry the dictionary
                // enumerates instead of failing.
                if (!Fonts.TryGetValue(nodeKind, out var font))
                    font = Fonts.First().Value;

                return InnerMeasureString(text, font);
            }

            private static StringSize InnerMeasureString(string text, WidgetFont font)
            {
                // A new paint is created and disposed on every call, so no paint state is shared
                // between measurements.
                using (var paint = new SKPaint())
                {
                    paint.IsAntialias = true;
                    paint.LcdRenderText = true;
                    paint.TextAlign = SKTextAlign.Left;
                    paint.TextEncoding = SKTextEncoding.Utf16;

                    paint.Typeface = SKTypeface.FromFamilyName(font.FamilyName);
                    paint.TextSize = font.PixelSize;

                    SKRect bounds = SKRect.Empty;
                    // The result is the width and height of the bounds rectangle that Skia fills
                    // in for the text at this typeface and size.
                    paint.MeasureText(text, ref bounds);

                    return new StringSize(bounds.Width, bounds.Height);
                }
            }

            public ImageMetadata GetImageFormatAndMeasures(MemoryStream stream)
            {
                // The codec reads the encoded data from the stream to get the format and pixel
                // dimensions.
                using (var sKCodec = SKCodec.Create(stream))
                {
                    var imagemetadata = new ImageMetadata();
                    imagemetadata.Format = ImageFormats.Unknown;

                    imagemetadata.Format = ToImageFormat(sKCodec.EncodedFormat);
                    imagemetadata.Width = sKCodec.Info.Width;
                    imagemetadata.Height = sKCodec.Info.Height;

                    return imagemetadata;
                }
            }

            /// <summary>
            /// Only PNG, JPEG, GIF and ICO are recognised; any other encoded format maps to
            /// Unknown.
            /// </summary>
            private static ImageFormats ToImageFormat(SKEncodedImageFormat format)
            {
                switch(format)
                {
                    case SKEncodedImageFormat.Png:
                        return ImageFormats.Png;
                    case SKEncodedImageFormat.Jpeg:
                        return ImageFormats.Jpg;
                    case SKEncodedImageFormat.Gif:
                        return ImageFormats.Gif;
                    case SKEncodedImageFormat.Ico:
                        return ImageFormats.Ico;
                    default:
                        return ImageFormats.Unknown;
                }
            }

            /// <summary>
            /// Fonts are keyed by node kind, with sizes in pixels; only diagram entities and
            /// comments have entries.
            /// </summary>
            private static readonly Dictionary<AbstractObjectKind, WidgetFont> Fonts = new Dictionary<AbstractObjectKind, WidgetFont>{
                { AbstractNodeKind<DiagramEntity.Kind>.Instance, new WidgetFont {FamilyName = "Trebuchet MS", PixelSize = 11.68f}},
                { AbstractNodeKind<Nodes.Comment.Kind>.Instance, new WidgetFont {FamilyName = "Tahoma",        PixelSize = 10.746f}},
            };

            /// <summary>
            /// Holds the family name and pixel size used to configure the Skia paint.
            /// </summary>
            private class WidgetFont
            {
                public string FamilyName { get; set; }

                public float PixelSize { get; set; }
            }
        }

        /// <summary>
        /// Immutable width and height of measured text, in view units.
        /// </summary>
        internal struct StringSize
        {
            public float Width { get; }

            public float Height { get; }

            public StringSize(float width, float height)
            {
                Width = width;
                Height = height;
            }
        }

        internal class SystemDrawingGraphicsApi : IGraphicsApi
        {
            /// <summary>
            /// A single shared 1×1 bitmap graphics context serves every measurement and is used
            /// only to measure text.
            /// </summary>
            private static readonly Graphics graphics = Graphics.FromImage(new Bitmap(1, 1));

            /// <summary>
            /// Sizes here are in points, the default unit of this Font constructor.
            /// </summary>
            private static Dictionary<AbstractObjectKind, Font> fonts = new Dictionary<AbstractObjectKind, Font>{
                {AbstractNodeKind<DiagramEntity.Kind>.Instance, new Font("Segoe UI,Trebuchet MS", 8)},
                {AbstractNodeKind<Nodes.Comment.Kind>.Instance, new Font("Tahoma", 8)},
            };

            public StringSize MeasureString(string text, AbstractObjectKind nodeKind)
            {
                // The indexer throws KeyNotFoundException for a kind without a font, whereas the
                // Skia version falls back.
                var size = graphics.MeasureString(text, fonts[nodeKind]);
                return new StringSize(size.Width, size.Height);
            }

            public ImageMetadata GetImageFormatAndMeasures(MemoryStream stream)
            {
                // Image.FromStream decodes the stream, and its RawFormat and dimensions fill the
                // metadata.
                using (var image = global::System.Drawing.Image.FromStream(stream))
                {
                    var imagemetadata = new ImageMetadata();
                    imagemetadata.Format = ImageFormats.Unknown;

                    imagemetadata.Format = ToImageFormat(image.RawFormat);
                    imagemetadata.Width = image.Width;
                    imagemetadata.Height = image.Height;

                    return imagemetadata;
                }
            }

            /// <summary>
            /// Compares against the standard System.Drawing formats with Equals; anything else maps
            /// to Unknown.
            /// </summary>
            private ImageFormats ToImageFormat(global::System.Drawing.Imaging.ImageFormat format)
            {
                if (format.Equals(global::System.Drawing.Imaging.ImageFormat.Png))
                {
                    return ImageFormats.Png;
                }

                if (format.Equals(global::System.Drawing.Imaging.ImageFormat.Jpeg))
                {
                    return ImageFormats.Jpg;
                }

                if (format.Equals(global::System.Drawing.Imaging.ImageFormat.Gif))
                {
                    return ImageFormats.Gif;
                }

                if (format.Equals(global::System.Drawing.Imaging.ImageFormat.Icon))
                {
                    return ImageFormats.Ico;
                }
                return ImageFormats.Unknown;
            }
        }
    }
}
