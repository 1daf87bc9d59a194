namespace Samurai.App.Common {
	/// <summary>
	/// フィールドの配置物 (マップのobj1/obj2の値). Codes 22..30 are enemy parties 0..8, 31 a treasure box, 33..36 locked boxes, 37..40 unique boxes and 74..77 locked gates (cFieldData reads these as numbers). Warps, stairs, gates and barriers are runs of 8 (WarpMax, StairMax, GateMax). Codes below BoxTr can be walked on.
	/// </summary>
	public enum eFieldObject {
		None = 0,
		Start = 1,
		Goal = 2,
		Kunoichi = 3,	// くノ一 (開始位置)
		EventTarget = 4,
		MoneyBox = 5,
		TrapA1 = 6,
		TrapA2 = 7,
		TrapA3 = 8,
		TrapB1 = 9,
		TrapB2 = 10,
		TrapB3 = 11,
		TrapB4 = 12,
		TrapB5 = 13,
		TrapC1 = 14,
		TrapC2 = 15,
		TrapD1 = 16,
		TrapD2 = 17,
		TrapE1 = 18,
		Power1 = 19,
		Power2 = 20,
		Power3 = 21,
		Chakra1 = 41,
		Chakra2 = 42,
		Chakra3 = 43,
		PowerSpot1 = 44,	// 44..46
		Up1 = 47,
		Up2 = 48,
		Up3 = 49,
		Up4 = 50,
		Down1 = 51,
		Down2 = 52,
		Down3 = 53,
		Down4 = 54,
		Warp1 = 55,	// 55..62
		KgSta = 63,	// 63..70
		KgLastSta = 70,
		BarRGa = 78,	// 78..85
		GateC = 86,	// 86..93
		BarRTa = 94,	// 94..101
		BarC = 102,	// 102..109
		BoxTr = 110,	// 台. BoxTr..158 are places no character walks onto
	}
}
