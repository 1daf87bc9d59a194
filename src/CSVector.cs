using UnityEngine;

namespace Samurai {

//------------------------------------------------------------------------------
/// <summary>
/// Vector helpers.
/// </summary>
public static class CSVector
{
	/// <summary>
	/// Whether any component is NaN.
	/// </summary>
	public static bool isNaN( Vector3 v )
	{
		return float.IsNaN( v.x ) || float.IsNaN( v.y ) || float.IsNaN( v.z );
	}

	/// <summary>
	/// The mean of the three components.
	/// </summary>
	public static float arithmeticMean( Vector3 v )
	{
		return ( v.x + v.y + v.z ) / 3.0f;
	}
}

}
