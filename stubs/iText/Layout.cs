// Stand-in for iText 7's writer and document (iText.Kernel.Pdf, iText.Kernel.Geom, iText.Layout.Document):
// on Close, the elements added are laid out top to bottom on pages (tables row by row, a row that does not
// fit starting a new page) and drawn with PDFsharp, which writes the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using iText.Kernel.Colors;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Layout.Element;
using iText.Layout.Properties;
using PdfSharp.Drawing;
using PdfSharp.Fonts;

namespace iText.Kernel.Geom
{
    public class PageSize
    {
        public static readonly PageSize A4 = new PageSize(595f, 842f);
        public readonly float Width, Height;
        public PageSize(float width, float height) { Width = width; Height = height; }
        public PageSize Rotate() => new PageSize(Height, Width);
    }
}

namespace iText.Kernel.Pdf
{
    public class PdfWriter
    {
        internal readonly string path;
        /// <summary>
        /// Only the path is kept and the file is written at Document.Close, whereas iText opens the
        /// file as soon as the writer is built.
        /// </summary>
        public PdfWriter(string filename) { path = filename; }
    }

    public class PdfDocument
    {
        internal readonly PdfWriter writer;
        public PdfDocument(PdfWriter writer) { this.writer = writer; }
    }
}

namespace iText.Layout
{
    public class Document
    {
        const float MARGIN = 36f;
        const float PADDING = 2f;
        const float DEFAULT_FONT_SIZE = 12f;

        readonly PdfDocument pdf;
        readonly PageSize pageSize;
        readonly List<IBlockElement> elements = new List<IBlockElement>();

        PdfSharp.Pdf.PdfDocument output;
        XGraphics graphics;
        float y;

        public Document(PdfDocument pdfDoc) : this(pdfDoc, PageSize.A4) { }
        public Document(PdfDocument pdfDoc, PageSize pageSize) { pdf = pdfDoc; this.pageSize = pageSize; }

        public Document Add(IBlockElement element) { elements.Add(element); return this; }
        public Document Add(AreaBreak areaBreak) { elements.Add(areaBreak); return this; }

        /// <summary>Lays the elements out and writes the file.</summary>
        public void Close()
        {
            FontResolver.Register();
            output = new PdfSharp.Pdf.PdfDocument();
            NewPage();
            foreach (var element in elements)
            {
                switch (element)
                {
                    case AreaBreak _: NewPage(); break;
                    case Table table: DrawTable(table); break;
                    case Paragraph paragraph:
                        float h = ParagraphHeight(paragraph, null);
                        // A paragraph taller than the space left moves whole to a new page, and
                        // one taller than a page runs past the bottom margin, where iText splits
                        // the paragraph across pages.
                        if (y + h > pageSize.Height - MARGIN) NewPage();
                        DrawParagraph(paragraph, null, MARGIN, y, ContentWidth);
                        y += h + paragraph.marginBottom;
                        break;
                }
            }
            graphics.Dispose();
            output.Save(pdf.writer.path);
        }

        float ContentWidth => pageSize.Width - 2 * MARGIN;

        void NewPage()
        {
            graphics?.Dispose();
            var page = output.AddPage();
            page.Width = XUnit.FromPoint(pageSize.Width);
            page.Height = XUnit.FromPoint(pageSize.Height);
            graphics = XGraphics.FromPdfPage(page);
            y = MARGIN;
        }

        // ------------------------------------------------------------ tables

        void DrawTable(Table table)
        {
            float total = table.columns.Sum(c => c.Value);
            float[] widths = table.columns.Select(c => ContentWidth * c.Value / total).ToArray();
            foreach (var row in Rows(table))
            {
                float height = row.Max(placed => CellHeight(placed.cell, SpanWidth(widths, placed.column, placed.cell.colspan)));
                // A row taller than a whole page is still drawn in one piece and runs past the
                // bottom margin, where iText splits the row's cells across pages.
                if (y + height > pageSize.Height - MARGIN && y > MARGIN) NewPage();
                foreach (var placed in row)
                {
                    float x = MARGIN + widths.Take(placed.column).Sum();
                    DrawCell(placed.cell, x, y, SpanWidth(widths, placed.column, placed.cell.colspan), height, table);
                }
                y += height;
            }
            y += table.marginBottom;
        }

