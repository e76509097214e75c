/*
 * Handles special defensive structures whose table property picks a behaviour, and only Prison has
 * load-time logic. A living enemy Prison spawns its stored units as prisoners at the attach
 * points. Each loads with its FSM suspended and navmesh stopped, and is kept in a dictionary by
 * object ID. When the structure dies, enemy prisoners are reset for battle and joined to the
 * fight. On destroy, every kept prisoner is deleted.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


#region Structure

public class StructureDefenceSpecial : StructureBase
{
    protected Dictionary<UInt16, CreatureBase> m_PrisonerUnitDic = new Dictionary<UInt16, CreatureBase>();

    public enum DefenceSpecialProperty
    {
        Randomattack = 0,
        Roundattack,
        Freezing,
        Prison,
        Mana,
        Callenemy,
        Fog,
        Fear,
        Groundbuff,
        Grounddebuff,
        Link,
    }

    //=========================================================================================
    public StructureDefenceSpecial()
    {      
    }

    //=========================================================================================
    public override bool    LoadComplete(ObjectInfo info, TableObjectData table, bool bNew)
    {
        if (!base.LoadComplete(info, table, bNew))
            return false;

        // The table property is cast directly; values without a case add no behaviour.
        DefenceSpecialProperty eProperty = (DefenceSpecialProperty)(int)m_Table.Property;

        switch (eProperty)
        {
            // 유닛 생성
            case DefenceSpecialProperty.Prison:
                {
                    if (!m_Own && !IsDie())
                    {
                        Transform kRoot = m_Transform.Find(string.Format("Root/Attach_{0}", m_StructureInfo._Storage._Cnt.ToString()));
                        // A missing attach node for the stored count makes LoadComplete fail.
                        if (null == kRoot)
                            return false;

                        // The storage TID carries the grade in its last two digits, e.g. 10307
                        // gives grade 7 and base TID 10300.
                        Byte grade = (Byte)(m_StructureInfo._Storage._Tid % 100);
                        UInt32 tid = m_StructureInfo._Storage._Tid - grade;
        
                        for (int i = 0; i < m_StructureInfo._Storage._Cnt; i++)
                        {
                            CreatureInfo creatureInfo = new CreatureInfo();
                            // Prisoner IDs come from the object manager's prisoner ID source, not
                            // from a drop-ship range.
                            creatureInfo._ID = GameMgr.Object.GetPrisonerCreatureID();
                            creatureInfo._TID = tid;
                            creatureInfo._ParentID = m_Info._ID;
                            creatureInfo._Lv = grade;

                            Vector3 pos = kRoot.Find((i + 1 ).ToString()).position;
                            creatureInfo._PosX = pos.x;
                            creatureInfo._PosY = pos.y;
                            creatureInfo._PosZ = pos.z;
                            
                            creatureInfo._MasterID = GameMgr.PcOwn.PcNo;
                            GameMgr.PcOwn.CreateCreature(creatureInfo, OnLoadCompletePrisonerUnit);
                        }
                    }
                }
                break;
        }

        return true;
    }

    //=========================================================================================
    public override void OnDestroy()
    {
        base.OnDestroy();

        // Deletes each kept prisoner by key before clearing the dictionary.
        var it = m_PrisonerUnitDic.GetEnumerator();
        for (int i = 0; i < m_PrisonerUnitDic.Count; i++)
        {
            it.MoveNext();
            GameMgr.PcOwn.DeleteCreature(it.Current.Key);
        }

        m_PrisonerUnitDic.Clear();
    }

    //=========================================================================================
    public override void Update()
    {
        base.Update();
    }

    //=========================================================================================
    public override void SetDead(bool alreadyCorpse = false)
    {
        base.SetDead(alreadyCorpse);

        if (!m_Own)
        {
            var it = m_PrisonerUnitDic.GetEnumerator();
            for (int i = 0; i < m_PrisonerUnitDic.Count; i++)
            {
                it.MoveNext();
                // Each prisoner is set up for battle at its current position and added as a battle
                // creature.
                it.Current.Value.InitBattleModeSettings(it.Current.Value.m_Transform.localPosition, 255, false);
                GameMgr.Battle.AddBattleCreature(it.Current.Value, new BattleCreature());
            }
        }
    }
    
    //=========================================================================================
    void OnLoadCompletePrisonerUnit(GameObject gameObject)
    {
        CreatureBase creature = gameObject.GetComponent<CreatureBase>();
        if (creature)
        {
            creature.SetSuspendedFSMUpdate(true);

            if (creature.m_CompNavMesh)
                creature.m_CompNavMesh.NavMeshStart(false);

            // Dictionary.Add throws on a duplicate ID, so each prisoner's ID must be unique.
            m_PrisonerUnitDic.Add(creature.m_CreatureInfo._ID, creature);
        }
    }
}
#endregion
