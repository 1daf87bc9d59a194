using Samurai.Network;

namespace Samurai.Network {
	/// <summary>
	/// マルチプレイのフィールド用更新呼び出し
	/// </summary>
	public interface iMultiplayFieldControlListener {
		/// <summary>
		/// プレイヤのログイン更新
		/// </summary>
		/// <param name="logins"></param>
		void OnMultiplayFieldPlayerLoginRutine( Field.FieldRpc.MultiplayFieldPlayerLogin[] logins );
		/// <summary>
		/// フィールドの更新
		/// </summary>
		/// <param name="field"></param>
		void OnMultiplayFieldRutine( Field.FieldRpc.MultiplayField field );
		void Update();
	}
}