        static float SpanWidth(float[] widths, int column, int span) => widths.Skip(column).Take(Math.Max(1, span)).Sum();

        /// <summary>Cells fill the columns left to right, a new row starting when a row is full.</summary>
        static List<List<(Cell cell, int column)>> Rows(Table table)
        {
            var rows = new List<List<(Cell, int)>>();
            var current = new List<(Cell, int)>();
            int column = 0;
            foreach (var cell in table.cells)
            {
                int span = Math.Min(Math.Max(1, cell.colspan), table.columns.Length);
                if (column + span > table.columns.Length)
                {
                    rows.Add(current);
                    current = new List<(Cell, int)>();
                    column = 0;
                }
                current.Add((cell, column));
                column += span;
            }
            if (current.Count > 0) rows.Add(current);
            return rows;
        }

        float CellHeight(Cell cell, float width)
        {
            float height = 0;
            foreach (var element in cell.content)
                height += element is Image image ? (float)ImageSize(image, width - 2 * PADDING).Height : ParagraphHeight((Paragraph)element, cell);
            return height + 2 * PADDING;
        }

        void DrawCell(Cell cell, float x, float top, float width, float height, Table table)
        {
            var rect = new XRect(x, top, width, height);
            if (cell.backgroundColor != null) graphics.DrawRectangle(new XSolidBrush(ToX(cell.backgroundColor)), rect);
            var border = cell.border ?? table.border;
            if (border != null && border.Width > 0) graphics.DrawRectangle(new XPen(ToX(border.Color), border.Width), rect);

            float cursor = top + PADDING;
            foreach (var element in cell.content)
            {
                if (element is Image image)
                {
                    XSize size = ImageSize(image, width - 2 * PADDING);
                    float left = x + PADDING;
                    var align = image.horizontalAlignment ?? cell.horizontalAlignment;
                    if (align == HorizontalAlignment.RIGHT) left = x + width - PADDING - (float)size.Width;
                    else if (align == HorizontalAlignment.CENTER) left = x + (width - (float)size.Width) / 2;
                    using (var xImage = XImage.FromStream(new MemoryStream(image.data.bytes)))
                        graphics.DrawImage(xImage, left, cursor, size.Width, size.Height);
                    cursor += (float)size.Height;
                }
                else
                {
                    var paragraph = (Paragraph)element;
                    DrawParagraph(paragraph, cell, x + PADDING, cursor, width - 2 * PADDING);
                    cursor += ParagraphHeight(paragraph, cell);
                }
            }
        }

        static XSize ImageSize(Image image, float maxWidth)
        {
            using (var xImage = XImage.FromStream(new MemoryStream(image.data.bytes)))
            {
                double w = xImage.PointWidth, h = xImage.PointHeight;
                if (image.autoScale && w > maxWidth) { h *= maxWidth / w; w = maxWidth; }
                return new XSize(w, h);
            }
        }

        // ------------------------------------------------------------ text

        /// <summary>The paragraph's text split into lines at "\n", each line a run of styled parts.</summary>
        static List<List<Text>> Lines(Paragraph paragraph)
        {
            // Lines break only at "\n", so text wider than the column is not wrapped, unlike
            // iText, which breaks lines to fit the available width.
            var lines = new List<List<Text>> { new List<Text>() };
            foreach (var part in paragraph.parts)
            {
                string[] pieces = part.text.Split('\n');
                for (int i = 0; i < pieces.Length; i++)
                {
                    if (i > 0) lines.Add(new List<Text>());
                    if (pieces[i].Length > 0) lines[lines.Count - 1].Add(Styled(pieces[i], part));
                }
            }
            return lines;
        }

