using UnityEngine;

namespace Samurai.App.Common
{
	/// <summary>
	/// 戦闘の環境 (アンビエント, ライト, リムライト, 輪郭). cQuestEnvironmentTable の1行.
	/// Record layout read by load (32 bytes): AmbientColor, BattleFieldAmbientColor,
	/// DirectionalLightColor (4 bytes RGBA each), DirectionalLightIntensity (short, 1/100),
	/// DirectionalLightAngleEuler (3 shorts, degrees), RimColor (RGBA), RimPower (short, 1/100),
	/// OutlineColor (RGBA), OutlinePower (short, 1/100).
	/// </summary>
	public class cQuestEnvironment
	{
		public Color	AmbientColor				= new Color( 0.972549f, 0.9843137f, 0.93333334f );
		public Color	BattleFieldAmbientColor		= Color.white;
		public Color	DirectionalLightColor		= Color.white;
		public float	DirectionalLightIntensity	= 1.0f;
		public Vector3	DirectionalLightAngleEuler	= new Vector3( 50.0f, -30.0f, 0.0f );
		public Color	RimColor					= Color.white;
		public float	RimPower					= 0.0f;
		public Color	OutlineColor				= Color.black;
		public float	OutlinePower				= 0.0f;

		private static Color readColor( cBinaryReader reader )
		{
			byte r = reader.getByte();
			byte g = reader.getByte();
			byte b = reader.getByte();
			byte a = reader.getByte();
			return new Color32( r, g, b, a );
		}

		public void load( cBinaryReader reader )
		{
			AmbientColor				= readColor( reader );
			BattleFieldAmbientColor		= readColor( reader );
			DirectionalLightColor		= readColor( reader );
			DirectionalLightIntensity	= reader.getShort() * 0.01f;
			float x = reader.getShort();
			float y = reader.getShort();
			float z = reader.getShort();
			DirectionalLightAngleEuler	= new Vector3( x, y, z );
			RimColor					= readColor( reader );
			RimPower					= reader.getShort() * 0.01f;
			OutlineColor				= readColor( reader );
			OutlinePower				= reader.getShort() * 0.01f;
		}
	}
}
