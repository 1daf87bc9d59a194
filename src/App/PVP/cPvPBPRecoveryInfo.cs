using UnityEngine;
using Samurai;
using Samurai.Network;

namespace Samurai.App.PVP
{
		/// <summary>
		/// BP回復の結果情報
		/// </summary>
		public class cPvPBPRecoveryInfo
		{
				/// <summary>
				/// コンストラクタ
				/// </summary>
				public cPvPBPRecoveryInfo ()
				{
				}

				/// <summary>
				/// サーバ返答
				/// </summary>
				/// <value><c>true</c> if success; otherwise, <c>false</c>.</value>
				public bool Success {
						// Set from the server reply to the recovery request.
						get;
						set;
				}
		}
}
