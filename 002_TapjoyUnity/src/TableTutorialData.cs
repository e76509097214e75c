/*
 * Holds one row of tutorial fields with no logic. EventDialog and GuideMessage are created empty
 * with each instance, so callers can add to them without a null check.
 */
using System.Collections.Generic;
using System;

public class TableTutorialData
{
    public uint TID;
    public string Comment;
    public byte Race;
    public byte Type;
    public uint TypeCondition;
    public byte Kind;
    public byte Step;
    public uint StartDialog;
    public uint EndDialog;
    public uint TutorialTID;
    public uint TutorialValue;
    public float PosX;
    public float PosZ;
    public byte StartUI;
    public List<uint> EventDialog = new List<uint>();
    public List<string> GuideMessage = new List<string>();

}
