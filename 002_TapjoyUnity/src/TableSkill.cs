/*
 * Loads skill definition rows from a parsed table into a dictionary keyed by TID, provides lookup
 * and iteration over them, and writes them back out as CSV. TableBase supplies the parsed rows in
 * _alistString, each one a Queue of cell strings, and the header rows in _arrContext. SetData
 * consumes every row after the first four, dequeuing cells strictly in column order. Both writers
 * first copy four header rows back, then emit one line per record in the same column order SetData
 * reads, so a saved file can be loaded again. The column layout therefore lives in three places,
 * SetData and both SaveCSV bodies, and they must change together.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

public class TableSkill : TableBase {
    /// <summary>
    /// Maps each TID to its record. It is public, so callers can read or change it directly. Get,
    /// Count, GetEnumerator and the SaveCSV overloads that take no list all read from it.
    /// </summary>
    public Dictionary<uint, TableSkillData> _dicData = new Dictionary<uint, TableSkillData>();

    /// <summary>
    /// Hands the file name and text encoding to TableBase, which does the reading and splitting;
    /// this constructor does no work of its own.
    /// </summary>
    public TableSkill(string filename, Encoding _Encoding) : base(filename, _Encoding) {

    }

    /// <summary>
    /// Passes an in-memory buffer, its size and the encoding to TableBase instead of a file name.
    /// </summary>
    public TableSkill(byte[] buffer, int size, Encoding _Encoding) : base(buffer, size, _Encoding) {

    }

    /// <summary>
    /// Turns each parsed row into a TableSkillData and stores it by TID. Rows 0 to 3 are skipped,
    /// and SaveCSV likewise writes exactly four rows from _arrContext ahead of the records. If
    /// _alistString holds four rows or fewer, nothing is added.
    /// </summary>
    public override void SetData() {
        for (int loop = 4; loop < _alistString.Count; loop++) {
            // The row's Queue is consumed front to back, so each Dequeue below takes the next
            // column. A row with fewer cells than the columns read here makes Dequeue throw
            // InvalidOperationException partway through the record.
            Queue queue = (Queue)_alistString[loop];
            TableSkillData tableData = new TableSkillData();

            string strTID = (string)queue.Dequeue();
            // Every scalar column follows one rule. An empty cell becomes 0; otherwise Convert
            // parses the text and throws FormatException for non-numeric text or OverflowException
            // when the value does not fit, for example "300" in a byte column.
            tableData.TID = (strTID.Length == 0) ? Convert.ToUInt32(0) : Convert.ToUInt32(strTID);
            tableData.Comment = (string)queue.Dequeue();
            tableData.Name = (string)queue.Dequeue();

            string strType = (string)queue.Dequeue();
            tableData.Type = (strType.Length == 0) ? Convert.ToByte(0) : Convert.ToByte(strType);

            string strKind = (string)queue.Dequeue();
            tableData.Kind = (strKind.Length == 0) ? Convert.ToUInt16(0) : Convert.ToUInt16(strKind);

            string strProperty = (string)queue.Dequeue();
            tableData.Property = (strProperty.Length == 0) ? Convert.ToByte(0) : Convert.ToByte(strProperty);

            string strPropertyValue = (string)queue.Dequeue();
            // PropertyValue is the only signed scalar column, so a cell such as "-15" parses here,
            // while the same text in a byte column throws OverflowException.
            tableData.PropertyValue = (strPropertyValue.Length == 0) ? Convert.ToInt32(0) : Convert.ToInt32(strPropertyValue);

            string strMoveAttackType = (string)queue.Dequeue();
            tableData.MoveAttackType = (strMoveAttackType.Length == 0) ? Convert.ToByte(0) : Convert.ToByte(strMoveAttackType);

            string strUseType = (string)queue.Dequeue();
            // UseType cells hold ids separated by '|'. Empty pieces and the id 0 are skipped, so
            // "3||0|5" sets only entries 3 and 5 to true.
            if (strUseType.Length > 0) {
                string[] strArray = strUseType.Split('|');

                foreach (string strT in strArray) {
                    if (strT.Length == 0) continue;

                    // Convert.ToUInt16 throws for pieces above 65535 or for non-digit text, which
                    // aborts the whole load.
                    ushort tF = Convert.ToUInt16(strT);
                    if (tF == 0) continue;
                    tableData.UseType[tF] = true;
                }
            }

            string strAffectType = (string)queue.Dequeue();
            // AffectType follows the same '|' id rule as UseType, with empty pieces and 0 skipped.
            if (strAffectType.Length > 0) {
                string[] strArray = strAffectType.Split('|');

                foreach (string strD in strArray) {
                    if (strD.Length == 0) continue;

                    ushort tF = Convert.ToUInt16(strD);
                    if (tF == 0) continue;

                    tableData.AffectType[tF] = true;
                }
            }

            string strAffectTID = (string)queue.Dequeue();
            // No length check is needed before Split. An empty cell splits into one empty piece,
            // which the loop skips, leaving AffectTID empty. Unlike the id sets above, 0 is not
            // filtered, so "7|0" appends both 7 and 0 in that order.
            string[] strTIDArray = strAffectTID.Split('|');
            foreach (string strI in strTIDArray) {
                if (strI.Length == 0) continue;
                tableData.AffectTID.Add(Convert.ToUInt32(strI));
            }

            string strAffectTargetAI = (string)queue.Dequeue();
            tableData.AffectTargetAI = (strAffectTargetAI.Length == 0) ? Convert.ToByte(0) : Convert.ToByte(strAffectTargetAI);

            string strOpenLv = (string)queue.Dequeue();
            tableData.OpenLv = (strOpenLv.Length == 0) ? Convert.ToByte(0) : Convert.ToByte(strOpenLv);

            string strPercent = (string)queue.Dequeue();
            tableData.Percent = (strPercent.Length == 0) ? Convert.ToByte(0) : Convert.ToByte(strPercent);

            string strOverlap = (string)queue.Dequeue();
            tableData.Overlap = (strOverlap.Length == 0) ? Convert.ToByte(0) : Convert.ToByte(strOverlap);

            string strMP = (string)queue.Dequeue();
            tableData.MP = (strMP.Length == 0) ? Convert.ToByte(0) : Convert.ToByte(strMP);

            string strPlusMP = (string)queue.Dequeue();
            tableData.PlusMP = (strPlusMP.Length == 0) ? Convert.ToByte(0) : Convert.ToByte(strPlusMP);

            string strAddSkillTID = (string)queue.Dequeue();
            // strTIDArray is reassigned by every Split, so nothing carries over from one list
            // column to the next.
            strTIDArray = strAddSkillTID.Split('|');
            foreach (string strN in strTIDArray) {
                if (strN.Length == 0) continue;
                tableData.AddSkillTID.Add(Convert.ToUInt32(strN));
            }

            string strChildSkillTID = (string)queue.Dequeue();
            // ChildSkillTID is a single id, unlike AddSkillTID just above, which is a '|' list.
            tableData.ChildSkillTID = (strChildSkillTID.Length == 0) ? Convert.ToUInt32(0) : Convert.ToUInt32(strChildSkillTID);

            string strAniID = (string)queue.Dequeue();
            tableData.AniID = (strAniID.Length == 0) ? Convert.ToByte(0) : Convert.ToByte(strAniID);

            string strAniTime = (string)queue.Dequeue();
            // AniTime pieces are parsed by Convert.ToSingle under the current culture. "0.5|1.25"
            // gives [0.5, 1.25] only where the decimal separator is '.'.
            strTIDArray = strAniTime.Split('|');
            foreach (string strA in strTIDArray) {
                if (strA.Length == 0) continue;
                tableData.AniTime.Add(Convert.ToSingle(strA));
            }

            string strEffectAniType = (string)queue.Dequeue();
            tableData.EffectAniType = (strEffectAniType.Length == 0) ? Convert.ToByte(0) : Convert.ToByte(strEffectAniType);

            string strCastEffect = (string)queue.Dequeue();
            // Text columns such as CastEffect are stored exactly as dequeued, with no trimming or
            // conversion.
            tableData.CastEffect = strCastEffect;

            string strTargetEffect = (string)queue.Dequeue();
            // TargetEffect keeps each non-empty '|' piece as a string.
            strTIDArray = strTargetEffect.Split('|');
            foreach (string strB in strTIDArray) {
                if (strB.Length == 0) continue;
                tableData.TargetEffect.Add(strB);
            }

            string strTargetColor = (string)queue.Dequeue();
            strTIDArray = strTargetColor.Split('|');
            foreach (string strE in strTIDArray) {
                if (strE.Length == 0) continue;
                // Each TargetColor piece must fit in a byte, 0 to 255, or Convert.ToByte throws.
                tableData.TargetColor.Add(Convert.ToByte(strE));
            }

            string strHitEffect = (string)queue.Dequeue();
            tableData.HitEffect = strHitEffect;

            string strHitDelay = (string)queue.Dequeue();
            // HitDelay is parsed under the current culture, the same as AniTime.
            tableData.HitDelay = (strHitDelay.Length == 0) ? Convert.ToSingle(0) : Convert.ToSingle(strHitDelay);

            string strCameraShake = (string)queue.Dequeue();
            strTIDArray = strCameraShake.Split('|');
            foreach (string strJ in strTIDArray) {
                if (strJ.Length == 0) continue;
                tableData.CameraShake.Add(Convert.ToSingle(strJ));
            }

            string strIcon = (string)queue.Dequeue();
            tableData.Icon = strIcon;

            string strTooltip = (string)queue.Dequeue();
            tableData.Tooltip = strTooltip;

            string strUseTip = (string)queue.Dequeue();
            tableData.UseTip = strUseTip;

            string strDesc = (string)queue.Dequeue();
            tableData.Desc = strDesc;

            // When a TID repeats, the first row read is kept and later ones are dropped without
            // notice. Rows with an empty TID all map to key 0, so only the first of them is kept.
            if (_dicData.ContainsKey(tableData.TID)) continue;
            _dicData.Add(tableData.TID, tableData);
        }
    }

    /// <summary>
    /// Returns the record for tid. When the key is absent, TryGetValue leaves ret at the default of
    /// TableSkillData, which is null if that type is a class, so callers must check the result
    /// before using it.
    /// </summary>
    public TableSkillData Get(uint tid) {
        TableSkillData ret;
        _dicData.TryGetValue(tid, out ret);
        return ret;
    }

    /// <summary>
    /// Exposes the dictionary's own enumerator, so a TableSkill can be used directly in foreach and
    /// yields KeyValuePair&lt;uint, TableSkillData&gt; items. Changing _dicData during such a loop
    /// makes the enumerator throw InvalidOperationException.
    /// </summary>
    public Dictionary<uint, TableSkillData>.Enumerator GetEnumerator() {
        return _dicData.GetEnumerator();
    }
    /// <summary>
    /// Uses Encoding.Default, whose code page depends on the platform and runtime. Pass an encoding
    /// explicitly when the output must match the encoding the table was read with.
    /// </summary>
    public void SaveCSV(string path) {
        SaveCSV(path, System.Text.Encoding.Default);
    }

    /// <summary>
    /// path names a directory, which is created when missing. The file inside it is always named
    /// TableSkill.csv.
    /// </summary>
    public void SaveCSV(string path, System.Text.Encoding encoding) {
        if (!Directory.Exists(path)) Directory.CreateDirectory(path);
        string saveFile = string.Format("{0}/TableSkill.csv", path);
        SimpleCSVWriter writer = new SimpleCSVWriter(saveFile, false, encoding);
        string strConvert;
        bool bJugg;

        // Writes back exactly four header rows from _arrContext, matching the four rows SetData
        // skips, so _arrContext must hold at least four entries.
        for (byte i = 0; i < 4; i++) {
            Array arrVal = _arrContext[i];

            // Every cell except the last gets the quote check and a trailing comma. The last cell
            // of the row is written after the loop and ended with CRLF.
            for (int j = 0; j < arrVal.Length - 1; j++) {
                // A cell is wrapped in double quotes when it contains a double quote, a comma or a
                // single quote. For example, Fire, Ice is written as "Fire, Ice", so the comma
                // stays inside one cell.
                bJugg = ((string)arrVal.GetValue(j)).Contains("\"");
                bJugg |= ((string)arrVal.GetValue(j)).Contains(",");
                bJugg |= ((string)arrVal.GetValue(j)).Contains("'");
                if (bJugg) writer.Write("\"");
                writer.Write((string)arrVal.GetValue(j));
                if (bJugg) writer.Write("\"");
                writer.Write(",");
            }

            writer.Write((string)arrVal.GetValue(arrVal.Length - 1));
            writer.Write("\r\n");
        }

        // Records come out in the dictionary's enumeration order, which is not a sort by TID. Each
        // line repeats SetData's column order, with a comma after every cell except Desc.
        foreach (var tableData in _dicData) {
            // Numeric scalars are written with ToString, so a cell that was empty on load comes
            // back as "0" rather than blank.
            writer.Write(tableData.Value.TID.ToString());
            writer.Write(",");

            // The same quote check as the header cells is applied to each single-text column:
            // Comment, Name, CastEffect, HitEffect, Icon, Tooltip, UseTip and Desc.
            bJugg = tableData.Value.Comment.Contains("\"");
            bJugg |= tableData.Value.Comment.Contains(",");
            bJugg |= tableData.Value.Comment.Contains("'");
            if (bJugg) writer.Write("\"");
            writer.Write(tableData.Value.Comment);
            if (bJugg) writer.Write("\"");
            writer.Write(",");

            bJugg = tableData.Value.Name.Contains("\"");
            bJugg |= tableData.Value.Name.Contains(",");
            bJugg |= tableData.Value.Name.Contains("'");
            if (bJugg) writer.Write("\"");
            writer.Write(tableData.Value.Name);
            if (bJugg) writer.Write("\"");
            writer.Write(",");

            writer.Write(tableData.Value.Type.ToString());
            writer.Write(",");

            writer.Write(tableData.Value.Kind.ToString());
            writer.Write(",");

            writer.Write(tableData.Value.Property.ToString());
            writer.Write(",");

            writer.Write(tableData.Value.PropertyValue.ToString());
            writer.Write(",");

            writer.Write(tableData.Value.MoveAttackType.ToString());
            writer.Write(",");

            strConvert = string.Empty;
            // This loop writes the position of each UseType bit that is set, matching the ids read in
            // SetData.
            for (int i = 0, count = tableData.Value.UseType.Count; i < count; i++) {
                if (!tableData.Value.UseType[i]) continue;
                if (string.IsNullOrEmpty(strConvert)) {
                    strConvert = i.ToString();
                } else {
                    strConvert += "|" + i.ToString();
                }
            }
            writer.Write(strConvert);
            writer.Write(",");

            // AffectType is written like UseType: the index of every true entry, joined with '|'.
            strConvert = string.Empty;
            for (int i = 0, count = tableData.Value.AffectType.Count; i < count; i++) {
                if (!tableData.Value.AffectType[i]) continue;
                if (string.IsNullOrEmpty(strConvert)) {
                    strConvert = i.ToString();
                } else {
                    strConvert += "|" + i.ToString();
                }
            }
            writer.Write(strConvert);
            writer.Write(",");

            strConvert = string.Empty;
            // List columns are joined with '|' in stored order, with no separator before the first
            // item. An empty list writes an empty cell, which SetData reads back as an empty list.
            for (int i = 0, count = tableData.Value.AffectTID.Count; i < count; i++) {
                if (string.IsNullOrEmpty(strConvert)) {
                    strConvert = tableData.Value.AffectTID[i].ToString();
                } else {
                    strConvert += "|" + tableData.Value.AffectTID[i].ToString();
                }
            }
            writer.Write(strConvert);
            writer.Write(",");

            writer.Write(tableData.Value.AffectTargetAI.ToString());
            writer.Write(",");

            writer.Write(tableData.Value.OpenLv.ToString());
            writer.Write(",");

            writer.Write(tableData.Value.Percent.ToString());
            writer.Write(",");

            writer.Write(tableData.Value.Overlap.ToString());
            writer.Write(",");

            writer.Write(tableData.Value.MP.ToString());
            writer.Write(",");

            writer.Write(tableData.Value.PlusMP.ToString());
            writer.Write(",");

            strConvert = string.Empty;
            for (int i = 0, count = tableData.Value.AddSkillTID.Count; i < count; i++) {
                if (string.IsNullOrEmpty(strConvert)) {
                    strConvert = tableData.Value.AddSkillTID[i].ToString();
                } else {
                    strConvert += "|" + tableData.Value.AddSkillTID[i].ToString();
                }
            }
            writer.Write(strConvert);
            writer.Write(",");

            writer.Write(tableData.Value.ChildSkillTID.ToString());
            writer.Write(",");

            writer.Write(tableData.Value.AniID.ToString());
            writer.Write(",");

            strConvert = string.Empty;
            for (int i = 0, count = tableData.Value.AniTime.Count; i < count; i++) {
                if (string.IsNullOrEmpty(strConvert)) {
                    // float.ToString uses the current culture. Writing and reading under different
                    // cultures can turn "0.5" into "0,5"; Cell quotes such a cell.
                    strConvert = tableData.Value.AniTime[i].ToString();
                } else {
                    strConvert += "|" + tableData.Value.AniTime[i].ToString();
                }
            }
            writer.Write(Cell(strConvert));
            writer.Write(",");

            writer.Write(tableData.Value.EffectAniType.ToString());
            writer.Write(",");

            bJugg = tableData.Value.CastEffect.Contains("\"");
            bJugg |= tableData.Value.CastEffect.Contains(",");
            bJugg |= tableData.Value.CastEffect.Contains("'");
            if (bJugg) writer.Write("\"");
            writer.Write(tableData.Value.CastEffect);
            if (bJugg) writer.Write("\"");
            writer.Write(",");

            strConvert = string.Empty;
            for (int i = 0, count = tableData.Value.TargetEffect.Count; i < count; i++) {
                if (string.IsNullOrEmpty(strConvert)) {
                    strConvert = tableData.Value.TargetEffect[i].ToString();
                } else {
                    strConvert += "|" + tableData.Value.TargetEffect[i].ToString();
                }
            }
            writer.Write(strConvert);
            writer.Write(",");

            strConvert = string.Empty;
            for (int i = 0, count = tableData.Value.TargetColor.Count; i < count; i++) {
                if (string.IsNullOrEmpty(strConvert)) {
                    strConvert = tableData.Value.TargetColor[i].ToString();
                } else {
                    strConvert += "|" + tableData.Value.TargetColor[i].ToString();
                }
            }
            writer.Write(strConvert);
            writer.Write(",");

            bJugg = tableData.Value.HitEffect.Contains("\"");
            bJugg |= tableData.Value.HitEffect.Contains(",");
            bJugg |= tableData.Value.HitEffect.Contains("'");
            if (bJugg) writer.Write("\"");
            writer.Write(tableData.Value.HitEffect);
            if (bJugg) writer.Write("\"");
            writer.Write(",");

            // HitDelay and the two float list columns, AniTime and CameraShake, go through Cell,
            // while integer and id columns are written bare.
            writer.Write(Cell(tableData.Value.HitDelay.ToString()));
            writer.Write(",");

            strConvert = string.Empty;
            for (int i = 0, count = tableData.Value.CameraShake.Count; i < count; i++) {
                if (string.IsNullOrEmpty(strConvert)) {
                    strConvert = tableData.Value.CameraShake[i].ToString();
                } else {
                    strConvert += "|" + tableData.Value.CameraShake[i].ToString();
                }
            }
            writer.Write(Cell(strConvert));
            writer.Write(",");

            bJugg = tableData.Value.Icon.Contains("\"");
            bJugg |= tableData.Value.Icon.Contains(",");
            bJugg |= tableData.Value.Icon.Contains("'");
            if (bJugg) writer.Write("\"");
            writer.Write(tableData.Value.Icon);
            if (bJugg) writer.Write("\"");
            writer.Write(",");

            bJugg = tableData.Value.Tooltip.Contains("\"");
            bJugg |= tableData.Value.Tooltip.Contains(",");
            bJugg |= tableData.Value.Tooltip.Contains("'");
            if (bJugg) writer.Write("\"");
            writer.Write(tableData.Value.Tooltip);
            if (bJugg) writer.Write("\"");
            writer.Write(",");

            bJugg = tableData.Value.UseTip.Contains("\"");
            bJugg |= tableData.Value.UseTip.Contains(",");
            bJugg |= tableData.Value.UseTip.Contains("'");
            if (bJugg) writer.Write("\"");
            writer.Write(tableData.Value.UseTip);
            if (bJugg) writer.Write("\"");
            writer.Write(",");

            bJugg = tableData.Value.Desc.Contains("\"");
            bJugg |= tableData.Value.Desc.Contains(",");
            bJugg |= tableData.Value.Desc.Contains("'");
            if (bJugg) writer.Write("\"");
            writer.Write(tableData.Value.Desc);
            if (bJugg) writer.Write("\"");
            // Desc is the last column, so it ends the record with CRLF instead of a comma.
            writer.Write("\r\n");
        }

        // Close is reached only when every record was written without an exception.
        writer.Close();
    }
    /// <summary>
    /// Writes a caller-supplied list instead of the loaded table, using Encoding.Default as the
    /// two-argument overload does.
    /// </summary>
    public void SaveCSV(string path, uint tid, List<TableSkillData> listTbl) {
        SaveCSV(path, tid, listTbl, System.Text.Encoding.Default);
    }

    /// <summary>
    /// Uses the same layout as the whole-table writer, but rows come from listTbl in list order and
    /// the file is TableSkill_{tid}.csv. tid is used only in the file name, so listTbl may hold any
    /// records, including repeats or records not in _dicData. For tid 1001 and path Out, the file
    /// is Out/TableSkill_1001.csv.
    /// </summary>
    public void SaveCSV(string path, uint tid, List<TableSkillData> listTbl, System.Text.Encoding encoding) {
        if (!Directory.Exists(path)) Directory.CreateDirectory(path);
        string saveFile = string.Format("{0}/TableSkill_{1}.csv", path, tid);
        SimpleCSVWriter writer = new SimpleCSVWriter(saveFile, false, encoding);
        string strConvert;
        bool bJugg;

        // The header rows are copied from this table's _arrContext even though the records come
        // from listTbl.
        for (byte i = 0; i < 4; i++) {
            Array arrVal = _arrContext[i];

            for (int j = 0; j < arrVal.Length - 1; j++) {
                bJugg = ((string)arrVal.GetValue(j)).Contains("\"");
                bJugg |= ((string)arrVal.GetValue(j)).Contains(",");
                bJugg |= ((string)arrVal.GetValue(j)).Contains("'");
                if (bJugg) writer.Write("\"");
                writer.Write((string)arrVal.GetValue(j));
                if (bJugg) writer.Write("\"");
                writer.Write(",");
            }

            writer.Write((string)arrVal.GetValue(arrVal.Length - 1));
            writer.Write("\r\n");
        }

        // listTbl must not be null, or foreach throws NullReferenceException. An empty list
        // produces a file with only the four header rows.
        foreach (var tableData in listTbl) {
            writer.Write(tableData.TID.ToString());
            writer.Write(",");

            bJugg = tableData.Comment.Contains("\"");
            bJugg |= tableData.Comment.Contains(",");
            bJugg |= tableData.Comment.Contains("'");
            if (bJugg) writer.Write("\"");
            writer.Write(tableData.Comment);
            if (bJugg) writer.Write("\"");
            writer.Write(",");

            bJugg = tableData.Name.Contains("\"");
            bJugg |= tableData.Name.Contains(",");
            bJugg |= tableData.Name.Contains("'");
            if (bJugg) writer.Write("\"");
            writer.Write(tableData.Name);
            if (bJugg) writer.Write("\"");
            writer.Write(",");

            writer.Write(tableData.Type.ToString());
            writer.Write(",");

            writer.Write(tableData.Kind.ToString());
            writer.Write(",");

            writer.Write(tableData.Property.ToString());
            writer.Write(",");

            writer.Write(tableData.PropertyValue.ToString());
            writer.Write(",");

            writer.Write(tableData.MoveAttackType.ToString());
            writer.Write(",");

            // From here on, each column is converted exactly as in the whole-table writer, so any
            // layout change must be made in both bodies.
            strConvert = string.Empty;
            for (int i = 0, count = tableData.UseType.Count; i < count; i++) {
                if (!tableData.UseType[i]) continue;
                if (string.IsNullOrEmpty(strConvert)) {
                    strConvert = i.ToString();
                } else {
                    strConvert += "|" + i.ToString();
                }
            }
            writer.Write(strConvert);
            writer.Write(",");

            strConvert = string.Empty;
            for (int i = 0, count = tableData.AffectType.Count; i < count; i++) {
                if (!tableData.AffectType[i]) continue;
                if (string.IsNullOrEmpty(strConvert)) {
                    strConvert = i.ToString();
                } else {
                    strConvert += "|" + i.ToString();
                }
            }
            writer.Write(strConvert);
            writer.Write(",");

            strConvert = string.Empty;
            for (int i = 0, count = tableData.AffectTID.Count; i < count; i++) {
                if (string.IsNullOrEmpty(strConvert)) {
                    strConvert = tableData.AffectTID[i].ToString();
                } else {
                    strConvert += "|" + tableData.AffectTID[i].ToString();
                }
            }
            writer.Write(strConvert);
            writer.Write(",");

            writer.Write(tableData.AffectTargetAI.ToString());
            writer.Write(",");

            writer.Write(tableData.OpenLv.ToString());
            writer.Write(",");

            writer.Write(tableData.Percent.ToString());
            writer.Write(",");

            writer.Write(tableData.Overlap.ToString());
            writer.Write(",");

            writer.Write(tableData.MP.ToString());
            writer.Write(",");

            writer.Write(tableData.PlusMP.ToString());
            writer.Write(",");

            strConvert = string.Empty;
            for (int i = 0, count = tableData.AddSkillTID.Count; i < count; i++) {
                if (string.IsNullOrEmpty(strConvert)) {
                    strConvert = tableData.AddSkillTID[i].ToString();
                } else {
                    strConvert += "|" + tableData.AddSkillTID[i].ToString();
                }
            }
            writer.Write(strConvert);
            writer.Write(",");

            writer.Write(tableData.ChildSkillTID.ToString());
            writer.Write(",");

            writer.Write(tableData.AniID.ToString());
            writer.Write(",");

            strConvert = string.Empty;
            for (int i = 0, count = tableData.AniTime.Count; i < count; i++) {
                if (string.IsNullOrEmpty(strConvert)) {
                    strConvert = tableData.AniTime[i].ToString();
                } else {
                    strConvert += "|" + tableData.AniTime[i].ToString();
                }
            }
            // As in the other writer, AniTime, HitDelay and CameraShake are the columns passed
            // through Cell.
            writer.Write(Cell(strConvert));
            writer.Write(",");

            writer.Write(tableData.EffectAniType.ToString());
            writer.Write(",");

            bJugg = tableData.CastEffect.Contains("\"");
            bJugg |= tableData.CastEffect.Contains(",");
            bJugg |= tableData.CastEffect.Contains("'");
            if (bJugg) writer.Write("\"");
            writer.Write(tableData.CastEffect);
            if (bJugg) writer.Write("\"");
            writer.Write(",");

            strConvert = string.Empty;
            for (int i = 0, count = tableData.TargetEffect.Count; i < count; i++) {
                if (string.IsNullOrEmpty(strConvert)) {
                    strConvert = tableData.TargetEffect[i].ToString();
                } else {
                    strConvert += "|" + tableData.TargetEffect[i].ToString();
                }
            }
            writer.Write(strConvert);
            writer.Write(",");

            strConvert = string.Empty;
            for (int i = 0, count = tableData.TargetColor.Count; i < count; i++) {
                if (string.IsNullOrEmpty(strConvert)) {
                    strConvert = tableData.TargetColor[i].ToString();
                } else {
                    strConvert += "|" + tableData.TargetColor[i].ToString();
                }
            }
            writer.Write(strConvert);
            writer.Write(",");

            bJugg = tableData.HitEffect.Contains("\"");
            bJugg |= tableData.HitEffect.Contains(",");
            bJugg |= tableData.HitEffect.Contains("'");
            if (bJugg) writer.Write("\"");
            writer.Write(tableData.HitEffect);
            if (bJugg) writer.Write("\"");
            writer.Write(",");

            writer.Write(Cell(tableData.HitDelay.ToString()));
            writer.Write(",");

            strConvert = string.Empty;
            for (int i = 0, count = tableData.CameraShake.Count; i < count; i++) {
                if (string.IsNullOrEmpty(strConvert)) {
                    strConvert = tableData.CameraShake[i].ToString();
                } else {
                    strConvert += "|" + tableData.CameraShake[i].ToString();
                }
            }
            writer.Write(Cell(strConvert));
            writer.Write(",");

            bJugg = tableData.Icon.Contains("\"");
            bJugg |= tableData.Icon.Contains(",");
            bJugg |= tableData.Icon.Contains("'");
            if (bJugg) writer.Write("\"");
            writer.Write(tableData.Icon);
            if (bJugg) writer.Write("\"");
            writer.Write(",");

            bJugg = tableData.Tooltip.Contains("\"");
            bJugg |= tableData.Tooltip.Contains(",");
            bJugg |= tableData.Tooltip.Contains("'");
            if (bJugg) writer.Write("\"");
            writer.Write(tableData.Tooltip);
            if (bJugg) writer.Write("\"");
            writer.Write(",");

            bJugg = tableData.UseTip.Contains("\"");
            bJugg |= tableData.UseTip.Contains(",");
            bJugg |= tableData.UseTip.Contains("'");
            if (bJugg) writer.Write("\"");
            writer.Write(tableData.UseTip);
            if (bJugg) writer.Write("\"");
            writer.Write(",");

            bJugg = tableData.Desc.Contains("\"");
            bJugg |= tableData.Desc.Contains(",");
            bJugg |= tableData.Desc.Contains("'");
            if (bJugg) writer.Write("\"");
            writer.Write(tableData.Desc);
            if (bJugg) writer.Write("\"");
            writer.Write("\r\n");
        }

        // Close is skipped if any record throws while being written.
        writer.Close();
    }

    /// <summary>
    /// Returns the number of distinct TIDs stored; rows that SetData dropped as duplicates are not
    /// counted.
    /// </summary>
    public int Count() {
        return _dicData.Count;
    }
}
