/*
 * Server state bit flags Connect 1, New 2, Age17 4 and Event 16; Max 0xFFFF covers the low sixteen
 * bits.
 */
using System;

[Flags]
public enum ServerStateFlag : int
{
    None    = 0,
    Connect = 1 << 0,
    New     = 1 << 1,
    Age17   = 1 << 2,
    
    Event   = 1 << 4,
    
    Max     = 0xFFFF,
}
