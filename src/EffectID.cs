/*
 * Names visual effects, with values running from 0 to 5 in declaration order.
 */
using UnityEngine;

public enum EffectID{
	Blink,
	CrashIn,
	FallOutOfScreen,
	RedTintShake,
	PopIn,
	PopOut
}
