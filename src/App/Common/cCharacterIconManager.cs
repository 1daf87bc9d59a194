using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.Common
{
	/// <summary>
	/// キャラクターのアイコン画像 (id ごと). 初めて求められた id の画像を読み込み、以後は同じものを返す.
	/// </summary>
	public class cCharacterIconManager
	{
		/// <summary>
		/// アイコン画像のパス (id を4桁で入れる).
		/// </summary>
		public const string IconPathFormat = "CharacterIcon/icon_{0:0000}";

		private Dictionary<int, Texture> m_TexList = new Dictionary<int, Texture>();

		/// <summary>
		/// id のアイコン画像 (無ければ null).
		/// </summary>
		public Texture getTex(int id)
		{
			Texture tex;
			if (!m_TexList.TryGetValue(id, out tex))
			{
				tex = Resources.Load<Texture>(string.Format(IconPathFormat, id));
				m_TexList.Add(id, tex);
			}
			return tex;
		}
	}
}
