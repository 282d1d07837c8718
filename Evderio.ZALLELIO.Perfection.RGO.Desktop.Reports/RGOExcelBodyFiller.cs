/*
 * Writes one row per organization into the data sheet of the report workbook. Fill first scans the
 * header row to learn which column holds each known caption. It then writes each organization's
 * fields under those columns, starting at a fixed row, and every cell gets a thin border. Column
 * positions live in this instance's dictionary, so each filler serves one sheet.
 */
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Common.Interface;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Dtos;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Reports.Extensions;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.Reports
{
    public class RGOExcelBodyFiller
    {
        /// <summary>
        /// Keys are compared with header cells after those cells are trimmed and lower-cased, so
        /// each key must be written in lower case. A value of 0 means the caption has not been
        /// found yet; otherwise it holds the 1-based column number.
        /// </summary>
        private Dictionary<string, int> mHeaders = new Dictionary<string, int>() //создан для хранения названий колонок, в которые необходимо вносить данные
            {
                { "п.п.", 0},
                { "рег.№", 0},
                {"код окпо", 0 },
                {"наименование организации", 0},
                {"сведения о лицензии (лицензиях) и/или решении о регистрации", 0 },
                {"количество отчетных форм по инвентаризации", 0 },
                {"количество форм оперативных отчетов (кроме инвентаризации)", 0 },
                {"количество форм годового отчета", 0 },
                {"примечание", 0 },
            };

        private const int cHeaderRow = 2;
        private const int cRowsStart = 4; // строка, с которой начинается вывод данных по организациям
        /// <summary>
        /// The scan loop stops below this value, so only columns 1 through 199 are searched for
        /// captions.
        /// </summary>
        private const int cColumnsEnd = 200; // последний столбец, в котором может быть заголовок
        private ILogKeeper mLogKeeper;

        public RGOExcelBodyFiller(ILogKeeper logKeeper)
        {
            mLogKeeper = logKeeper;
        }

        public void Fill(ExcelWorksheet bodySheet, List<OrganizationReport> orgsData)
        {
            //Получение индексов колллонок и названий заголовков
            for (int j = 1; j < cColumnsEnd; j++)
            {
                string header = bodySheet.Cells[cHeaderRow, j].Value?.ToString()?.Trim()?.ToLower();
                if (header == null)
                {
                    continue;
                }
                // The zero check keeps the first column where a caption occurs, so a later
                // duplicate of the same caption is ignored. Captions that are not keys are
                // skipped.
                if (mHeaders.ContainsKey(header) && mHeaders[header] == 0)
                {
                    mHeaders[header] = j;
                }
            }

            // Data rows and the running number advance together. For example, the third
            // organization goes to row 6 and gets number 3.
            int recordNumber = cRowsStart;
            int i = 1;
            foreach (var item in orgsData)
            {
                int j = i++;
                FillCell(bodySheet, recordNumber, "п.п.", j);
                // A null or empty registration number is shown as a dash rather than as a blank
                // cell.
                FillCell(bodySheet, recordNumber, "рег.№", string.IsNullOrEmpty(item.RegistrationNumber) ? "-" : item.RegistrationNumber);
                FillCell(bodySheet, recordNumber, "код окпо", item.OKPO);
                FillCell(bodySheet, recordNumber, "наименование организации", item.Name);
                FillCell(bodySheet, recordNumber, "сведения о лицензии (лицензиях) и/или решении о регистрации", item.Documents);
                FillCell(bodySheet, recordNumber, "количество отчетных форм по инвентаризации", item.InventarisationCount);
                FillCell(bodySheet, recordNumber, "количество форм оперативных отчетов (кроме инвентаризации)", item.OperationalFormCount);
                FillCell(bodySheet, recordNumber, "количество форм годового отчета", item.AnnualFormCount);
                // The note column gets text only for organizations with a deregistration date,
                // formatted as day.month.year; others get an empty string. This is the only field
                // given the extra style action.
                FillCell(bodySheet, recordNumber, "примечание", item.DeregistrationDate.HasValue ? $"Снято с регистрации {item.DeregistrationDate.ToRusDateStringFormat()}" : "",
                    x => x.AutoFitColumnWidth(true));
                recordNumber++;
            }
        }

        private void FillCell(ExcelWorksheet worksheet, int index, string fieldName, object value, Action<ExcelRangeBase> additionStyle = null)
        {
            // The border colour is taken from the bottom border of cell A1, so output borders
            // follow the template. When that colour has no RGB value, black is used.
            ExcelColor colorFromTheme = worksheet.Cells[1, 1].Style.Border.Bottom.Color;
            var borderColor = string.IsNullOrEmpty(colorFromTheme.Rgb) ? Color.Black : System.Drawing.ColorTranslator.FromHtml("#" + colorFromTheme.Rgb);
            var range = worksheet.Cells[index, mHeaders[fieldName]];
            range.Style.Border.BorderAround(ExcelBorderStyle.Thin, borderColor);
            // The value is set after the border and before the optional style action, so that
            // action already sees the new content.
            range.Value = value;
            if (additionStyle == null)
            {
                return;
            }
            additionStyle(range);
        }

        private void Log(Exception ex)
        {
            if (mLogKeeper != null)
            {
                mLogKeeper.Add(ex);
            }
        }
    }
}
