/*
 * Builds styled iText layout pieces for a PDF shot report: a page header block with the activity,
 * the date, a page count and a logo, plus table cells for column titles, units, club banners,
 * per-shot rows and average rows. All styling comes from the shared static colors and font sizes
 * below. AddHeaders writes straight into the document; every other method returns new cells for
 * the caller to place in its own table. The club banner spans 12 columns, matching the 12 entries
 * of STAT_HEADER and STAT_UNIT, so shot rows line up when their data holds 11 values after the
 * shot number.
 */
using iText.IO.Image;
using iText.Kernel.Colors;
using iText.Kernel.Pdf;
using iText.Layout.Borders;
using iText.Layout.Element;
using iText.Layout.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Color = iText.Kernel.Colors.Color;
using TextAlignment = iText.Layout.Properties.TextAlignment;
using HorizontalAlignment = iText.Layout.Properties.HorizontalAlignment;

namespace Core.Logic.Practice.PDF
{
    public class ExportPDFUtilities
    {
        /// <summary>
        /// Resolved once, when the type is first used; AddHeaders wraps it in a Uri, which throws
        /// UriFormatException unless this combined path is absolute.
        /// </summary>
        private static readonly string LOGO_IMG = Path.Combine(Application.streamingAssetsPath, "logo.png");
        private static readonly float TABLE_MARGIN = 30f;

        private static readonly Color TEXT_COLOR = ColorConstants.BLACK;
        private static readonly Color TEXT_COLOR_HEADER = ColorConstants.WHITE;
        private static readonly Color TEXT_COLOR_STAT = ColorConstants.BLACK;
        private static readonly Color TEXT_COLOR_CLUBHEADER = ColorConstants.WHITE;
        private static readonly Color TEXT_COLOR_AVG = new DeviceRgb(81, 179, 249);

        private static readonly Color CELL_COLOR_HEADER = new DeviceRgb(180, 229, 75);
        private static readonly Color CELL_COLOR_CLUBHEADER = new DeviceRgb(64, 64, 64);
        private static readonly Color CELL_COLOR_STAT_1 = ColorConstants.WHITE;
        private static readonly Color CELL_COLOR_STAT_2 = new DeviceRgb(221, 221, 221);
        private static readonly Color CELL_COLOR_AVG = new DeviceRgb(231, 246, 254);

        private static readonly float TEXT_FONTSIZE_HEADER = 15f;
        private static readonly float TEXT_FONTSIZE_TABLE_HEADER = 15f;
        private static readonly float TEXT_FONTSIZE_TABLE_UNIT = 10f;
        private static readonly float TEXT_FONTSIZE_TABLE_STAT = 15f;

        /// <summary>
        /// Paired by index with STAT_UNIT, which is why "SIDE" appears twice: once in DEG and once
        /// in RPM. Adding a column means editing both arrays and the 12-column span in
        /// GetHeaderClubCell.
        /// </summary>
        private static readonly string[] STAT_HEADER = new string[]
        {
            "SHOT", "BALL", "CLUB", "LAUNCH", "SIDE", "BACK", "SIDE", "OFFLINE", "HEIGHT", "CARRY", "RUN", "TOTAL"
        };

        private static readonly string[] STAT_UNIT = new string[]
       {
            "#", "MS", "MS", "DEG", "DEG", "RPM", "RPM", "YD", "YD", "YD", "YD", "YD"
       };

        private const string PDF_DATE_FORMAT = "yyyy/MM/dd HH:mm:ss";


        public static Cell GetHeaderCell(string str)
        {
            Paragraph human_cell = new Paragraph(new Text(str).SetFontColor(TEXT_COLOR_HEADER).SetFontSize(TEXT_FONTSIZE_TABLE_HEADER));
            Cell cell = new Cell().Add(human_cell);
            cell.SetBackgroundColor(CELL_COLOR_HEADER);
            cell.SetTextAlignment(TextAlignment.CENTER);
            // The border uses the background color, so neighbouring header cells read as one solid
            // band instead of a grid.
            cell.SetBorder(new SolidBorder(CELL_COLOR_HEADER, 0.2f));
            return cell;
        }

        public static Cell GetHeaderUnitCell(string str)
        {
            // Same style as GetHeaderCell but with the smaller unit font, so the unit row sits
            // under the title row.
            Paragraph human_cell = new Paragraph(new Text(str).SetFontColor(TEXT_COLOR_HEADER).SetFontSize(TEXT_FONTSIZE_TABLE_UNIT));
            Cell cell = new Cell().Add(human_cell);
            cell.SetBackgroundColor(CELL_COLOR_HEADER);
            cell.SetTextAlignment(TextAlignment.CENTER);
            cell.SetBorder(new SolidBorder(CELL_COLOR_HEADER, 0.2f));
            return cell;
        }

        public static Cell GetHeaderClubCell(string str)
        {
            Paragraph human_cell = new Paragraph(new Text(str).SetFontColor(TEXT_COLOR_CLUBHEADER).SetFontSize(TEXT_FONTSIZE_TABLE_STAT));
            // One row spanning 12 columns, the full width of the stat table, so the club name sits
            // as a banner across it.
            Cell cell = new Cell(1, 12).Add(human_cell);
            cell.SetBackgroundColor(CELL_COLOR_CLUBHEADER);
            cell.SetTextAlignment(TextAlignment.CENTER);
            cell.SetBorder(new SolidBorder(CELL_COLOR_CLUBHEADER, 0.2f));
            return cell;
        }

