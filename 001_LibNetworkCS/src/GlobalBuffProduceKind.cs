/*
 * Produce global buff kinds, one per resource from Gold 0 to Rune 3, with Max 4 as the count.
 */
using System.Text;

public enum GlobalBuffProduceKind : byte
{
    Gold    = 0,
    Wood    = 1,
    Stone   = 2,
    Rune    = 3,
    
    Max     = 4,
}
