/*
 * Holds a list of target objects, created empty with each instance.
 */
using System.Collections.Generic;

public class HpChainObjectInfo
{
  public List<ObjectBase> m_TargetObjectList = new List<ObjectBase>();
}
