/*
 * Holds one curve's name and span, and answers whether a query span covers it and lists its name.
 */
using System;

public class KCurveChecker
{
	private string curveName;

	private float curveStart;

	private float curveLength;

	public KCurveChecker(string name, float start, float length)
	{
		curveName = name;
		curveStart = start;
		curveLength = length;
	}

	public bool ContainsAnyCurves(string[] curveNames, float start, float length)
	{
		// Full coverage is required: start 0, length 10 covers a curve at 2 with length 6.
		if (start <= curveStart && start + length >= curveStart + curveLength)
		{
			return Array.Exists(curveNames, (string cn) => cn == curveName);
		}
		return false;
	}
}
