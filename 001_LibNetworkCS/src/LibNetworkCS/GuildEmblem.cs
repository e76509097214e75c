/*
 * Stores a guild emblem as eight single bytes: sigil, the sigil colour's R, G and B parts,
 * background, border, flag and emblem type. CopyMember copies all eight from another emblem.
 */
namespace LibNetworkCS
{
    namespace GameObject
    {
        // 길드 엠블럼
        public class GuildEmblem
        {
            public byte _Sigil;
            public byte _SigilColorR;
            public byte _SigilColorG;
            public byte _SigilColorB;
            public byte _BackGround;
            public byte _Border;
            public byte _Flag;
            public byte _EmblemType;

            public GuildEmblem()
            {
                Clear();
            }

            public void Clear()
            {
                _Sigil = 0;
                // The three colour bytes clear to 255, the largest byte value, while every other
                // field clears to 0.
                _SigilColorR = 255;
                _SigilColorG = 255;
                _SigilColorB = 255;
                _BackGround = 0;
                _Border = 0;
                _Flag = 0;
                _EmblemType = 0;   
            }

            public void CopyMember(GuildEmblem o)
            {
                _Sigil = o._Sigil;
                _SigilColorR = o._SigilColorR;
                _SigilColorG = o._SigilColorG;
                _SigilColorB = o._SigilColorB;
                _BackGround = o._BackGround;
                _Border = o._Border;
                _Flag = o._Flag;
                _EmblemType = o._EmblemType;
            }
        }
    }
}
