/*
 * Bundles the curve settings for the initial terrain with a set of alternatives.
 */
using UnityEngine;

public class KCurveParamsGroup : MonoBehaviour
{
	public KCurveParams initialTerrainCurveParams;

	public KCurveParams[] terrainCurveParamsArray;
}
