/*
 * Holds server options: a user limit, one byte per race for character creation, and six per-person
 * limits for kinds of race war. Clear zeroes all eleven fields and CopyMember copies them.
 */
using System;

public class ServerOptionInfo
{
    public Int32 UserMaxCnt = 0;
    public byte RaceHumanCreate = 0;
    public byte RaceDragonScionCreate = 0;
    public byte RaceMoonElfCreate = 0;
    public byte RaceOrcCreate = 0;
    /// <summary>
    /// These six have no initializer, but the constructor's Clear sets them to 0 like the rest.
    /// </summary>
    public int RaceWarHeroMaxPerson;
    public int RaceWarOccupMaxPerson;
    public int RaceWarAssMaxPerson;
    public int RaceWarCityMaxPerson;
    public int RaceWarArchonMaxPerson;
    public int RaceWarMassiveMaxPerson;
    public ServerOptionInfo()
    {
        Clear();
    }
    public void Clear()
    {
        UserMaxCnt = 0;
        RaceHumanCreate = 0;
        RaceDragonScionCreate = 0;
        RaceMoonElfCreate = 0;
        RaceOrcCreate = 0;
        RaceWarHeroMaxPerson = 0;
        RaceWarOccupMaxPerson = 0;
        RaceWarAssMaxPerson = 0;
        RaceWarCityMaxPerson = 0;
        RaceWarArchonMaxPerson = 0;
        RaceWarMassiveMaxPerson = 0;
    }
    /// <summary>
    /// A null o throws NullReferenceException at the first line, before any option is overwritten.
    /// </summary>
    public void CopyMember(ServerOptionInfo o)
    {
        UserMaxCnt = o.UserMaxCnt;
        RaceHumanCreate = o.RaceHumanCreate;
        RaceDragonScionCreate = o.RaceDragonScionCreate;
        RaceMoonElfCreate = o.RaceMoonElfCreate;
        RaceOrcCreate = o.RaceOrcCreate;
        RaceWarHeroMaxPerson = o.RaceWarHeroMaxPerson;
        RaceWarOccupMaxPerson = o.RaceWarOccupMaxPerson;
        RaceWarAssMaxPerson = o.RaceWarAssMaxPerson;
        RaceWarCityMaxPerson = o.RaceWarCityMaxPerson;
        RaceWarArchonMaxPerson = o.RaceWarArchonMaxPerson;
        RaceWarMassiveMaxPerson = o.RaceWarMassiveMaxPerson;
    }
}
