// Stand-in for Microsoft Excel, which does not exist on this machine: only the members that the
// Excel plug-ins (Zalbebex.ImpExp.PlugIn.Excel) call. Cells keep what is set on them (a range
// applies each setting to every cell it covers). When Visible turns true, which is when Excel would
// be shown to the user, the workbook is written to a text file, whose path is printed:
// ZALBEBEX_EXCEL_FILE, or excel-stand-in.txt in the temp folder. Per sheet a line "sheet<TAB>name",
// then per non-empty cell "cell<TAB>row<TAB>column<TAB>value<TAB>number format<TAB>bold<TAB>font
// size", then per merged range "merge<TAB>first row<TAB>first column<TAB>last row<TAB>last column".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlBordersIndex { xlDiagonalDown = 5, xlDiagonalUp = 6, xlEdgeLeft = 7, xlEdgeTop = 8, xlEdgeBottom = 9, xlEdgeRight = 10, xlInsideVertical = 11, xlInsideHorizontal = 12 }
    public enum XlLineStyle { xlContinuous = 1, xlLineStyleNone = -4142 }
    public enum XlBorderWeight { xlHairline = 1, xlThin = 2, xlMedium = -4138 }
    public enum XlColorIndex { xlColorIndexAutomatic = -4105 }
    public enum XlHAlign { xlHAlignCenterAcrossSelection = 7, xlHAlignCenter = -4108 }

    public class ApplicationClass
    {
        private bool _Visible;
        public Workbooks Workbooks { get; } = new Workbooks();

        public bool Visible
        {
            get { return _Visible; }
            set
            {
                if (value && !_Visible) Write();
                _Visible = value;
            }
        }

        private void Write()
        {
            string sFile = Environment.GetEnvironmentVariable("ZALBEBEX_EXCEL_FILE");
            if (string.IsNullOrEmpty(sFile)) sFile = Path.Combine(Path.GetTempPath(), "excel-stand-in.txt");
            using (StreamWriter w = new StreamWriter(sFile))
            {
                foreach (Worksheet sheet in Workbooks.All.SelectMany(b => b.Worksheets.All))
                {
                    w.WriteLine("sheet\t" + sheet.Name);
                    foreach (KeyValuePair<Tuple<int, int>, Cell> c in sheet.CellsByPosition.OrderBy(c => c.Key))
                        if (c.Value.Value2 != null && c.Value.Value2.ToString() != "")
                            w.WriteLine(string.Join("\t", "cell", c.Key.Item1, c.Key.Item2, c.Value.Value2, c.Value.NumberFormat, c.Value.Bold, c.Value.Size));
                    foreach (int[] m in sheet.Merges) w.WriteLine("merge\t" + string.Join("\t", m));
                }
            }
            Console.WriteLine(sFile);
        }
    }

    public class Workbooks
    {
        internal readonly List<Workbook> All = new List<Workbook>();

        /// <summary>
        /// Template is ignored here and the workbook always starts with three empty sheets; Excel
        /// builds it from the given template.
        /// </summary>
        public Workbook Add(object Template)
        {
            Workbook book = new Workbook();
            All.Add(book);
            return book;
        }
    }

    public class Workbook
    {
        public Sheets Worksheets { get; } = new Sheets();
    }

    public class Sheets
    {
        internal readonly List<Worksheet> All = new List<Worksheet>();

        internal Sheets()
        {
            // Excel gives a new workbook three sheets
            for (int i = 0; i < 3; i++) Add(null, All.LastOrDefault(), null, null);
        }

        public int Count { get { return All.Count; } }

        /// <summary>
        /// Only a 1-based number works here; Excel also accepts a sheet name, which Convert.ToInt32
        /// rejects.
        /// </summary>
        public object this[object Index] { get { return All[Convert.ToInt32(Index) - 1]; } }

        /// <summary>
        /// Before, Count and Type are ignored, and the sheet goes first unless After is a
        /// worksheet; Excel honours Before and adds Count sheets.
        /// </summary>
        public object Add(object Before, object After, object Count, object Type)
        {
            Worksheet sheet = new Worksheet("Feuil" + (All.Count + 1));
            All.Insert(After is Worksheet ? All.IndexOf((Worksheet)After) + 1 : 0, sheet);
            return sheet;
        }
    }

    internal class Cell
    {
        public object Value2, NumberFormat, Bold, Italic, Size, Name, HorizontalAlignment;
    }

    public class Worksheet
    {
        internal readonly Dictionary<Tuple<int, int>, Cell> CellsByPosition = new Dictionary<Tuple<int, int>, Cell>();
        internal readonly List<int[]> Merges = new List<int[]>();

        internal Worksheet(string sName)
        {
            Name = sName;
            Cells = new Range(this, 1, 1, 1048576, 16384);
            Columns = Cells;
        }

        public string Name { get; set; }
        public bool EnableAutoFilter { get; set; }
        public Range Cells { get; private set; }
        public Range Columns { get; private set; }

        /// <summary>
        /// Both arguments must be Range objects here; Excel also accepts address strings such as
        /// A1, which this cast rejects.
        /// </summary>
        public Range get_Range(object Cell1, object Cell2)
        {
            Range a = (Range)Cell1, b = (Range)Cell2;
            return new Range(this, a.Row, a.Column, b.Row, b.Column);
        }

        internal Cell GetCell(int iRow, int iCol)
        {
            Tuple<int, int> key = Tuple.Create(iRow, iCol);
            Cell c;
            if (!CellsByPosition.TryGetValue(key, out c)) CellsByPosition[key] = c = new Cell();
            return c;
        }
    }

    public class Range
    {
        private readonly Worksheet _Sheet;
        internal readonly int Row, Column, LastRow, LastColumn;

        internal Range(Worksheet sheet, int iRow, int iCol, int iLastRow, int iLastCol)
        {
            _Sheet = sheet;
            Row = iRow;
            Column = iCol;
            LastRow = iLastRow;
            LastColumn = iLastCol;
        }

        public object this[object RowIndex, object ColumnIndex]
        {
            get
            {
                int r = Row + Convert.ToInt32(RowIndex) - 1, c = Column + Convert.ToInt32(ColumnIndex) - 1;
                return new Range(_Sheet, r, c, r, c);
            }
        }

        internal IEnumerable<Cell> Each()
        {
            for (int r = Row; r <= LastRow; r++)
                for (int c = Column; c <= LastColumn; c++) yield return _Sheet.GetCell(r, c);
        }

        /// <summary>The value all the cells share, null when they differ, as Excel answers.</summary>
        internal object Get(Func<Cell, object> get)
        {
            object[] values = Each().Select(get).Distinct().Take(2).ToArray();
            return values.Length == 1 ? values[0] : null;
        }

        internal void Set(Action<Cell> set)
        {
            foreach (Cell c in Each()) set(c);
        }

        public object Value2 { get { return Get(c => c.Value2); } set { Set(c => c.Value2 = value); } }
        public object NumberFormat { get { return Get(c => c.NumberFormat); } set { Set(c => c.NumberFormat = value); } }
        public object HorizontalAlignment { get { return Get(c => c.HorizontalAlignment); } set { Set(c => c.HorizontalAlignment = value); } }
        public Font Font { get { return new Font(this); } }
        /// <summary>
        /// Borders belong to this Range object alone and never reach the cells or the dump; Excel
        /// applies them to the cells.
        /// </summary>
        public Borders Borders { get; } = new Borders();

        public void Merge(object Across)
        {
            if (Convert.ToBoolean(Across))
                for (int r = Row; r <= LastRow; r++) _Sheet.Merges.Add(new[] { r, Column, r, LastColumn });
            else
                _Sheet.Merges.Add(new[] { Row, Column, LastRow, LastColumn });
        }

        /// <summary>
        /// Does nothing here; Excel resizes the columns or rows to fit their contents.
        /// </summary>
        public object AutoFit()
        {
            return null;
        }
    }

    public class Font
    {
        private readonly Range _Range;
        internal Font(Range range) { _Range = range; }

        public object Size { get { return _Range.Get(c => c.Size); } set { _Range.Set(c => c.Size = value); } }
        public object Bold { get { return _Range.Get(c => c.Bold); } set { _Range.Set(c => c.Bold = value); } }
        public object Italic { get { return _Range.Get(c => c.Italic); } set { _Range.Set(c => c.Italic = value); } }
        public object Name { get { return _Range.Get(c => c.Name); } set { _Range.Set(c => c.Name = value); } }
    }

    public class Borders
    {
        private readonly Dictionary<XlBordersIndex, Border> _Borders = new Dictionary<XlBordersIndex, Border>();

        public Border this[XlBordersIndex Index]
        {
            get
            {
                Border b;
                if (!_Borders.TryGetValue(Index, out b)) _Borders[Index] = b = new Border();
                return b;
            }
        }
    }

    public class Border
    {
        public object LineStyle { get; set; }
        public object Weight { get; set; }
        public object ColorIndex { get; set; }
    }
}
