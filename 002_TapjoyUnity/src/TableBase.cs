// Base of the game's data tables: parses CSV text into rows of cell queues and hands them to SetData.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Every table loads the same way: the CSV text is split into rows, each row into cells, and the
/// rows are kept twice: as queues of cells in _alistString (SetData dequeues them in column order)
/// and as string arrays in _arrContext (SaveCSV writes rows 0-3 back as the header). Rows 0-3 are
/// header rows; data starts at row 4.
/// </summary>
public abstract class TableBase
{
    /// <summary>Row index where the data starts; the rows before it are header rows.</summary>
    public enum TableContextKind
    {
        DATATYPE = 4,
    }

    /// <summary>Same row index under the name some tables use.</summary>
    public enum OrderType
    {
        OrderData = 4,
    }

    /// <summary>Every row of the loaded text (header rows included) as a Queue of cell strings.</summary>
    protected ArrayList _alistString = new ArrayList();

    /// <summary>Every row of the loaded text as a string array; SaveCSV writes rows 0-3 back as the header.</summary>
    protected List<string[]> _arrContext = new List<string[]>();

    /// <summary>Loads the file; a missing file throws, so the caller can fall back or report it.</summary>
    public TableBase(string filename, Encoding _Encoding)
    {
        byte[] bytes = File.ReadAllBytes(filename);
        Load(bytes, bytes.Length, _Encoding);
    }

    /// <summary>Loads the first size bytes of buffer.</summary>
    public TableBase(byte[] buffer, int size, Encoding _Encoding)
    {
        Load(buffer, size, _Encoding);
    }

    void Load(byte[] buffer, int size, Encoding encoding)
    {
        string text = (encoding ?? Encoding.UTF8).GetString(buffer, 0, size);
        if (text.Length > 0 && text[0] == '\uFEFF')
        {
            text = text.Substring(1);
        }

        List<string[]> rows = ParseRows(text);
        _arrContext = rows;
        _alistString = new ArrayList(rows.Count);
        foreach (string[] row in rows)
        {
            _alistString.Add(new Queue(row));
        }

        SetData();
    }

    /// <summary>Turns the rows of _alistString (from row 4 on) into the table's records.</summary>
    public abstract void SetData();

    /// <summary>
    /// A cell for SaveCSV, quoted when it holds a comma so it stays one cell. Float cells are
    /// written in the current culture, as SetData reads them, so 0,5 is quoted there.
    /// </summary>
    protected static string Cell(string text)
    {
        return text.Contains(",") ? "\"" + text + "\"" : text;
    }

    protected static string FloatCell(float value)
    {
        return Cell(value.ToString());
    }

    /// <summary>
    /// Splits CSV text into rows of cells. Cells are separated by ',' and rows by CRLF or LF; a
    /// blank line gives no row. A cell that starts with '"' runs to the next '"' that is followed
    /// by ',' or the end of the line, so it may hold commas and line breaks; quotes inside it are
    /// kept as they are (the SaveCSV writers don't double them).
    /// </summary>
    public static List<string[]> ParseRows(string text)
    {
        List<string[]> rows = new List<string[]>();
        List<string> cells = new List<string>();
        StringBuilder cell = new StringBuilder();
        int i = 0;
        int n = text.Length;
        bool lineHasContent = false;

        while (i < n)
        {
            char c = text[i];

            if (c == '"' && cell.Length == 0)
            {
                // Quoted cell.
                lineHasContent = true;
                ++i;
                while (i < n)
                {
                    char q = text[i];
                    if (q == '"' && (i + 1 >= n || text[i + 1] == ',' || text[i + 1] == '\r' || text[i + 1] == '\n'))
                    {
                        ++i;
                        break;
                    }
                    cell.Append(q);
                    ++i;
                }
                continue;
            }

            if (c == ',')
            {
                lineHasContent = true;
                cells.Add(cell.ToString());
                cell.Length = 0;
                ++i;
                continue;
            }

            if (c == '\r' || c == '\n')
            {
                if (c == '\r' && i + 1 < n && text[i + 1] == '\n')
                {
                    ++i;
                }
                ++i;
                if (lineHasContent || cell.Length > 0)
                {
                    cells.Add(cell.ToString());
                    rows.Add(cells.ToArray());
                }
                cells.Clear();
                cell.Length = 0;
                lineHasContent = false;
                continue;
            }

            lineHasContent = true;
            cell.Append(c);
            ++i;
        }

        if (lineHasContent || cell.Length > 0)
        {
            cells.Add(cell.ToString());
            rows.Add(cells.ToArray());
        }

        return rows;
    }
}
