/*
 * Enumerates fill modes: closed, skirt, none, inverted, and fill-only variants.
 */
using UnityEngine;

public enum Ferr2DT_FillMode
{
	Closed,
	Skirt,
	None,
    InvertedClosed,
	FillOnlyClosed,
	FillOnlySkirt
}
