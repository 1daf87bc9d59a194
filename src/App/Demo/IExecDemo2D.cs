using UnityEngine;
using Collection = System.Collections;

namespace Samurai.App.Demo {
/// <summary>
/// Contract for screens that play a 2D demo movie; demo2D runs as a coroutine and skipDemo2d cuts
/// it short.
/// </summary>
public interface IExecDemo2D {
#region Property
	bool isDemo2D { get; }
#endregion // Property

#region Method
	/// <summary>
	/// 2Dのデモムービーを流すコルーチン
	/// </summary>
	/// <param name="index">DemoVoice.No</param>
	Collection.IEnumerator demo2D( int index );
	/// <summary>
	/// 2Dデモのスキップ
	/// </summary>
	void skipDemo2d();
#endregion // Method
} // IExecDemo2D
}
