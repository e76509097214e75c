/*
 * Keeps the current events in a table keyed by `_Tid`. `Init` builds the table from an array,
 * `RefreshEvent` adds, replaces or removes one entry, and `GetEventInfos` collects the entries
 * whose `_Type` equals a `GameEventType`. `Init` replaces the whole table, so any entries
 * refreshed before it are dropped.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventMgr : MonoBehaviour
{
    private Dictionary< uint, EventInfo> m_EventDic;

    public void Init( EventInfo[] eventInfo )
    {
        m_EventDic = new Dictionary< uint, EventInfo >();

        if( null == eventInfo )
        {
            return;
        }

        for( int i = 0; i < eventInfo.Length; i++ )
        {
            // An entry with a `_Tid` of 0 is skipped and never stored.
            if( 0 == eventInfo[ i ]._Tid )
            {
                continue;
            }

            if( m_EventDic.ContainsKey( eventInfo[ i ]._Tid ) )
            {
                // On a repeated `_Tid`, a message box is shown and loading stops. Entries before
                // the duplicate stay in the table, and later ones are never added.
                GameMgr.Message.SimpleMsgBox( "오류", "동일한 이벤트 TID가 존재합니다. {0}", eventInfo[ i ]._Tid );
                return;
            }

            m_EventDic.Add( eventInfo[ i ]._Tid, eventInfo[ i ] );
        }
    }

    public bool GetEventInfos( GameEventType eventType, out List<EventInfo> infos )
    {
        infos = new List< EventInfo >();

        var enumerator = m_EventDic.GetEnumerator();
        while( enumerator.MoveNext() )
        {
            if( enumerator.Current.Value._Type == ( int )eventType )
            {
                infos.Add( enumerator.Current.Value );
            }
        }

        // Returns true when at least one event matched. `infos` is a new list in every case and is
        // empty when this returns false.
        return infos.Count == 0 ? false : true;
    }

    public void RefreshEvent( EventInfo eventInfo, bool open )
    {
        if( null == m_EventDic )
        {
            m_EventDic = new Dictionary< uint, EventInfo >();
        }

        // Opening inserts the entry or overwrites it by `_Tid`. Closing removes the entry only if
        // it exists, so closing an unknown event does nothing.
        if( true == open )
        {
            if( true == m_EventDic.ContainsKey( eventInfo._Tid ) )
            {
                m_EventDic[ eventInfo._Tid ] = eventInfo;
            }
            else
            {
                m_EventDic.Add( eventInfo._Tid, eventInfo );
            }           
        }
        else if( true == m_EventDic.ContainsKey( eventInfo._Tid ) )
        {
            m_EventDic.Remove( eventInfo._Tid );
        }
    }
}
