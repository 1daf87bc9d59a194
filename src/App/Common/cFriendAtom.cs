/*
 * Serializable snapshot of a cFriend for suspended-quest data: cFriend.convertToAtom writes it,
 * and the cFriend(cFriendAtom) constructor reads it back.
 */
namespace Samurai.App.Common
{
	// ロード用構造体: クエスト中断データ (cFieldLocalSaveData) に保存される助っ人フレンド.
	// ID が 0 なら助っ人なし.
	[System.Serializable]
	public class cFriendAtom
	{
		public uint m_ID;
		public int m_Level;
		public string m_Name;
		public string m_Comment;
		public bool m_Guest;
		public bool m_Requesting;
		public cSamuraiAtom m_Samurai;
		public cWeaponAtom m_Weapon;

		public uint ID { get { return m_ID; } }
	}
}
