// Stand-in for Aspose.Words (served, but it needs a paid licence): Document and DocumentBuilder
// with the members DatabaseDocument uses. Save writes Rich Text Format, which Word and
// LibreOffice open under the .doc name the caller gives: paragraphs, text size and bold, tables
// with a header row, shading, borders, cell widths and wrapping as set.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using Aspose.Words.Tables;

namespace Aspose.Words
{
    public enum SaveFormat { Doc, Rtf }

    public enum PaperSize { A4, Letter }

    public enum Orientation { Portrait, Landscape }

    public enum ParagraphAlignment { Left, Center, Right }

    public enum LineStyle { None, Single }

    public class BuiltInDocumentProperties
    {
        public DateTime CreatedTime { get; set; } = DateTime.Now;

        public DateTime LastSavedTime { get; set; } = DateTime.Now;
    }

    public class PageSetup
    {
        public PaperSize PaperSize { get; set; }

        public Orientation Orientation { get; set; }
    }

    public class Font
    {
        /// <summary>In points.</summary>
        public double Size { get; set; } = 10;

        public bool Bold { get; set; }
    }

    public class ParagraphFormat
    {
        public ParagraphAlignment Alignment { get; set; }
    }

    public class Document
    {
        internal readonly StringBuilder Body = new StringBuilder();
        internal readonly List<Color> Colors = new List<Color>();

        public BuiltInDocumentProperties BuiltInDocumentProperties { get; } = new BuiltInDocumentProperties();

        internal PageSetup PageSetup = new PageSetup();

        /// <summary>1-based index in the colour table, adding the colour when new.</summary>
        internal int ColorIndex(Color color)
        {
            int index = Colors.FindIndex(c => c.ToArgb() == color.ToArgb());
            if (index < 0)
            {
                Colors.Add(color);
                index = Colors.Count - 1;
            }
            return index + 1;
        }

        /// <summary>
        /// The format argument is ignored, and every call writes Rich Text Format. Aspose.Words
        /// with SaveFormat.Doc writes a binary Word document instead.
        /// </summary>
        public void Save(string fileName, SaveFormat format)
        {
            StringBuilder rtf = new StringBuilder(@"{\rtf1\ansi\ansicpg1252\deff0{\fonttbl{\f0\fswiss Arial;}}{\colortbl;");
            foreach (Color color in Colors)
            {
                rtf.AppendFormat(@"\red{0}\green{1}\blue{2};", color.R, color.G, color.B);
            }
            DateTime created = BuiltInDocumentProperties.CreatedTime;
            rtf.AppendFormat(@"}}{{\info{{\creatim\yr{0}\mo{1}\dy{2}\hr{3}\min{4}}}}}", created.Year, created.Month, created.Day, created.Hour, created.Minute);
            bool a4 = PageSetup.PaperSize == PaperSize.A4, landscape = PageSetup.Orientation == Orientation.Landscape;
            int width = a4 ? 11906 : 12240, height = a4 ? 16838 : 15840;
            rtf.AppendFormat(@"\paperw{0}\paperh{1}\margl1134\margr1134\margt1134\margb1134{2}", landscape ? height : width, landscape ? width : height, landscape ? @"\landscape" : string.Empty);
            rtf.Append(Body).Append(@"\par}");
            File.WriteAllText(fileName, rtf.ToString(), Encoding.ASCII);
        }
    }

    public class DocumentBuilder
    {
        private readonly Document document;
        private readonly List<string> rowCells = new List<string>();
        private readonly StringBuilder cellDefinitions = new StringBuilder();
        private StringBuilder cell;
        private bool inTable;
        private int cellRight;

        public DocumentBuilder(Document document)
        {
            this.document = document;
        }

        public PageSetup PageSetup
        {
            get { return document.PageSetup; }
        }

        public Font Font { get; } = new Font();

        public ParagraphFormat ParagraphFormat { get; } = new ParagraphFormat();

        public RowFormat RowFormat { get; } = new RowFormat();

        public CellFormat CellFormat { get; } = new CellFormat();

        public void InsertParagraph()
        {
            document.Body.Append(@"\par" + "\n");
        }

