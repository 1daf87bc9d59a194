/*
 * Writes the intimacy-effect text into every child label, inactive ones included, in hierarchy
 * order: the first label gets the level 1 text, the second gets level 2, and so on.
 */
using UnityEngine;

namespace Samurai.App.Common {

/// <summary>
/// 親密度の効果の一覧. 子の文言欄に上から順に親密度レベル 1, 2, … の効果("KunoichiIntimacyEffect" + レベル)を出す。
/// </summary>
public class cMbCommonUIKunoichiIntimacyEffect : MonoBehaviour {

	public void Initialize() {
		UILabel[] labels = GetComponentsInChildren<UILabel>( true );
		for( int i = 0; i < labels.Length; i++ ) {
			labels[ i ].text = Text.Get( "KunoichiIntimacyEffect" + ( i + 1 ) );
		}
	}
}

}
