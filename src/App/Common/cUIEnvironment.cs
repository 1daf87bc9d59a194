using UnityEngine;

namespace Samurai.App.Common {

//------------------------------------------------------------------------------
/// <summary>
/// Lighting of the 3D models shown in a UI screen (a row of the UIEnvironment table): rim and
/// outline of the actors, and the colour, strength and direction of the screen's light.
/// Record layout (load): u8 R,G,B,A rim colour; u16 rim power x100; u8 R,G,B,A outline colour;
/// u16 outline power x100; u8 R,G,B,A light colour; u16 light intensity x100;
/// s16 x3 light rotation (degrees).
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
	/// Reads one record (layout above).
	/// </summary>
	public void load( cBinaryReader reader )
	{
		RimColor = ReadColor( reader );
		RimPower = reader.getUShort() / 100.0f;
		OutlineColor = ReadColor( reader );
		OutlinePower = reader.getUShort() / 100.0f;
		LightColor = ReadColor( reader );
		LightIntensity = reader.getUShort() / 100.0f;
		float x = reader.getShort();
		float y = reader.getShort();
		float z = reader.getShort();
		LightRotation = new Vector3( x, y, z );
	}

	private static Color ReadColor( cBinaryReader reader )
	{
		float r = reader.getByte() / 255.0f;
		float g = reader.getByte() / 255.0f;
		float b = reader.getByte() / 255.0f;
		float a = reader.getByte() / 255.0f;
		return new Color( r, g, b, a );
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