        static Text Styled(string text, Text style)
        {
            var t = new Text(text) { fontColor = style.fontColor, fontSize = style.fontSize, bold = style.bold };
            return t;
        }

        float Size(Text part, Paragraph paragraph, Cell cell) => part.fontSize ?? paragraph.fontSize ?? cell?.fontSize ?? DEFAULT_FONT_SIZE;

        float ParagraphHeight(Paragraph paragraph, Cell cell)
        {
            float height = 0;
            foreach (var line in Lines(paragraph))
                height += 1.25f * (line.Count == 0 ? paragraph.fontSize ?? DEFAULT_FONT_SIZE : line.Max(p => Size(p, paragraph, cell)));
            return height;
        }

        void DrawParagraph(Paragraph paragraph, Cell cell, float x, float top, float width)
        {
            var alignment = paragraph.textAlignment ?? cell?.textAlignment ?? TextAlignment.LEFT;
            float cursor = top;
            foreach (var line in Lines(paragraph))
            {
                float lineSize = line.Count == 0 ? paragraph.fontSize ?? DEFAULT_FONT_SIZE : line.Max(p => Size(p, paragraph, cell));
                var fonts = line.Select(p => new XFont(FontResolver.Family, Size(p, paragraph, cell), p.bold || paragraph.bold ? XFontStyleEx.Bold : XFontStyleEx.Regular)).ToList();
                double lineWidth = line.Select((p, i) => graphics.MeasureString(p.text, fonts[i]).Width).Sum();
                double left = alignment == TextAlignment.CENTER ? x + (width - lineWidth) / 2 : alignment == TextAlignment.RIGHT ? x + width - lineWidth : x;
                for (int i = 0; i < line.Count; i++)
                {
                    var color = line[i].fontColor ?? paragraph.fontColor ?? cell?.fontColor ?? ColorConstants.BLACK;
                    graphics.DrawString(line[i].text, fonts[i], new XSolidBrush(ToX(color)), left, cursor + lineSize, XStringFormats.BaseLineLeft);
                    left += graphics.MeasureString(line[i].text, fonts[i]).Width;
                }
                cursor += 1.25f * lineSize;
            }
        }

        static XColor ToX(Color c) => XColor.FromArgb(c.R, c.G, c.B);
    }

    /// <summary>PDFsharp finds no fonts on its own here: every family is drawn with a TrueType face of this machine.</summary>
    sealed class FontResolver : IFontResolver
    {
        public const string Family = "Sans";
        static readonly string[] Folders = { "/usr/share/fonts", "/usr/local/share/fonts", Environment.GetFolderPath(Environment.SpecialFolder.Fonts) };

        public static void Register()
        {
            if (GlobalFontSettings.FontResolver == null) GlobalFontSettings.FontResolver = new FontResolver();
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic) =>
            new FontResolverInfo(isBold ? "bold" : "regular");

        public byte[] GetFont(string faceName)
        {
            var files = Folders.Where(d => !string.IsNullOrEmpty(d) && Directory.Exists(d))
                .SelectMany(d => Directory.EnumerateFiles(d, "*.ttf", SearchOption.AllDirectories)).ToList();
            string[] wanted = faceName == "bold" ? new[] { "DejaVuSans-Bold.ttf", "LiberationSans-Bold.ttf" } : new[] { "DejaVuSans.ttf", "LiberationSans-Regular.ttf" };
            string file = wanted.Select(w => files.FirstOrDefault(f => System.IO.Path.GetFileName(f) == w)).FirstOrDefault(f => f != null)
                ?? files.FirstOrDefault() ?? throw new FileNotFoundException("No TrueType font found on this machine for the PDF export.");
            return File.ReadAllBytes(file);
        }
    }
}
