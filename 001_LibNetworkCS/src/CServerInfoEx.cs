/*
 * Holds a server's number, type, name and IP as plain fields; Clear zeroes the numbers and empties
 * the strings, and CopyMember takes all four from another instance.
 */
using System;

public class CServerInfoEx
{
	public Int32	m_sNo;
	public Int32	m_sType;
	public string	m_szName;
	public string	m_szIP;

	public CServerInfoEx()
	{
		Clear();
	}

	public void Clear()
	{
		m_sNo	= (Int32)(0);
		m_sType	= (Int32)(0);
		m_szName	= string.Empty;
		m_szIP	= string.Empty;
	}

	public void CopyMember(CServerInfoEx o)
	{
		m_sNo = o.m_sNo;
		m_sType = o.m_sType;
		m_szName = o.m_szName;
		m_szIP = o.m_szIP;
	}
}
