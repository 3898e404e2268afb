/*
 * Sort order and sort key enums, each with None as zero and default.
 */
using System;
using UnityEngine;

public enum CardOrderBy
{
    None = 0,
    Accending,
    Descending
}
public enum CardSortBy
{
    None = 0,
    Rareness,
    Particles,
    Color,
    Type,
    Id,
    Level
}
