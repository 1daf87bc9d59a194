/*
 * Pairs a quest event type with its numeric ID, both set together by the constructor.
 */
using Samurai.App.Common;

namespace Samurai.App.Field
{
	/// <summary>
	/// 発生したクエストイベント (種別とイベントID).
	/// </summary>
	public struct sQuestEvent
	{
		public eQuestEventType	Type;
		public uint				ID;

		public sQuestEvent( eQuestEventType type, uint id )
		{
			Type	= type;
			ID		= id;
		}
	}
}
