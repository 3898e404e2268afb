/*
 * Holds four unsigned 32-bit values as public fields, with no behavior.
 */
using UnityEngine;

internal struct ABCDStruct
{
    public uint A;
    public uint B;
    public uint C;
    public uint D;
}
