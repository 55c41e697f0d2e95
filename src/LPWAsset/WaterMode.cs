/*
 * Flags enum: Reflective and Refractive combine to 3; Simple means neither.
 */
using System;

namespace LPWAsset {
	[Flags]
	public enum WaterMode {
		Simple = 0,
		Reflective = 1,
		Refractive = 2
	}
}
