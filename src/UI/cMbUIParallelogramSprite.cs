using UnityEngine;

namespace Samurai.UI {

//------------------------------------------------------------------------------
/// <summary>
/// A gauge drawn as a parallelogram sprite: power (0..1) is the filled share, grown from the
/// side given by m_PowerType. The sprite is the UISprite on the same object.
/// </summary>
[AddComponentMenu("Samurai/UI/Parallelogram Sprite")]
public class cMbUIParallelogramSprite : MonoBehaviour
{
	public eParallelogramDirection m_Direction = eParallelogramDirection.Horizontal;
	public eParallelogramPowerType m_PowerType = eParallelogramPowerType.Left;
	public eParallelogramSlope m_Slope = eParallelogramSlope.RightSlope;

	/// <summary>
	/// Full size of the gauge in pixels (taken from the sprite on first use when 0).
	/// </summary>
	public int m_FullSize = 0;

	private float m_power = 1.0f;
	private UISprite m_sprite;

	/// <summary>
	/// Filled share, 0..1.
	/// </summary>
	public float power {
		get { return m_power; }
		set {
			m_power = Mathf.Clamp01( value );
			Apply();
		}
	}

	public string spriteName {
		get { return Sprite != null ? Sprite.spriteName : string.Empty; }
		set {
			if( Sprite != null ) {
				Sprite.spriteName = value;
			}
		}
	}

	private UISprite Sprite {
		get {
			if( m_sprite == null ) {
				m_sprite = GetComponent<UISprite>();
			}
			return m_sprite;
		}
	}

	private void Apply()
	{
		UISprite s = Sprite;
		if( s == null ) {
			return;
		}
		if( m_FullSize <= 0 ) {
			m_FullSize = ( m_Direction == eParallelogramDirection.Horizontal ) ? s.width : s.height;
		}
		int size = Mathf.RoundToInt( m_FullSize * m_power );
		if( m_Direction == eParallelogramDirection.Horizontal ) {
			s.width = size;
		} else {
			s.height = size;
		}
	}
}

}
