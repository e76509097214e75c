/*
 * Holds one account's fields as a mutable record: the constructor resets them through Clear, and
 * CopyMember overwrites every field from another instance.
 */
using System;

public class AccountInfo {
    public Byte			_AccountAuth; //Enum_Account.cs의 AccountAuth형임

    public String	_ID;
    public String	_Name;
    public Byte		_Sex;
    public Byte		_Age;
    public String[] _SNSIDs = new string[5];       //eSNSType.Max(5)는 Account.cs의 테이블명 배열의 크기(5=게스트, 구글, 페이스북, Game_Center, OneStore)
    public Byte		_Publisher;
    public UInt32	_AccountCash;
    public AccountInfo() {
        Clear();
    }
    public void Clear(){
        _AccountAuth = 0;

        _ID = String.Empty;

        _Name = String.Empty;
        _Sex = 0;
        _Age = 0;
        // A new string[5] holds five nulls, so on a fresh object this loop skips every slot and
        // the SNS IDs stay null until assigned; only slots already set become empty strings.
        for (Int32 i = 0; i < 5; ++i) {
            if (_SNSIDs[i] != null) //참조 형식 null 초기화 체크하더라
                _SNSIDs[i] = String.Empty;
        }

        _Publisher = 0;
        _AccountCash = 0;
    }
    public void CopyMember(AccountInfo o) {
        _AccountAuth = o._AccountAuth;

        _ID = o._ID;

        _Name = o._Name;
        _Sex = o._Sex;
        _Age = o._Age;
        // Copies the five string references into this object's own array, so the two objects do
        // not share one array.
        for (Int32 i = 0; i < 5; ++i)
            _SNSIDs[i] = o._SNSIDs[i];

        _Publisher = o._Publisher;
        _AccountCash = o._AccountCash;
    }
}