        public static Cell GetStatCell(string str, Color cellColor)
        {
            Paragraph human_cell = new Paragraph(new Text(str).SetFontColor(TEXT_COLOR_STAT).SetFontSize(TEXT_FONTSIZE_TABLE_STAT));
            Cell cell = new Cell().Add(human_cell);
            cell.SetBackgroundColor(cellColor);
            cell.SetTextAlignment(TextAlignment.CENTER);
            // cellColor drives both the fill and the border, keeping alternating row shades free
            // of grid lines.
            cell.SetBorder(new SolidBorder(cellColor, 0.2f));
            return cell;
        }

        public static Cell GetAVGCell(string str)
        {
            // Bold text in TEXT_COLOR_AVG on CELL_COLOR_AVG sets average rows apart from the grey
            // and white shot rows.
            Paragraph human_cell = new Paragraph(new Text(str).SetFontColor(TEXT_COLOR_AVG).SetFontSize(TEXT_FONTSIZE_TABLE_STAT).SetBold());
            Cell cell = new Cell().Add(human_cell);
            cell.SetBackgroundColor(CELL_COLOR_AVG);
            cell.SetTextAlignment(TextAlignment.CENTER);
            cell.SetBorder(new SolidBorder(CELL_COLOR_AVG, 0.2f));
            return cell;
        }

        /// <summary>
        /// Writes a borderless two-column table, 80% text and 20% logo, as the top block of a page;
        /// mode, page and total are only formatted into text. The date is read when the method is
        /// called, so pages built at different moments can show different times.
        /// </summary>
        public static void AddHeaders(global::iText.Layout.Document document, string mode, int page, int total)
        {
            Table table_PageBottom = new Table(UnitValue.CreatePercentArray(new float[] { 80f, 20f }));
            // A zero-width white border hides the table outline; the same border object is reused
            // on both cells.
            SolidBorder shotTableBorder = new SolidBorder(0);
            shotTableBorder.SetColor(ColorConstants.WHITE);
            table_PageBottom.SetBorder(shotTableBorder);

            Paragraph human_Paragraph_Page_Number = new Paragraph();
            human_Paragraph_Page_Number
                .Add("ACTIVITY: " + mode)
                .Add("\n")
                .Add("DATE: " + DateTime.Now.ToString(PDF_DATE_FORMAT))
                .Add("\n")
                .Add($"PAGE: {page} OF {total}")
                .SetFontColor(TEXT_COLOR)
                .SetFontSize(TEXT_FONTSIZE_HEADER);

            Cell human_1 = new Cell().SetBorder(shotTableBorder);
            human_1.Add(human_Paragraph_Page_Number);
            human_1.SetHorizontalAlignment(HorizontalAlignment.LEFT);

            table_PageBottom.AddCell(human_1);

            // The logo file is read again on every call; a missing file or a non-PNG image makes
            // CreatePng fail.
            Image logo = new Image(ImageDataFactory.CreatePng(new Uri(LOGO_IMG)));
            // Auto-scaling shrinks the image to fit the 20% column instead of letting it overflow.
            logo.SetAutoScale(true);

            Cell human_2 = new Cell().SetBorder(shotTableBorder);
            human_2.Add(logo).SetHorizontalAlignment(HorizontalAlignment.RIGHT);
            table_PageBottom.AddCell(human_2);
            table_PageBottom.SetMarginBottom(TABLE_MARGIN);

            document.Add(table_PageBottom);
        }

        public static List<Cell> GenerateTableStatHeader()
        {
            List<Cell> cells = new List<Cell>();
            foreach (string data in STAT_HEADER)
            {
                cells.Add(GetHeaderCell(data));
            }
            return cells;
        }

        public static List<Cell> GenerateTableUnitHeader()
        {
            List<Cell> cells = new List<Cell>();
            foreach (string data in STAT_UNIT)
            {
                cells.Add(GetHeaderUnitCell(data));
            }
            return cells;
        }

        /// <summary>
        /// Returns a one-element list so callers can add it the same way as the other header
        /// generators.
        /// </summary>
        public static List<Cell> GenerateTableClubHeader(string clubName)
        {
            List<Cell> cells = new List<Cell>();
            cells.Add(GetHeaderClubCell(clubName));
            return cells;
        }

        public static List<Cell> GenerateRowToTable(int shotId, int[] data)
        {
            // Parity picks the shade: shotId 4 gives the grey (221, 221, 221) row and shotId 5
            // gives white.
            Color color = (shotId % 2 == 0) ? CELL_COLOR_STAT_2 : CELL_COLOR_STAT_1;

            // The row holds 1 + data.Length cells; an empty array yields only the shot-number
            // cell.
            List<Cell> cells = new List<Cell>();
            cells.Add(GetStatCell(shotId.ToString(), color));
            foreach (int value in data)
            {
                Cell cell = GetStatCell(value.ToString(), color);
                cells.Add(cell);
            }
            return cells;
        }

        /// <summary>
        /// The label goes where a shot row has its number, followed by one cell per value; values
        /// are ints, so averages show no decimals.
        /// </summary>
        public static List<Cell> GenerateRowAVGToTable(string name, int[] data)
        {
            List<Cell> cells = new List<Cell>();
            cells.Add(GetAVGCell(name));
            foreach (int value in data)
            {
                cells.Add(GetAVGCell(value.ToString()));
            }
            return cells;
        }
    }
}