        /// <summary>Text in the current font, in the open cell or the current paragraph.</summary>
        public void Write(string text)
        {
            StringBuilder target = inTable && cell != null ? cell : document.Body;
            target.Append('{').Append(Alignment()).AppendFormat(@"\f0\fs{0}{1} ", (int)(Font.Size * 2), Font.Bold ? @"\b" : string.Empty);
            foreach (char c in text ?? string.Empty)
            {
                if (c == '\\' || c == '{' || c == '}') target.Append('\\').Append(c);
                else if (c == '\n') target.Append(@"\line ");
                else if (c == '\r') continue;
                else if (c > 127) target.AppendFormat(@"\u{0}?", (short)c);
                else target.Append(c);
            }
            target.Append('}');
        }

        private string Alignment()
        {
            return ParagraphFormat.Alignment == ParagraphAlignment.Center ? @"\qc" : ParagraphFormat.Alignment == ParagraphAlignment.Right ? @"\qr" : @"\ql";
        }

        /// <summary>
        /// This returns nothing, whereas Aspose.Words returns the Table it starts. The same holds
        /// for EndTable.
        /// </summary>
        public void StartTable()
        {
            inTable = true;
            document.Body.Append(@"\pard" + "\n");
        }

        /// <summary>Opens a cell; the cell format in force when the row ends applies to it.</summary>
        public void InsertCell()
        {
            CloseCell();
            cell = new StringBuilder();
        }

        private void CloseCell()
        {
            if (cell == null)
            {
                return;
            }
            cellRight += (int)(CellFormat.Width * 20);
            cellDefinitions.Append(CellFormat.VerticalAlignment == CellVerticalAlignment.Center ? @"\clvertalc" : CellFormat.VerticalAlignment == CellVerticalAlignment.Bottom ? @"\clvertalb" : @"\clvertalt");
            if (CellFormat.Borders.LineStyle != LineStyle.None)
            {
                int color = document.ColorIndex(CellFormat.Borders.Color);
                foreach (string side in new[] { "t", "l", "b", "r" })
                {
                    cellDefinitions.AppendFormat(@"\clbrdr{0}\brdrs\brdrw10\brdrcf{1}", side, color);
                }
            }
            if (!CellFormat.Shading.BackgroundPatternColor.IsEmpty)
            {
                cellDefinitions.AppendFormat(@"\clcbpat{0}", document.ColorIndex(CellFormat.Shading.BackgroundPatternColor));
            }
            if (!CellFormat.WrapText)
            {
                cellDefinitions.Append(@"\clNoWrap");
            }
            cellDefinitions.AppendFormat(@"\cellx{0}", cellRight);
            rowCells.Add(@"\pard\intbl " + cell + @"\cell");
            cell = null;
        }

        public void EndRow()
        {
            CloseCell();
            document.Body.Append(@"\trowd\trgaph70").Append(RowFormat.HeadingFormat ? @"\trhdr" : string.Empty).Append(cellDefinitions).Append('\n');
            document.Body.Append(string.Join("\n", rowCells)).Append(@"\row" + "\n");
            rowCells.Clear();
            cellDefinitions.Clear();
            cellRight = 0;
        }

        public void EndTable()
        {
            inTable = false;
            document.Body.Append(@"\pard" + "\n");
        }
    }
}

namespace Aspose.Words.Tables
{
    public enum CellVerticalAlignment { Top, Center, Bottom }

    public enum CellMerge { None, First, Previous }

    public class RowFormat
    {
        /// <summary>The row repeats as a heading on every page; kept for the rows after it until changed.</summary>
        public bool HeadingFormat { get; set; }
    }

    public class Border
    {
        public LineStyle LineStyle { get; set; }

        public Color Color { get; set; } = Color.Black;
    }

    public class Shading
    {
        public Color BackgroundPatternColor { get; set; }
    }

    public class CellFormat
    {
        /// <summary>In points.</summary>
        public double Width { get; set; } = 72;

        public bool WrapText { get; set; } = true;

        public CellVerticalAlignment VerticalAlignment { get; set; }

        /// <summary>
        /// This stub never reads the value, so cells are not merged. In Aspose.Words, First and
        /// Previous join cells vertically.
        /// </summary>
        public CellMerge VerticalMerge { get; set; }

        public Border Borders { get; } = new Border();

        public Shading Shading { get; } = new Shading();
    }
}
