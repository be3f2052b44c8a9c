/*
 * Declares a highlighting callback that takes state and z-write flags, and a shadow compatibility
 * enum.
 */
using UnityEngine;

public delegate void HighlightingEventHandler(bool state, bool zWrite);
public enum ShadowCompatibilityMode {None,NoBlendOp}
