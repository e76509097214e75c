/*
 * Resource categories Money 0, Rune 1 and Cash 2, each with aliases, with Max 3 as the count.
 */
using System.Text;

public enum ResourceType : byte
{
    Money   = 0,
    Gold    = Money,
    Normal  = Money,
    Material = Money,
    Rune    = 1,
    Cash    = 2,
    CASH    = Cash,
    GEM     = Cash,
    Gem     = Cash,
    
    Max     = 3,
}
