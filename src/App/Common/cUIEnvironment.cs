using UnityEngine;

namespace Samurai.App.Common {

//------------------------------------------------------------------------------
/// <summary>
/// Lighting of the 3D models shown in a UI screen (a row of the UIEnvironment table): rim and
/// outline of the actors, and the colour, strength and direction of the screen's light.
/// </summary>
public class cUIEnvironment
{
	public Color RimColor = Color.white;
	public float RimPower = 0.0f;
	public Color OutlineColor = Color.black;
	public float OutlinePower = 0.0f;

	public Color LightColor = Color.white;
	public float LightIntensity = 1.0f;
	public Vector3 LightRotation = Vector3.zero;

	public cUIEnvironment()
	{
	}

	public cUIEnvironment( Color rimColor, float rimPower, Color outlineColor, float outlinePower, Color lightColor, float lightIntensity, Vector3 lightRotation )
	{
		RimColor = rimColor;
		RimPower = rimPower;
		OutlineColor = outlineColor;
		OutlinePower = outlinePower;
		LightColor = lightColor;
		LightIntensity = lightIntensity;
		LightRotation = lightRotation;
	}

	/// <summary>
	/// Sets the light to this environment.
	/// </summary>
	public void apply( Light light )
	{
		if( light == null ) {
			return;
		}
		light.color = LightColor;
		light.intensity = LightIntensity;
		light.transform.localRotation = Quaternion.Euler( LightRotation );
	}
}

}
