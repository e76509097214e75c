/*
 * Feeds hand-written CSV text to TableRace's byte-array constructor to show how TableBase parses.
 * Parse prepends one shared four-row header to each test's data rows. The tests then read cells
 * back through Get and Count, and check that bad input throws and that SaveCSV output loads again
 * through the file constructor.
 */
using System.Text;
using Xunit;

namespace Tests.Tables;

// The CSV rules every table rests on (TableBase parsing, the SetData conventions, SaveCSV).
public class TableParseRuleTests
{
    /// <summary>
    /// Row 1 names the columns, row 2 gives their types, row 3 is blank, and row 4 looks like a
    /// data row with TID 7. Get(7) returning null therefore shows that all four rows are skipped.
    /// </summary>
    const string Header =
        "TID,Desc,Name,Type,SkillTID,DefenceSkillTID,Icon,BaseMapTID,PVPMapTID,HeroTID,Trophy,Cash,Money,Rune,OccupationTid\r\n" +
        "uint,string,string,byte,list,list,string,uint,uint,uint,int,uint,list,list,list\r\n" +
        ",,,,,,,,,,,,,,\r\n" +
        "7,header row 3 is not data,,,,,,,,,,,,,\r\n";

    static TableRace Parse(string rows)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(Header + rows);
        return new TableRace(bytes, bytes.Length, Encoding.UTF8);
    }

    [Fact]
    public void FourHeaderRowsAreSkippedAndCellsFollowColumnOrder()
    {
        // List cells are split on '|', so "101|102" gives [101, 102] and "10|20|30" gives a ulong
        // list; Trophy parses as a signed int, giving -6.
        TableRace table = Parse("1,Desc,Name,2,101|102,,Icon,3,4,5,-6,7,10|20|30,,\r\n");
        Assert.Equal(1, table.Count());
        Assert.Null(table.Get(7));
        TableRaceData row = table.Get(1);
        Assert.Equal(new uint[] { 101, 102 }, row.SkillTID);
        Assert.Equal((byte)2, row.Type);
        Assert.Equal(-6, row.Trophy);
        Assert.Equal(new ulong[] { 10, 20, 30 }, row.Money);
    }

    [Fact]
    public void EmptyCellsGiveZeroEmptyTextAndEmptyLists()
    {
        // The row ends in a bare \n, so LF endings are accepted. "||" yields an empty list, so the
        // empty pieces between the pipes are dropped.
        TableRaceData row = Parse("1,,,,,||,,,,,,,,,\n").Get(1);
        Assert.Equal(string.Empty, row.Name);
        Assert.Equal((byte)0, row.Type);
        Assert.Equal(0u, row.BaseMapTID);
        Assert.Empty(row.SkillTID);
        Assert.Empty(row.DefenceSkillTID);
    }

    [Fact]
    public void QuotedCellKeepsItsCommasAndBlankLinesAreNoRows()
    {
        // There is a leading blank line, a blank line between the rows and a last row with no line
        // end. Only two rows count, and "a, b" stays one cell.
        TableRace table = Parse("\r\n1,\"a, b\",\"it's\",,,,,,,,,,,,\r\n\r\n2,,,,,,,,,,,,,,");
        Assert.Equal(2, table.Count());
        Assert.Equal("a, b", table.Get(1).Desc);
        Assert.Equal("it's", table.Get(1).Name);
    }

    [Fact]
    public void BadCellsStopTheLoad()
    {
        // A row with too few cells throws InvalidOperationException, and a non-number inside a
        // list throws FormatException.
        Assert.Throws<InvalidOperationException>(() => Parse("1,short,row\r\n"));
        Assert.Throws<FormatException>(() => Parse("1,,,,x|2,,,,,,,,,,\r\n"));
        string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
        Assert.Throws<FileNotFoundException>(() => new TableRace(missing, Encoding.UTF8));
    }

    [Fact]
    public void SaveCsvWritesTheHeaderBackSoTheFileLoadsAgain()
    {
        TableRace table = Parse("1,\"a, b\",Name,2,101|102,,Icon,3,4,5,-6,7,10|20,,\r\n");
        string dir = Path.Combine(Path.GetTempPath(), "tables-" + Guid.NewGuid());
        // Saved into a fresh temporary directory as TableRace.csv.
        table.SaveCSV(dir, Encoding.UTF8);
        var again = new TableRace(Path.Combine(dir, "TableRace.csv"), Encoding.UTF8);
        // The directory is removed before the asserts; the reloaded table already holds its rows
        // in memory.
        Directory.Delete(dir, true);
        // The quoted comma, the list and the negative value all load back, and row 7 is still
        // absent, so the saved header is skipped the same way.
        Assert.Null(again.Get(7));
        Assert.Equal("a, b", again.Get(1).Desc);
        Assert.Equal(new uint[] { 101, 102 }, again.Get(1).SkillTID);
        Assert.Equal(-6, again.Get(1).Trophy);
    }
}
