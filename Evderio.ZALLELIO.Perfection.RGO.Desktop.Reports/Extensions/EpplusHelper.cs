namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.Reports.Extensions
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Evderio.ZALLELIO.Perfection.RGO.Desktop.Common.Extensions;
    using OfficeOpenXml;
    using OfficeOpenXml.Style;

    public static class EpplusHelper
    {
        private const double cMaxColumnWidth = 255;
        private const double cMaxRowHeight = 409;
        private const double cColumnWidthRatio = 7.5;
        private const double cRowHeightRatio = 1.3333333333333333;
        private const double cColumnBorderWidth = 6;
        private const double cRowBorderWidth = 6;

        static readonly Regex cDefaultAnchorRegex = new Regex(@"\%([\w.]+)\%");

        public const int MaxRow = 1048576;
        public const int MaxColumn = 16384;

        private static double GetSize(IEnumerable<int> indexes, Dictionary<int, double> sizes)
        {
            return indexes.Select(x => sizes[x]).DefaultIfEmpty(0).Sum();
        }

        private static void SetSize(IList<int> indexes, Dictionary<int, double> sizes, double size, bool greedy)
        {
            if (!indexes.Any()) return;

            var rangeSizes = indexes.Select(x => new { index = x, size = sizes[x] }).ToList();

            var currentSize = rangeSizes.Sum(x => x.size);
            var extraSize = size - currentSize;

            if (extraSize <= 0) return;

            if (rangeSizes.Count == 1)
            {
                var cell = rangeSizes.Single();
                sizes[cell.index] = cell.size + extraSize;
            }
            else if (greedy)
            {
                rangeSizes = rangeSizes
                    .OrderBy(x => x.size)
                    .ToList();

                double sz = 0;
                int idx = 0;
                foreach (var row in rangeSizes)
                {
                    if (idx > 0)
                    {
                        var levelSize = row.size * idx;
                        var levelingExtra = levelSize - sz;
                        if (levelingExtra >= extraSize)
                        {
                            break;
                        }
                    }
                    sz += row.size;
                    idx++;
                }

                double average = (sz + extraSize) / idx;
                foreach (var row in rangeSizes.Take(idx))
                {
                    sizes[row.index] = average;
                }
            }
            else
            {
                var mergedRowExtraHeight = extraSize / rangeSizes.Count;
                foreach (var row in rangeSizes)
                {
                    sizes[row.index] += mergedRowExtraHeight;
                }
            }
        }

        public static void AutoFitColumns(this ExcelWorksheet worksheet)
        {
            if (worksheet.Dimension == null) return;
            var range = worksheet.Cells[worksheet.Dimension.Address];
            range.AutoFitColumns();
        }

        /// <summary>
        /// Increases rows' height for specified range if it needs so.
        /// 
        /// </summary>
        /// <param name="range">Effected range of cells.</param>
        /// <param name="greedy">Determines how exactly to distribute extra height among rows in case
        /// when range spans across several rows and has height while increasing height of its internal
        /// rows. If it is set to true then 'greedy' algorithm will be used. It sorts rows by their heights
        /// , then takes rows starting with the smallest ones and calculates when an addition of each
        /// next row to the group starts to provide a smaller average height per row than when it is applied to fewer rows.
        /// If it is set to false then it will be distributed evenly so each row will have greater height.</param>
        public static void AutoFitRowHeight(this ExcelRangeBase range, bool greedy = true)
        {
            var rows = GetRows(range).ToDictionary(x => x.Row);
            var rowsHeights = rows.ToDictionary(x => x.Key, x => x.Value.Height);

            var bounds = GetCells(range)
                .GroupBy(x => x.Rows)
                .OrderBy(x => x.Key)
                .ToList();

            using (var bitmap = new Bitmap(1, 1))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                foreach (var boundRow in bounds)
                    foreach (var cell in boundRow)
                    {
                        // If the cell spans only in one row then it should influence the height
                        // of its row, otherwise all of its rows will have to be changed evenly.
                        var rowIndexes = cell.GetRowNumbers();
                        var rangeHeight = GetSize(rowIndexes, rowsHeights);
                        var textHeight = MeasureTextHeightInternal(graphics, cell);

                        if (textHeight > rangeHeight)
                        {
                            SetSize(rowIndexes, rowsHeights, textHeight, greedy);
                        }
                    }
            }

            foreach (var row in rowsHeights)
            {
                rows[row.Key].Height = row.Value;
            }
        }

        /// <summary>
        /// Increases columns' width for specified range if it needs so.
        /// 
        /// </summary>
        /// <param name="range">Effected range of cells.</param>
        /// <param name="greedy">Determines how exactly to distribute extra width among columns in case
        /// when range spans across several columns and has width while increasing width of its internal
        /// columns. If it is set to true then 'greedy' algorithm will be used. It sorts columns by their widths
        /// , then takes columns starting with the smallest ones and calculates when an addition of each
        /// next column to the group starts to provide a smaller average width per column than when it is applied to fewer columns.
        /// If it is set to false then it will be distributed evenly so each row will have greater width.</param>
        public static void AutoFitColumnWidth(this ExcelRangeBase range, bool greedy = true)
        {
            var columns = GetColumns(range).ToDictionary(x => x.ColumnMin);
            var columnsWidths = columns.ToDictionary(x => x.Key, x => x.Value.Width);

            var bounds = GetCells(range)
                .GroupBy(x => x.Columns)
                .OrderBy(x => x.Key)
                .ToList();

            using (var bitmap = new Bitmap(1, 1))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                foreach (var boundRow in bounds)
                    foreach (var cell in boundRow)
                    {
                        // If the cell spans only in one column then it should influence the width
                        // of its column, otherwise all of its columns will have to be changed evenly.
                        var columnIndexes = cell.GetColumnNumbers();
                        var rangeWidth = GetSize(columnIndexes, columnsWidths);
                        var textWidth = MeasureTextWidthInternal(graphics, cell);

                        if (textWidth > rangeWidth)
                        {
                            SetSize(columnIndexes, columnsWidths, textWidth, greedy);
                        }
                    }
            }

            foreach (var column in columnsWidths)
            {
                columns[column.Key].Width = column.Value;
            }
        }

        public static double MeasureTextHeight(this ExcelRangeBase range)
        {
            return MeasureTextHeight(GetTextValue(range), range.Style.Font, GetWidth(range));
        }

        public static double MeasureTextWidth(this ExcelRangeBase range)
        {
            return MeasureTextWidth(GetTextValue(range), range.Style.Font);
        }

        public static double MeasureTextHeight(string text, ExcelFont font, double width)
        {
            if (string.IsNullOrEmpty(text)) return 0;

            using (var bitmap = new Bitmap(1, 1))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                return MeasureTextHeightInternal(graphics, text, font, width);
            }
        }

        public static double MeasureTextWidth(string text, ExcelFont font)
        {
            if (string.IsNullOrEmpty(text)) return 0;

            using (var bitmap = new Bitmap(1, 1))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                return MeasureTextWidthInternal(graphics, text, font);
            }
        }

        private static double MeasureTextHeightInternal(Graphics graphics, ExcelRangeBase range)
        {
            return MeasureTextHeightInternal(graphics, GetTextValue(range), range.Style.Font, GetWidth(range));
        }

        private static double MeasureTextWidthInternal(Graphics graphics, ExcelRangeBase range)
        {
            return MeasureTextWidthInternal(graphics, GetTextValue(range), range.Style.Font);
        }

        private static double MeasureTextHeightInternal(Graphics graphics, string text, ExcelFont font, double width)
        {
            if (string.IsNullOrEmpty(text)) return 0;

            var pixelWidth = ToPixelWidth(width);
            using (var drawingFont = GetDrawingFont(font))
            {
                var textRect = graphics.MeasureString(text, drawingFont, pixelWidth);
                return Math.Min(ToExcelHeight(textRect.Height), cMaxRowHeight);
            }
        }

        private static double MeasureTextWidthInternal(Graphics graphics, string text, ExcelFont font)
        {
            if (string.IsNullOrEmpty(text)) return 0;

            using (var drawingFont = GetDrawingFont(font))
            {
                var textRect = graphics.MeasureString(text, drawingFont);
                return Math.Min(ToExcelWidth(textRect.Width), cMaxColumnWidth);
            }
        }

        private static Font GetDrawingFont(ExcelFont font)
        {
            return new Font(font.Name, font.Size, GetFontStyle(font));
        }

        private static FontStyle GetFontStyle(ExcelFont font)
        {
            var style = FontStyle.Regular;
            if (font.Bold) style |= FontStyle.Bold;
            if (font.Italic) style |= FontStyle.Italic;
            if (font.Strike) style |= FontStyle.Strikeout;
            if (font.UnderLine) style |= FontStyle.Underline;

            return style;
        }

        private static int ToPixelHeight(double excelHeight, double border = cRowBorderWidth)
        {
            return Convert.ToInt32(excelHeight * cRowHeightRatio - border);
        }

        private static double ToExcelHeight(double pixelHeight, double border = cRowBorderWidth)
        {
            return (pixelHeight + cRowBorderWidth) / cRowHeightRatio;
        }

        private static int ToPixelWidth(double excelWidth, double border = cColumnBorderWidth)
        {
            return Convert.ToInt32(excelWidth * cColumnWidthRatio - border);
        }

        private static double ToExcelWidth(double pixelWidth, double border = cColumnBorderWidth)
        {
            return (pixelWidth + border) / cColumnWidthRatio;
        }

        private static string GetTextValue(ExcelRangeBase range)
        {
            // Text get property will return cell text boundaries for any range even for specific cell.
            if (range.Rows > 1 || range.Columns > 1)
            {
                // Only first cell will be processed.
                range = range.Worksheet.Cells[range.Start.Row, range.Start.Column];
            }
            return range.Text;
        }

        /// <summary>
        /// Fill range with provided data and apply specified anchors (marked with % symbols)
        /// with specified cell action.
        /// </summary>
        /// <param name="range">The range to be filled</param>
        /// <param name="data">Data for filling with unique anchor as a key and value.</param>
        /// <param name="excludeAnchors">Anchors to avoid from processing.</param>
        /// <param name="cellAction">Action to with cell after filling with data.</param>
        /// <param name="anchorRegex">Regex for cell processing.</param>
        public static void FillWithData(this ExcelRangeBase range, IDictionary<string, object> data, ICollection<string> excludeAnchors = null, Action<ExcelRange> cellAction = null, Regex anchorRegex = null)
        {
            for (var row = range.Start.Row; row <= range.End.Row; row++)
            {
                for (var column = range.Start.Column; column <= range.End.Column; column++)
                {
                    var cell = range.Worksheet.Cells[row, column];
                    if (cell.ReplaceAnchorsWithData(data, excludeAnchors, anchorRegex))
                    {
                        cellAction?.Invoke(cell);
                    }
                }
            }
        }

        private static bool ReplaceAnchorsWithData(this ExcelRangeBase cell, IDictionary<string, object> data, ICollection<string> excludeAnchors = null, Regex anchorRegex = null)
        {
            anchorRegex = anchorRegex ?? cDefaultAnchorRegex;

            var cv = cell.Text;
            var matches = anchorRegex.Matches(cv);

            if (matches.Count > 0)
            {
                if (matches.Count == 1 && cv == matches[0].Value)
                {
                    var m = matches[0];
                    var anchor = m.Groups[1].Value;
                    if (excludeAnchors != null && excludeAnchors.Contains(anchor)) return false;

                    if (!data.ContainsKey(anchor)) return false;
                    var val = data[anchor];
                    cell.Value = val;
                    return true;
                }
                else
                {
                    var changed = false;
                    foreach (var m in matches.OfType<Match>().ToList())
                    {
                        var anchor = m.Groups[1].Value;

                        if (excludeAnchors != null && excludeAnchors.Contains(anchor)) continue;
                        if (!data.ContainsKey(anchor)) continue;

                        var sv = m.Value;
                        var val = data[anchor];
                        cv = cv.Replace(sv, val?.ToString() ?? "");
                        changed = true;
                    }
                    if (changed)
                        cell.SetValue(cv);
                    return changed;
                }
            }

            return false;
        }

        /// <summary>
        /// Set value according to its type.
        /// <remarks>
        /// Inner Value setter can cast to integer value for some values. Use this method to set some value 'as is'.
        /// </remarks>
        /// </summary>
        /// <param name="range"></param>
        /// <param name="value"></param>
        public static void SetValue(this ExcelRangeBase range, object value)
        {
            Type type = null;
            if (value != null) type = value.GetType();

            if (type != null)
                range.SetValueType(type);

            range.Value = value;
        }


        public static void SetValueType(this ExcelRangeBase range, Type type)
        {
            if (type == typeof(string))
            {
                range.Style.Numberformat.Format = "@";
            }
            if (type == typeof(DateTime) || type == typeof(DateTime?))
            {
                range.Style.Numberformat.Format = "mm-dd-yy";
            }
            if (type == typeof(double) || type == typeof(double?) || type == typeof(float) || type == typeof(float?))
            {
                range.Style.Numberformat.Format = "0.00E+00";
            }
            if (type == typeof(decimal) || type == typeof(decimal?))
            {
                // Must be set to nothing because of inner Value setter behavior:
                // it considers this value as decimal and casts it to int.
            }
        }

        /// <summary>
        /// Fill <paramref name="worksheet"/> row with <paramref name="values"/>, beginning with the first column.
        /// </summary>
        public static void FillRow(this ExcelWorksheet worksheet, int row, params object[] values)
        {
            worksheet.FillRow(row, 1, null, values);
        }

        /// <summary>
        /// Fill <paramref name="worksheet"/> row with <paramref name="values"/>, beginning with the first column.
        /// Also apply <paramref name="styleAction"/> for each cell.
        /// </summary>
        public static void FillRow(this ExcelWorksheet worksheet, int row, Action<ExcelRange, int> styleAction, params object[] values)
        {
            worksheet.FillRow(row, 1, styleAction, values);
        }

        /// <summary>
        /// Fill <paramref name="worksheet"/> row with <paramref name="values"/>, beginning with the specified column.
        /// </summary>
        public static void FillRow(this ExcelWorksheet worksheet, int row, int startColumn, params object[] values)
        {
            worksheet.FillRow(row, startColumn, null, values);
        }

        /// <summary>
        /// Fill <paramref name="worksheet"/> row with <paramref name="values"/>, beginning with the specified column.
        /// Also apply <paramref name="styleAction"/> for each cell.
        /// </summary>
        public static void FillRow(this ExcelWorksheet worksheet, int row, int startColumn, Action<ExcelRange, int> styleAction, params object[] values)
        {
            for (var i = 0; i < values.Length; i++)
            {
                var cell = worksheet.Cells[row, startColumn + i];
                var val = values[i];
                if (val is Type type)
                    cell.SetValueType(type);
                else cell.SetValue(val);

                styleAction?.Invoke(cell, i);
            }
        }

        /// <summary>
        /// Copy width of cells in <paramref name="source"/> range
        /// to cells in destination starting range. Destination is allowed to be other worksheet.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        /// <param name="copyColumnWidths"></param>
        public static void CopySizes(this ExcelRangeBase source, ExcelRangeBase destination, bool copyColumnWidths = true, bool copyRowHeights = true)
        {
            var worksheet = destination.Worksheet;

            if (copyColumnWidths)
            {
                var widths = source.GetColumns().Select(x => new { Width = x.Width }).ToList();
                for (int i = 0; i < widths.Count; i++)
                {
                    var width = widths[i];
                    var column = worksheet.Column(destination.Start.Column + i);
                    column.Width = width.Width;
                }
            }

            if (copyRowHeights)
            {
                var heights = source.GetRows().Select(x => new { Height = x.Height, CustomHeight = x.CustomHeight }).ToList();
                for (var i = 0; i < heights.Count; i++)
                {
                    var height = heights[i];
                    var row = worksheet.Row(destination.Start.Row + i);
                    row.Height = height.Height;
                    row.CustomHeight = height.CustomHeight;
                }
            }
        }


        public static double GetWidth(this ExcelRangeBase range)
        {
            return range.GetColumns().Sum(x => x.Width);
        }

        public static double GetHeight(this ExcelRangeBase range)
        {
            return range.GetRows().Sum(x => x.Height);
        }

        public static List<int> GetColumnNumbers(this ExcelRangeBase range)
        {
            var result = new List<int>();
            var chunkStart = range.Start.Column;
            var count = range.Columns;

            for (var i = 0; i < count; i++)
            {
                result.Add(i + chunkStart);
            }

            return result;
        }

        public static List<int> GetRowNumbers(this ExcelRangeBase range)
        {
            var result = new List<int>();
            var chunkStart = range.Start.Row;
            var count = range.Rows;

            for (var i = 0; i < count; i++)
            {
                result.Add(i + chunkStart);
            }

            return result;
        }

        public static List<ExcelColumn> GetColumns(this ExcelRangeBase range)
        {
            var worksheet = range.Worksheet;
            var columnNumbers = range.GetColumnNumbers();
            var columns = columnNumbers.Select(x => worksheet.Column(x)).ToList();
            return columns;
        }

        public static List<ExcelRow> GetRows(this ExcelRangeBase range)
        {
            var worksheet = range.Worksheet;
            var rowNumbers = range.GetRowNumbers();
            var rows = rowNumbers.Select(x => worksheet.Row(x)).ToList();
            return rows;
        }

        public static List<ExcelRangeBase> GetCells(this ExcelRangeBase range)
        {
            var bounds = new List<ExcelRangeBase>();
            var boundAddresses = new HashSet<string>();

            var worksheet = range.Worksheet;

            var startRow = range.Start.Row;
            var startColumn = range.Start.Column;

            var rows = range.Rows;
            var columns = range.Columns;

            for (int i = 0; i < rows; i++)
                for (int j = 0; j < columns; j++)
                {
                    var cell = worksheet.Cells[i + startRow, j + startColumn].GetMergedCell();
                    if (boundAddresses.Contains(cell.Address)) continue;
                    boundAddresses.Add(cell.Address);
                    bounds.Add(cell);
                }

            return bounds;
        }

        public static ExcelRangeBase GetMergedCell(this ExcelRangeBase source)
        {
            if (source.Merge)
            {
                var mergeId = source.Worksheet.GetMergeCellId(source.Start.Row, source.Start.Column);
                var address = source.Worksheet.MergedCells[mergeId - 1];
                return source.Worksheet.Cells[address];
            }

            return source;
        }

        /// <summary>
        /// Merges cell with <paramref name="endRow"/> and <paramref name="endCol"/> as bottom-right range bounds
        /// and current cell as top-lef range bounds.
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="endRow"></param>
        /// <param name="endCol"></param>
        /// <returns></returns>
        public static ExcelRange MergeCellsRB(this ExcelRangeBase cell, int endRow, int endCol)
        {
            var range = cell.Worksheet.Cells[cell.Start.Row, cell.Start.Column, endRow, endCol];
            range.Merge = true;
            return range;
        }

        /// <summary>
        /// Merges cells where <paramref name="totalRows"/> and <paramref name="totalColumns"/> count represent
        /// the distance from current to required bottom-right bound.
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="totalRows"></param>
        /// <param name="totalColumns"></param>
        /// <returns></returns>
        public static ExcelRange MergeCellsWH(this ExcelRangeBase cell, int totalRows, int totalColumns)
        {
            var endRow = cell.Start.Row + totalRows - 1;
            var endCol = cell.Start.Column + totalColumns - 1;
            return cell.MergeCellsRB(endRow, endCol);
        }

        public static void ExpandRows(this ExcelWorksheet worksheet, int row, int count)
        {
            if (count > 0)
                worksheet.InsertRow(row + 1, count, row);
        }

        public static string GetAddress(this ExcelRangeBase range, bool absoluteRow = false, bool absoluteColumn = false, bool includeSheetName = false)
        {
            var address = range.Address;
            if (absoluteColumn)
            {
                address = Regex.Replace(address, @"\b([A-Z])", @"$$$1");
            }

            if (absoluteRow)
            {
                address = Regex.Replace(address, @"([0-9]+)", @"$$$1");
            }

            if (includeSheetName)
            {
                address = "'" + range.Worksheet.Name + "'!" + address;
            }

            return address;
        }

        public static void HideRow(this ExcelWorksheet worksheet, int row, bool hide = true)
        {
            worksheet.Row(row).Hidden = hide;
        }

        public static void HideRows(this ExcelWorksheet worksheet, int start, int end, bool hide = true)
        {
            for (var i = start; i <= end; i++)
                worksheet.HideRow(i, hide);
        }

        public static void HideRows(this ExcelWorksheet worksheet, ExcelRangeBase range, bool hide = true)
        {
            worksheet.HideRows(range.Start.Row, range.End.Row, hide);
        }

        public static void HideColumn(this ExcelWorksheet worksheet, int col, bool hide = true)
        {
            worksheet.Column(col).Hidden = hide;
        }

        public static void HideColumns(this ExcelWorksheet worksheet, int start, int end, bool hide = true)
        {
            for (var i = start; i <= end; i++)
                worksheet.HideColumn(i, hide);
        }

        public static void HideColumns(this ExcelWorksheet worksheet, ExcelRangeBase range, bool hide = true)
        {
            worksheet.HideColumns(range.Start.Column, range.End.Column, hide);
        }

        public static void MergeColumnsForEachRow(this ExcelWorksheet worksheet, int startRow, int startColumn, int endRow, int endColumn, Action<ExcelRange> style = null)
        {
            for (var i = startRow; i <= endRow; i++)
            {
                var range = worksheet.Cells[i, startColumn, i, endColumn];
                range.Merge = true;
                style?.Invoke(range);
            }
        }

        public static void MergeColumnsForEachRow(this ExcelWorksheet worksheet, ExcelRangeBase range, Action<ExcelRange> style = null)
        {
            worksheet.MergeColumnsForEachRow(range.Start.Row, range.Start.Column, range.End.Row, range.End.Column, style);
        }

        public static void MergeRowsForEachColumn(this ExcelWorksheet worksheet, int startRow, int startColumn, int endRow, int endColumn, Action<ExcelRange> style = null)
        {
            for (var i = startColumn; i <= endColumn; i++)
            {
                var range = worksheet.Cells[startRow, i, endRow, i];
                range.Merge = true;
                style?.Invoke(range);
            }
        }

        public static void MergeRowsForEachColumn(this ExcelWorksheet worksheet, ExcelRangeBase range, Action<ExcelRange> style = null)
        {
            worksheet.MergeRowsForEachColumn(range.Start.Row, range.Start.Column, range.End.Row, range.End.Column, style);
        }

        public static string GetUniqueSheetName(this ExcelWorksheets worksheets, string startName)
        {
            string sheetName;
            const int MaxSheetNameLength = 25;
            int i = 0;
            startName = startName.Truncate(MaxSheetNameLength);
            do
            {
                i++;
                sheetName = i <= 1 ? startName ?? "" : string.Format("{0}_{1}", startName, i);
            } while (worksheets.Any(x => x.Name == sheetName));

            return sheetName;
        }
    }
}
