// Stand-in for the parts of iText 7 (namespaces iText.*) that the PDF export calls: colours, borders,
// the layout elements (Paragraph, Text, Table, Cell, Image, AreaBreak) and their setters, kept as a plain
// model. Document (Layout.cs) lays the model out on pages and writes it through PDFsharp.
using System;
using System.Collections.Generic;
using System.IO;
using iText.IO.Image;
using iText.Kernel.Colors;
using iText.Layout.Borders;
using iText.Layout.Properties;

namespace iText.Kernel.Colors
{
    public class Color
    {
        public readonly byte R, G, B;
        internal Color(int r, int g, int b) { R = (byte)r; G = (byte)g; B = (byte)b; }
    }

    public class DeviceRgb : Color
    {
        public DeviceRgb(int r, int g, int b) : base(r, g, b) { }
    }

    public static class ColorConstants
    {
        public static readonly Color BLACK = new DeviceRgb(0, 0, 0);
        public static readonly Color WHITE = new DeviceRgb(255, 255, 255);
    }
}

namespace iText.IO.Image
{
    public class ImageData
    {
        internal readonly byte[] bytes;
        internal ImageData(byte[] bytes) { this.bytes = bytes; }
    }

    public static class ImageDataFactory
    {
        /// <summary>Reads a PNG file; a file that is not one throws.</summary>
        public static ImageData CreatePng(Uri url)
        {
            byte[] bytes = File.ReadAllBytes(url.LocalPath);
            if (bytes.Length < 8 || bytes[0] != 0x89 || bytes[1] != (byte)'P' || bytes[2] != (byte)'N' || bytes[3] != (byte)'G')
                throw new ArgumentException(url + " is not a recognized image format");
            return new ImageData(bytes);
        }
    }
}

namespace iText.Layout.Properties
{
    public enum TextAlignment { LEFT, CENTER, RIGHT, JUSTIFIED }
    public enum HorizontalAlignment { LEFT, CENTER, RIGHT }
    public enum AreaBreakType { NEXT_AREA, NEXT_PAGE, LAST_PAGE }

    public class UnitValue
    {
        public readonly float Value;
        public readonly bool IsPercent;
        UnitValue(float value, bool isPercent) { Value = value; IsPercent = isPercent; }

        public static UnitValue CreatePercentValue(float value) => new UnitValue(value, true);

        /// <summary>
        /// Each value is kept as given here, so {1, 3} gives 1% and 3%; iText's version scales them
        /// to sum to 100, giving 25% and 75%.
        /// </summary>
        public static UnitValue[] CreatePercentArray(float[] values)
        {
            var result = new UnitValue[values.Length];
            for (int i = 0; i < values.Length; i++) result[i] = CreatePercentValue(values[i]);
            return result;
        }

        public static UnitValue[] CreatePercentArray(int columns)
        {
            var values = new float[columns];
            for (int i = 0; i < columns; i++) values[i] = 100f / columns;
            return CreatePercentArray(values);
        }
    }
}

namespace iText.Layout.Borders
{
    public abstract class Border
    {
        public Color Color { get; private set; }
        public float Width { get; }
        protected Border(Color color, float width) { Color = color; Width = width; }
        public void SetColor(Color color) => Color = color;
    }

    public class SolidBorder : Border
    {
        public SolidBorder(float width) : base(ColorConstants.BLACK, width) { }
        public SolidBorder(Color color, float width) : base(color, width) { }
    }
}

namespace iText.Layout.Element
{
    public interface IElement { }
    public interface IBlockElement : IElement { }
    public interface ILeafElement : IElement { }

    /// <summary>The style setters shared by the elements; each returns the element for chaining.</summary>
    public abstract class ElementBase<T> : IElement where T : ElementBase<T>
    {
        internal Color fontColor;
        internal float? fontSize;
        internal bool bold;
        internal Color backgroundColor;
        internal Border border;
        internal TextAlignment? textAlignment;
        internal HorizontalAlignment? horizontalAlignment;
        internal float marginBottom;

        public T SetFontColor(Color color) { fontColor = color; return (T)this; }
        public T SetFontSize(float size) { fontSize = size; return (T)this; }
        public T SetBold() { bold = true; return (T)this; }
        public T SetBackgroundColor(Color color) { backgroundColor = color; return (T)this; }
        public T SetBorder(Border value) { border = value; return (T)this; }
        public T SetTextAlignment(TextAlignment alignment) { textAlignment = alignment; return (T)this; }
        public T SetHorizontalAlignment(HorizontalAlignment alignment) { horizontalAlignment = alignment; return (T)this; }
        public T SetMarginBottom(float value) { marginBottom = value; return (T)this; }
    }

    public class Text : ElementBase<Text>, ILeafElement
    {
        internal readonly string text;
        /// <summary>
        /// A null text becomes an empty string here; iText's Text constructor throws on null.
        /// </summary>
        public Text(string text) { this.text = text ?? ""; }
    }

    public class Paragraph : ElementBase<Paragraph>, IBlockElement
    {
        internal readonly List<Text> parts = new List<Text>();
        public Paragraph() { }
        public Paragraph(string text) { Add(text); }
        public Paragraph(Text text) { Add(text); }
        public Paragraph Add(string text) { parts.Add(new Text(text)); return this; }
        public Paragraph Add(Text text) { parts.Add(text); return this; }
    }

    public class Image : ElementBase<Image>, ILeafElement, IBlockElement
    {
        internal readonly ImageData data;
        internal bool autoScale;
        public Image(ImageData data) { this.data = data; }
        public Image SetAutoScale(bool value) { autoScale = value; return this; }
    }

    public class Cell : ElementBase<Cell>
    {
        internal readonly List<IElement> content = new List<IElement>();
        internal readonly int rowspan, colspan;
        public Cell() : this(1, 1) { }
        public Cell(int rowspan, int colspan) { this.rowspan = rowspan; this.colspan = colspan; }
        public Cell Add(IBlockElement element) { content.Add(element); return this; }
        public Cell Add(Image image) { content.Add(image); return this; }
    }

    public class Table : ElementBase<Table>, IBlockElement
    {
        internal readonly UnitValue[] columns;
        internal readonly List<Cell> cells = new List<Cell>();
        public Table(UnitValue[] columnWidths) { columns = columnWidths; }
        /// <summary>
        /// The floats become unscaled percentages here; iText's Table(float[]) takes them as point
        /// widths.
        /// </summary>
        public Table(float[] columnWidths) : this(UnitValue.CreatePercentArray(columnWidths)) { }
        public Table(int numColumns) : this(UnitValue.CreatePercentArray(numColumns)) { }
        public Table AddCell(Cell cell) { cells.Add(cell); return this; }
        public Table AddCell(string text) => AddCell(new Cell().Add(new Paragraph(text)));
    }

    public class AreaBreak : IBlockElement
    {
        public AreaBreak() { }
        /// <summary>
        /// The type is dropped here, so every break is alike; iText keeps it on the break, and it
        /// decides where layout goes on.
        /// </summary>
        public AreaBreak(AreaBreakType type) { }
    }
}
