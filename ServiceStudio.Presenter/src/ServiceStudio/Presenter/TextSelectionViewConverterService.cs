/*
 * Converts between the view's 1-based row-and-column selections and the presenter's
 * index-plus-length selections over the same source string. Each direction walks the source from
 * its start, splitting rows only at '\n'.
 */
using ServiceStudio.View;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter
{
    public class TextSelectionViewConverterService : ITextSelectionViewConverterService
    {
        #region Constants
        /// <summary>
        /// Only '\n' ends a row, so a '\r' before it counts as an ordinary column.
        /// </summary>
        private const char ROW_SEPARATOR = '\n';
        #endregion
        
        public TextSelectionViewConverterService()
        {
        }

        public TextSelection ConvertFromView(ServiceStudio.View.TextSelection selection, string source)
        {
            var selectionStart = TranslatePositionIntoIndex(source, selection.RowStart, selection.ColumnStart);
            var selectionEnd =  TranslatePositionIntoIndex(source, selection.RowEnd, selection.ColumnEnd);

            if (selectionStart < 0 || selectionEnd < 0)
            {
                return new TextSelection(0, 0);
            }

            return new TextSelection(selectionStart, (selectionEnd - selectionStart));            
        }

        public ServiceStudio.View.TextSelection ConvertToView(string source, TextSelection selection)
        {
            var selectionStart = TranslateIndexIntoPosition(source, selection.SelectionStart);
            // The end position comes from the index just past the selection.
            var selectionEnd = TranslateIndexIntoPosition(source, selection.SelectionStart + selection.SelectionLength);

            return new ServiceStudio.View.TextSelection(selectionStart.First, selectionEnd.First, selectionStart.Second, selectionEnd.Second);
        }    

        /// <summary>
        /// Each '\n' before the index starts a new row at column 1, and any other character moves
        /// one column right. Index 4 in "ab\ncd" gives row 2, column 2.
        /// </summary>
        private Pair<int,int> TranslateIndexIntoPosition(string source, int selectionStart)
        {
            int row = 1;
            int col = 1;

            for (int i = 0; i < source.Length && i < selectionStart; i++)
            {
                if (source[i] == ROW_SEPARATOR)
                {
                    col = 1;
                    row++;
                }
                else
                {
                    col++;
                }
            }

            return Pair.Create(row, col);
        }

        /// <summary>
        /// Skips row - 1 separators, then steps column - 1 characters along that row. Row 2, column
        /// 2 in "ab\ncd" reaches index 3, steps once and returns 4. If the row or text ends first,
        /// the source length is returned.
        /// </summary>
        private int TranslatePositionIntoIndex(string source, int row, int column)
        {
            int i;
            for (i = 0; i < source.Length; i++)
            {                
                if (row > 1)
                {
                    if (source[i] == ROW_SEPARATOR)
                    {
                        row--;
                    }
                    
                    continue;
                }

                if(column > 1)
                {
                    if (source[i] == ROW_SEPARATOR)
                    {
                        break;
                    }

                    column--;
                }
                else
                {
                    return i;
                }
                
            }

            return source.Length;            
        }
    }
}
