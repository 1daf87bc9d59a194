/*
 * Supplies the parent objects for the command and skill buttons. It keeps any parents set in the
 * inspector and fills the gaps from children named by prefix and index, writing the result back to
 * the field so later reads reuse it.
 */
using UnityEngine;

namespace Samurai.App.Common {

/// <summary>
/// くノ一詳細のスキル欄. コマンドと各スキル(拠点・戦闘・探索)のボタンを置く親の並び。
/// prefab で設定されていない親は子の "Command0"、"Base0"、"Battle0"、"Field0" … を使う。
/// </summary>
public class cMbCommonUIKunoichiDetailSkill : MonoBehaviour {

	public GameObject[] m_CommandParents = new GameObject[ 0 ];
	public GameObject[] m_BaseParents = new GameObject[ 0 ];
	public GameObject[] m_BattleParents = new GameObject[ 0 ];
	public GameObject[] m_FieldParents = new GameObject[ 0 ];

	public GameObject[] CommandParents {
		get { return m_CommandParents = Fill( m_CommandParents, "Command", cKunoichiData.CommandMax ); }
	}

	public GameObject[] BaseParents {
		get { return m_BaseParents = Fill( m_BaseParents, "Base", cKunoichiData.HomeSkillMax ); }
	}

	public GameObject[] BattleParents {
		get { return m_BattleParents = Fill( m_BattleParents, "Battle", cKunoichiData.BattleSkillMax ); }
	}

	public GameObject[] FieldParents {
		get { return m_FieldParents = Fill( m_FieldParents, "Field", cKunoichiData.SearchSkillMax ); }
	}

	/// <summary>
	/// Grows the array to count when it is shorter, keeping the existing entries, then looks up
	/// each entry that is still null as child name+i. For example, an empty Base array with a count
	/// of 3 becomes Base0, Base1, Base2. Entries that are not found stay null and are looked up
	/// again on the next access, and a longer array keeps its length.
	/// </summary>
	private GameObject[] Fill( GameObject[] parents, string name, int count ) {
		if( parents == null || parents.Length < count ) {
			GameObject[] array = new GameObject[ count ];
			if( parents != null ) {
				System.Array.Copy( parents, array, parents.Length );
			}
			parents = array;
		}
		for( int i = 0; i < parents.Length; i++ ) {
			if( parents[ i ] == null ) {
				Transform t = transform.Find( name + i );
				parents[ i ] = ( t != null ) ? t.gameObject : null;
			}
		}
		return parents;
	}
}

}
