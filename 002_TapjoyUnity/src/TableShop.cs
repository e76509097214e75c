/*
 * Loads shop records from the inherited row list into a dictionary keyed by TID and writes them
 * back out as CSV. SetData skips the first four rows, takes one field per column in a fixed order,
 * converts each field to its numeric or list type, and keeps the first record seen for each TID in
 * _dicData. Get, GetEnumerator and Count only read that dictionary, so they find nothing until
 * SetData has run. Both SaveCSV overloads copy the four _arrContext rows first and then write
 * records in the column order SetData reads, so a saved file has the layout SetData parses.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;


public class TableShop : TableBase
{
    /// <summary>
    /// Keyed by TID. It is public, so outside code can change it directly, and the first SaveCSV
    /// writes whatever it holds at that moment.
    /// </summary>
    public Dictionary<UInt32,TableShopData> _dicData = new Dictionary<UInt32, TableShopData>();

    /// <summary>
    /// Both constructors pass their input straight to TableBase and add no steps of their own.
    /// </summary>
    public TableShop(string filename, Encoding _Encoding ) : base(filename,_Encoding)
    {}

    public TableShop( Byte[] buffer, int size, Encoding _Encoding ) : base(buffer,size,_Encoding)
    {}

    public override void SetData()
    {
          // Starts at index 4 so the four leading rows are not parsed as records; SaveCSV writes
          // four rows back from _arrContext in their place. Each later entry is cast to a Queue of
          // field strings.
          for(int i =4; i < _alistString.Count; i++)
        { 
            Queue data = (Queue)_alistString[i];
            var _ins = new TableShopData();
            // Fields must be dequeued in exactly the file's column order, because taking one out
            // of place shifts every later field. A row with too few fields makes Dequeue throw
            // InvalidOperationException.
            String resultTID = (String)data.Dequeue();
            // An empty field becomes 0. Any other text must be a valid number in the field's
            // range, or Convert throws FormatException or OverflowException; for example, "300" in
            // a Byte column such as Type throws.
            _ins.TID = resultTID.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(resultTID);
            _ins.Desc = (String)data.Dequeue();
            String resultType = (String)data.Dequeue();
            _ins.Type = resultType.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(resultType);
            String resultRace = (String)data.Dequeue();
            _ins.Race = resultRace.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(resultRace);
            String resultHallLv = (String)data.Dequeue();
            _ins.HallLv = resultHallLv.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(resultHallLv);
            String resultShopSlot = (String)data.Dequeue();
            // List columns are separated by '|' and empty pieces are skipped. For example, "3||5"
            // gives [3, 5], and an empty field gives an empty list.
            string[] resultShopSlotSpilt = resultShopSlot.Split('|');
            for(int __j = 0; __j < resultShopSlotSpilt.Length; ++__j)
            {
                if( resultShopSlotSpilt[__j].Length == 0 ) continue;
                _ins.ShopSlot.Add( Convert.ToUInt32(resultShopSlotSpilt[__j]) );
            }
            String resultRefreshTime = (String)data.Dequeue();
            // RefreshTime is a UInt16, so only 0 to 65535 parse; 70000 throws OverflowException.
            _ins.RefreshTime = resultRefreshTime.Length == 0 ? Convert.ToUInt16(0) : Convert.ToUInt16(resultRefreshTime);
            String resultRefreshCoolTime = (String)data.Dequeue();
            _ins.RefreshCoolTime = resultRefreshCoolTime.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(resultRefreshCoolTime);
            String resultRefreshByUser = (String)data.Dequeue();
            _ins.RefreshByUser = resultRefreshByUser.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(resultRefreshByUser);
            String resultRefreshPriceType = (String)data.Dequeue();
            _ins.RefreshPriceType = resultRefreshPriceType.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(resultRefreshPriceType);
            String resultRefreshPriceKind = (String)data.Dequeue();
            _ins.RefreshPriceKind = resultRefreshPriceKind.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(resultRefreshPriceKind);
            String resultRefreshPriceValue = (String)data.Dequeue();
            // RefreshPriceValue is the only UInt64 column, so it accepts values above the UInt32
            // limit.
            _ins.RefreshPriceValue = resultRefreshPriceValue.Length == 0 ? Convert.ToUInt64(0) : Convert.ToUInt64(resultRefreshPriceValue);
            String resultFreeBoxTid = (String)data.Dequeue();
            _ins.FreeBoxTid = resultFreeBoxTid.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(resultFreeBoxTid);
            String resultFreeBoxTimeForInit = (String)data.Dequeue();
            // Parsed with the same '|' rule as ShopSlot.
            string[] resultFreeBoxTimeForInitSpilt = resultFreeBoxTimeForInit.Split('|');
            for(int __j = 0; __j < resultFreeBoxTimeForInitSpilt.Length; ++__j)
            {
                if( resultFreeBoxTimeForInitSpilt[__j].Length == 0 ) continue;
                _ins.FreeBoxTimeForInit.Add( Convert.ToUInt32(resultFreeBoxTimeForInitSpilt[__j]) );
            }
            String resultFreeBoxCooltimeForPickedUp = (String)data.Dequeue();
            _ins.FreeBoxCooltimeForPickedUp = resultFreeBoxCooltimeForPickedUp.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(resultFreeBoxCooltimeForPickedUp);
            String resultFreeBoxOpenedMaxCount = (String)data.Dequeue();
            _ins.FreeBoxOpenedMaxCount = resultFreeBoxOpenedMaxCount.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(resultFreeBoxOpenedMaxCount);

            // When a TID repeats, the first row is kept and later rows are skipped silently, so
            // Add never throws on a duplicate key.
            if(_dicData.ContainsKey(_ins.TID))
                continue;
            _dicData.Add(_ins.TID,_ins);
        }
    }

    /// <summary>
    /// Returns default(TableShopData) when the TID is absent instead of throwing, so callers must
    /// check the result before using it.
    /// </summary>
    public TableShopData Get(UInt32 tid)
    {
        TableShopData data;
        _dicData.TryGetValue(tid, out data);
        return data;
    }

    /// <summary>
    /// A public GetEnumerator lets foreach run over a TableShop directly, yielding TID/record pairs
    /// from _dicData.
    /// </summary>
    public Dictionary<UInt32, TableShopData>.Enumerator GetEnumerator()
    {
        return _dicData.GetEnumerator();
    }


    /// <summary>
    /// Falls back to Encoding.Default, the platform's default text encoding.
    /// </summary>
    public void SaveCSV( string path ) { SaveCSV(path, Encoding.Default); }
    public void SaveCSV( string path, Encoding encoding )
    {
        // Creates the folder if it is missing so the file can be opened inside it; an existing
        // folder is reused.
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        string filename = string.Format("{0}/TableShop.csv", path);
        SimpleCSVWriter writer = new SimpleCSVWriter(filename, false, encoding);

        {
            string _ColumnStr; bool HasChar;
            // Copies the four _arrContext rows ahead of the data, matching the four rows SetData
            // skips. Each cell except the last is wrapped in double quotes when it contains a
            // double quote, comma or apostrophe, and the last cell is written as is, followed by
            // CRLF.
            for (byte j = 0; j < 4; ++j)
            {
                var id = _arrContext[j];
                for (int i = 0; i < id.Length - 1; ++i)
                {
                    _ColumnStr = ((string)id.GetValue(i)); HasChar = false;
                    HasChar |= _ColumnStr.Contains("\""); HasChar |= _ColumnStr.Contains(","); HasChar |= _ColumnStr.Contains("'");
                    if (HasChar) writer.Write("\"");  writer.Write(_ColumnStr);  if (HasChar) writer.Write("\"");
                    writer.Write(",");
                }
                writer.Write((string)id.GetValue(id.Length - 1));
                writer.Write("\r\n");
            }
        }

        // Writes one line per record in _dicData's enumeration order, with the columns in the
        // order SetData dequeues them.
        foreach(var INS in _dicData)
        {
            {
                // Numbers are written with ToString, so a field that was empty in the source file
                // is written back as "0".
                writer.Write(INS.Value.TID.ToString());
                writer.Write(",");
            }
            {
                string _Desc; bool HasChar;
                // Desc gets the same quote-wrapping test as the leading cells.
                _Desc = INS.Value.Desc; HasChar = false;
                HasChar |= _Desc.Contains("\""); HasChar |= _Desc.Contains(","); HasChar |= _Desc.Contains("'");
                if (HasChar) writer.Write("\""); writer.Write(_Desc ); if (HasChar) writer.Write("\"");
                writer.Write(",");
            }
            {
                writer.Write(INS.Value.Type.ToString());
                writer.Write(",");
            }
            {
                writer.Write(INS.Value.Race.ToString());
                writer.Write(",");
            }
            {
                writer.Write(INS.Value.HallLv.ToString());
                writer.Write(",");
            }
            {
                // Joins the list with '|', so [10, 20, 30] becomes "10|20|30". An empty list
                // writes an empty field, which SetData reads back as an empty list.
                string arrStr = string.Empty;
                List<UInt32> arr = INS.Value.ShopSlot;
                for(int i = 0; i < arr.Count; ++i)
                {
                    if( string.IsNullOrEmpty(arrStr) )
                        arrStr = arr[i].ToString();
                    else
                        arrStr += "|" + arr[i].ToString();
                }
                writer.Write(arrStr);
                writer.Write(",");
            }
            {
                writer.Write(INS.Value.RefreshTime.ToString());
                writer.Write(",");
            }
            {
                writer.Write(INS.Value.RefreshCoolTime.ToString());
                writer.Write(",");
            }
            {
                writer.Write(INS.Value.RefreshByUser.ToString());
                writer.Write(",");
            }
            {
                writer.Write(INS.Value.RefreshPriceType.ToString());
                writer.Write(",");
            }
            {
                writer.Write(INS.Value.RefreshPriceKind.ToString());
                writer.Write(",");
            }
            {
                writer.Write(INS.Value.RefreshPriceValue.ToString());
                writer.Write(",");
            }
            {
                writer.Write(INS.Value.FreeBoxTid.ToString());
                writer.Write(",");
            }
            {
                string arrStr = string.Empty;
                List<UInt32> arr = INS.Value.FreeBoxTimeForInit;
                for(int i = 0; i < arr.Count; ++i)
                {
                    if( string.IsNullOrEmpty(arrStr) )
                        arrStr = arr[i].ToString();
                    else
                        arrStr += "|" + arr[i].ToString();
                }
                writer.Write(arrStr);
                writer.Write(",");
            }
            {
                writer.Write(INS.Value.FreeBoxCooltimeForPickedUp.ToString());
                writer.Write(",");
            }
            {
                writer.Write(INS.Value.FreeBoxOpenedMaxCount.ToString());
                // The last column ends the line with CRLF instead of a comma.
                writer.Write("\r\n");
            }
        }
        
        writer.Close();
    }

    public void SaveCSV( string path, uint tid, List<TableShopData> listTbl ) { SaveCSV(path, tid, listTbl, Encoding.Default); }
    /// <summary>
    /// Writes only the records in listTbl, in list order, to
    /// &lt;path&gt;/TableShop_&lt;tid&gt;.csv. The tid argument is used only in the file name,
    /// _dicData is neither read nor changed, and duplicate TIDs in the list are all written. The
    /// leading rows still come from this instance's _arrContext.
    /// </summary>
    public void SaveCSV( string path, uint tid, List<TableShopData> listTbl, Encoding encoding )
    {
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        string filename = string.Format("{0}/TableShop_{1}.csv", path, tid);
        SimpleCSVWriter writer = new SimpleCSVWriter(filename, false, encoding);

        {
            string _ColumnStr; bool HasChar;
            for (byte j = 0; j < 4; ++j)
            {
                var id = _arrContext[j];
                for (int i = 0; i < id.Length - 1; ++i)
                {
                    _ColumnStr = ((string)id.GetValue(i)); HasChar = false;
                    HasChar |= _ColumnStr.Contains("\""); HasChar |= _ColumnStr.Contains(","); HasChar |= _ColumnStr.Contains("'");
                    if (HasChar) writer.Write("\"");  writer.Write(_ColumnStr);  if (HasChar) writer.Write("\"");
                    writer.Write(",");
                }
                writer.Write((string)id.GetValue(id.Length - 1));
                writer.Write("\r\n");
            }
        }

        foreach(var INS in listTbl)
        {
            {
                writer.Write(INS.TID.ToString());
                writer.Write(",");
            }
            {
                string _Desc; bool HasChar;
                _Desc = INS.Desc; HasChar = false;
                HasChar |= _Desc.Contains("\""); HasChar |= _Desc.Contains(","); HasChar |= _Desc.Contains("'");
                if (HasChar) writer.Write("\""); writer.Write(_Desc ); if (HasChar) writer.Write("\"");
                writer.Write(",");
            }
            {
                writer.Write(INS.Type.ToString());
                writer.Write(",");
            }
            {
                writer.Write(INS.Race.ToString());
                writer.Write(",");
            }
            {
                writer.Write(INS.HallLv.ToString());
                writer.Write(",");
            }
            {
                string arrStr = string.Empty;
                List<UInt32> arr = INS.ShopSlot;
                for(int i = 0; i < arr.Count; ++i)
                {
                    if( string.IsNullOrEmpty(arrStr) )
                        arrStr = arr[i].ToString();
                    else
                        arrStr += "|" + arr[i].ToString();
                }
                writer.Write(arrStr);
                writer.Write(",");
            }
            {
                writer.Write(INS.RefreshTime.ToString());
                writer.Write(",");
            }
            {
                writer.Write(INS.RefreshCoolTime.ToString());
                writer.Write(",");
            }
            {
                writer.Write(INS.RefreshByUser.ToString());
                writer.Write(",");
            }
            {
                writer.Write(INS.RefreshPriceType.ToString());
                writer.Write(",");
            }
            {
                writer.Write(INS.RefreshPriceKind.ToString());
                writer.Write(",");
            }
            {
                writer.Write(INS.RefreshPriceValue.ToString());
                writer.Write(",");
            }
            {
                writer.Write(INS.FreeBoxTid.ToString());
                writer.Write(",");
            }
            {
                string arrStr = string.Empty;
                List<UInt32> arr = INS.FreeBoxTimeForInit;
                for(int i = 0; i < arr.Count; ++i)
                {
                    if( string.IsNullOrEmpty(arrStr) )
                        arrStr = arr[i].ToString();
                    else
                        arrStr += "|" + arr[i].ToString();
                }
                writer.Write(arrStr);
                writer.Write(",");
            }
            {
                writer.Write(INS.FreeBoxCooltimeForPickedUp.ToString());
                writer.Write(",");
            }
            {
                writer.Write(INS.FreeBoxOpenedMaxCount.ToString());
                writer.Write("\r\n");
            }
        }
        
        writer.Close();
    }

    /// <summary>
    /// Counts distinct TIDs, not rows read. For example, five rows with one repeated TID give 4.
    /// </summary>
    public int Count()
    {
        return _dicData.Count;
    }
}
