using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Verify;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter {

    /// <summary>
    /// Portraits a service that can be used to decorate text fields on BridaNia language.
    /// </summary>
    public class BaseDecorationService : IDecorationService {
        protected readonly PropertyDescriptor propertyInEdition;
        protected readonly AbstractObject objectInEdition;
        internal ITextSelectionViewConverterService textSelectionViewConverter = new TextSelectionViewConverterService();

        public BaseDecorationService(AbstractObject objectInEdition, PropertyDescriptor propertyInEdition) {
            this.propertyInEdition = propertyInEdition;
            this.objectInEdition = objectInEdition;
        }

        /// <summary>
        /// Gets the tooltip of the first error or warning decoration in case hovering position hits its position.
        /// </summary>
        public string GetErrorOrWarningTooltip(int hoverPosition, LanguageDecoration[] decorations) {
            // OrderBy on a bool puts false before true, so a warning is found before an error when
            // both are present. The sort is stable, so the original order holds within each type.
            LanguageDecoration decoration = decorations.OrderBy(d => d.type == DecorationType.Error).
                                                        FirstOrDefault(d => d.type.IsOneOf(new [] { DecorationType.Error, DecorationType.Warning} ));
            // Only columns are compared; the hover position is treated as a column, and both ends
            // of the range count as a hit.
            if (hoverPosition >= decoration.range.startCol && hoverPosition <= decoration.range.endCol) {
                return decoration.tooltip;
            }
            // An empty string means there is no tooltip at this position.
            return "";
        }

        /// <summary>
        /// Returns an array with all the decorations in Bridania Language (Errors, Warnings, ...)
        /// </summary>
        public virtual LanguageDecoration[] CreateDecorations(string text) {
            List<LanguageDecoration> decorations = new List<LanguageDecoration>();
            // At most one error or warning decoration is produced, so the array holds zero or one
            // item.
            LanguageDecoration? errorWarningDecoration = this.CreateErrorWarningDecoration(text);

            if (errorWarningDecoration != null) { 
                decorations.Add((LanguageDecoration)errorWarningDecoration); 
            }
            
            return decorations.ToArray();
        }

        /// <summary>
        /// Converts a decoration on the Presenter TextSelection syntax to the ServiceStudio.View TextSelection syntax
        /// </summary>
        /// <param name="text">textInEdition</param>
        /// <param name="startPos">text position where the Decoration starts</param>
        /// <param name="length">Length of the text piece where the decoration applies</param>
        /// <param name="type">decoration type</param>
        /// <param name="tooltip">decoration tooltip</param>
        protected LanguageDecoration ConvertDecorationToView(string text, int startPos, int length, DecorationType type, string tooltip = "") {
            // Message positions are flat offsets into the text; the view needs rows and columns,
            // so the offset and length go through the converter.
            var viewRange = textSelectionViewConverter.ConvertToView(text, new TextSelection(startPos, length));

            return new LanguageDecoration(){
                range = new DecorationRange(){ startRow = viewRange.RowStart, startCol = viewRange.ColumnStart, endRow = viewRange.RowEnd, endCol = viewRange.ColumnEnd},
                type = type,
                tooltip = tooltip
            };
        }

        /// <summary>
        /// Creates an error/warning decoration and returns it.
        /// </summary>
        /// <returns>The error/warning decoration.</returns>
        protected LanguageDecoration? CreateErrorWarningDecoration(string text) {
            // Only the first visible textual error or warning message is used; later messages are
            // ignored.
            foreach (VerifyMessage message in propertyInEdition.GetVisibleAssociatedVerifyMessages(objectInEdition)) {
                if (message is TextualVerifyMessage textualMessage && message.Type.IsOneOf(new[] { MessageType.Error, MessageType.Warning})) {
                    // This default is always overwritten, because the filter above allows only
                    // Error and Warning.
                    DecorationType decorationType = default;
                    if (message.Type == MessageType.Error) {
                        decorationType = DecorationType.Error;
                    }
                    else if (message.Type == MessageType.Warning) {
                        decorationType = DecorationType.Warning;
                    }

                    return this.ConvertDecorationToView(
                        text, textualMessage.StartPosition, textualMessage.Length, decorationType, textualMessage.MessageDefinition.Detail.ToMultiLineToolTipString()
                    );
                }
            }
            // Null when no message is textual with type Error or Warning.
            return null;
        }
    }
}
