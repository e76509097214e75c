/*
 * Holds one daily quest's TID, completion flag and progress; the constructor resets them via Clear
 * and CopyMember copies them across.
 */
using System;

public class DailyQuestInfo
{
    public UInt32			_TID;
    public Boolean			_IsComplete;
    public UInt64           _Progress;

    public DailyQuestInfo () {
        Clear();
    }
    public void Clear (){
        _TID = 0;
        _IsComplete = false;
        _Progress = 0;
    }
    public void CopyMember (DailyQuestInfo o){
        _TID = o._TID;
        _IsComplete = o._IsComplete;
        _Progress = o._Progress;
    }
}
