/*
 * Pairs a Key string with a Local string, holding data only.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TableLocalizeData
{
    public string Key;
    public string Local;
}
