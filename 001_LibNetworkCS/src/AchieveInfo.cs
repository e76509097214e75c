/*
 * Holds an achievement's TID, step and progress; the constructor zeroes all three through Clear,
 * and CopyMember copies them from another instance.
 */
using System;

public class AchieveInfo
{
    public UInt32			_TID;
    public Byte				_Step;
    public UInt64           _Progress;

    public AchieveInfo () {
        Clear();
    }
    public void Clear (){
        _TID = 0;
        _Step = 0;
        _Progress = 0;
    }
    public void CopyMember (AchieveInfo o){
        _TID = o._TID;
        _Step = o._Step;
        _Progress = o._Progress;
    }
}
