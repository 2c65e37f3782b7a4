public static class BLINDED_Math {

	/// <summary>
	/// Maps value linearly from the range fromMin..fromMax onto toMin..toMax.
	/// </summary>
	public static float Value_from_another_Scope (float value, float fromMin, float fromMax, float toMin, float toMax) {
		return toMin + (value - fromMin) / (fromMax - fromMin) * (toMax - toMin);
	}
}
