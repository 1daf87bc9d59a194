// The kunoichi jobs: the kunoichi detail (equip-all, grade-up), the intimacy screen and switching the partner, driven as a player
// does from the partner list of HomeMain's global menu.
using System.Collections.Generic;
using System.Linq;
using Samurai.App;
using Samurai.App.Common;
using UnityEngine;
using Xunit;

namespace Samurai.Tests
{
	[Collection("game")]
	public class KunoichiTests
	{
		/// <summary>Opens the partner list from HomeMain's samurai menu; returns the thumbnails' roots in the list's order.</summary>
		static List<GameObject> OpenList()
		{
			GameFixture.Home();
			GameFixture.TapWhenShown("UIGenericMenu/Btn_SamuraiMenu");
			GameFixture.TapWhenShown("UIGenericMenu/Btn_Kunoichi");
			int count = cGameManager.GetInstance().ParamManager.Player.KunoichiList.Count;
			List<GameObject> thumbs = null;
			Assert.True(GameFixture.RunUntil(() => (thumbs = Thumbnails()).Count == count, 20), "no kunoichi list");
			GameFixture.RunUntil(() => false, 1);	// the thumbnails come in before the list takes taps
			return thumbs;
		}

		static List<GameObject> Thumbnails()
		{
			GameObject grid = GameObject.Find("UIKunoichiList/Grid");
			if (grid == null) return new List<GameObject>();
			return grid.transform.Cast<Transform>().Where(t => t.gameObject.activeInHierarchy).Select(t => t.gameObject).ToList();
		}

		/// <summary>Opens the detail of the list's kunoichi at index and waits until it takes taps.</summary>
		static void OpenDetail(int index)
		{
			UICamera.Tap(OpenList()[index].transform.Find("Btn_Detail").gameObject);
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "CommonKunoichiDetail", 20), "scene: " + GameFixture.Scene);
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("Accessory/AllEquipButton") != null, 20), "no detail");
			GameFixture.RunUntil(() => false, 2);
		}

		[Fact]
		public void TheDetailFromThePartnerListEquipsAllAndGradesUpOnTheServerThenReturnsHome()
		{
			OpenDetail(0);

			global::GameServer.Kunoichi kunoichi = global::GameServer.Player.Current.KunoichiList[0];
			GameFixture.Tap("Accessory/AllEquipButton");
			GameFixture.TapWhenShown("UIUnitEquipAllConfirmDialog/EquipAllButton");
			Assert.True(GameFixture.RunUntil(() => kunoichi.Equip.All(e => e), 20), "equipped on the server");
			GameFixture.RunUntil(() => false, 2);
			GameFixture.Tap("Accessory/GradeUpButton");
			GameFixture.TapWhenShown("YesNoDialog/YesButton");
			Assert.True(GameFixture.RunUntil(() => kunoichi.Grade == 1 && kunoichi.Equip.All(e => !e), 20), "graded up on the server");
			GameFixture.RunUntil(() => false, 3);	// the accessories' grade-up animation, then a tap closes the grade-up display
			Input.InjectTap(10, 10);
			GameFixture.RunUntil(() => false, 2);
			// Home takes the player from the server again when its sync is reset (as the title's sign-in does): the
			// kunoichi made from the server's record at grade 1 has its life against the grade-1 maximum.
			Samurai.Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			server.initialize();
			GameFixture.Tap("UIKunoichiDetailCommon/ReturnButton");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeMain", 20), "scene: " + GameFixture.Scene);
			Assert.True(GameFixture.RunUntil(server.checkSyncPlayer, 20), "home took no player from the server");
			cKunoichi synced = cGameManager.GetInstance().ParamManager.Player.KunoichiList.Find(k => (uint)k.ID == kunoichi.ID);
			Assert.Equal((float)kunoichi.Life / synced.LifeMax, synced.LifeRate, 3);
		}

		[Fact]
		public void AnotherKunoichiPickedInThePartnerListBecomesThePartnerOnTheServer()
		{
			List<GameObject> thumbs = OpenList();
			cPlayer player = cGameManager.GetInstance().ParamManager.Player;
			int other = player.KunoichiList.FindIndex(k => k != player.Kunoichi);
			eKunoichi id = player.KunoichiList[other].ID;

			UICamera.Tap(thumbs[other].transform.Find("Btn_Thumbnail").gameObject);
			Assert.True(GameFixture.RunUntil(() => global::GameServer.Player.Current.Kunoichi == (uint)id, 20), "partner on the server: " + global::GameServer.Player.Current.Kunoichi);
			Assert.Equal(id, player.Kunoichi.ID);
			Assert.True(GameFixture.RunUntil(() => Thumbnails().Count == 0, 20), "the list stays");
			Assert.Equal("HomeMain", GameFixture.Scene);
		}

		[Fact]
		public void TheIntimacyScreenShowsTheServersIntimacyOfTheKunoichiAndGoesBackToTheDetail()
		{
			GameFixture.Home();
			global::GameServer.Player p = global::GameServer.Player.Current;
			cPlayer player = cGameManager.GetInstance().ParamManager.Player;
			// The second kunoichi, whose intimacy nothing else sets.
			uint kunoichi = (uint)player.KunoichiList[1].ID;
			p.RaiseIntimate(kunoichi, global::GameServer.Player.SamuraiId, 10);
			int intimacy = (int)p.Intimate[kunoichi][global::GameServer.Player.SamuraiId];
			cGameManager.StartCoroutine(cGameManager.GetInstance().ParamManager.GameServer.syncPlayer());
			Assert.True(GameFixture.RunUntil(() => player.KunoichiList[1].GetIntimacy((eSamurai)global::GameServer.Player.SamuraiId) == intimacy, 10), "no intimacy on the client");

			OpenDetail(1);
			GameFixture.Tap("UIKunoichiDetail/IntimacyButton");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "CommonUIKunoichiIntimacy", 20), "scene: " + GameFixture.Scene);
			// The samurai's thumb opens the dialog whose gauge is the intimacy within its level (Param/Intimate level 1: 0..49).
			GameFixture.TapWhenShown("UIKunoichiIntimacy/ScrollGrid/SamuraiThumb(Clone)");
			Samurai.UI.cMbUIParallelogramSprite gauge = GameObject.Find("UIKunoichiIntimacyDialog/Gauge").GetComponent<Samurai.UI.cMbUIParallelogramSprite>();
			Assert.True(GameFixture.RunUntil(() => System.Math.Abs(gauge.power - intimacy / 50f) < 0.001f, 10), "gauge " + gauge.power);

			GameFixture.RunUntil(() => false, 1);
			GameFixture.Tap("UIKunoichiIntimacyDialog/BGButton");
			GameFixture.RunUntil(() => false, 1);
			GameFixture.Tap("UIKunoichiIntimacy/BackButton");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "CommonKunoichiDetail", 20), "scene: " + GameFixture.Scene);
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("UIKunoichiDetailCommon/ReturnButton") != null, 20), "no detail");
			GameFixture.RunUntil(() => false, 2);
			GameFixture.Tap("UIKunoichiDetailCommon/ReturnButton");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeMain", 20), "scene: " + GameFixture.Scene);
		}
	}
}
