/*
 * Twenty-four field models fill values 1 through 24 with no gaps, and NONE at 0 stands for no
 * field model.
 */
namespace Samurai.App.Common {
	/// <summary>
	/// フィールドの種類 (フィールドモデル). NoNNN is NNN.
	/// </summary>
	public enum eFieldType {
		NONE = 0,
		No001 = 1,
		No002 = 2,
		No003 = 3,
		No004 = 4,
		No005 = 5,
		No006 = 6,
		No007 = 7,
		No008 = 8,
		No009 = 9,
		No010 = 10,
		No011 = 11,
		No012 = 12,
		No013 = 13,
		No014 = 14,
		No015 = 15,
		No016 = 16,
		No017 = 17,
		No018 = 18,
		No019 = 19,
		No020 = 20,
		No021 = 21,
		No022 = 22,
		No023 = 23,
		No024 = 24,
	}
}
