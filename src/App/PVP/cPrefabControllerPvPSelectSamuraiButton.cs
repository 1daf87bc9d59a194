/*
 * Select-samurai button controller that only runs the shared init steps: ShowInit in Awake,
 * InitializeEnd in Start, and an Update that returns early and does nothing more.
 */
using Samurai.App.Pvp;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.PVP
{
	public class cPrefabControllerPvPSelectSamuraiButton : aPrefabController
	{
		// メソッド.

		public cPrefabControllerPvPSelectSamuraiButton(aSceneController parentScene)  : base(parentScene) {}

		/// <summary>
		/// 同期処理.
		/// </summary>
		public override void Awake()
		{
			ShowInit();
		}

		/// <summary>
		/// 非同期処理.
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// 同期処理.
		/// </summary>
		public override void Update()
		{
			if (IsInitialize == false) { return; }
			if (IsPlaying) {  return; }
		}
	}
}
