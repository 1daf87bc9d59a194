using System;
using System.Reflection;
using Samurai.App;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Samurai.Tests
{
	[Collection("game")]
	public class QuestTests
	{
		readonly ITestOutputHelper m_out;
		public QuestTests(ITestOutputHelper o) { m_out = o; }

		static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

		/// <summary>From the title to the scene: signs up, taps through the download, and goes there where the game heads home.</summary>
		static void Reach(string scene)
		{
			GameFixture.SignUp();
			FieldInfo next = typeof(cSceneManager).GetField("m_nextName", BindingFlags.NonPublic | BindingFlags.Instance);
			int frame = 0;
			string name = scene.Split('?')[0];
			Assert.True(GameFixture.RunUntil(() =>
			{
				cSceneManager sm = cSceneManager.GetInstance();
				if (GameFixture.Scene == "TitleDataDownloadMain" && ++frame % 30 == 0 && GameObject.Find("UIDownloadMain/Button") != null)
					GameFixture.Tap("UIDownloadMain/Button");
				if (sm.IsReserved && (string)next.GetValue(sm) == "HomeMain") sm.NextScene(scene);
				return GameFixture.Scene == name;
			}, 60), "scene " + GameFixture.Scene);
		}

		/// <summary>A swipe on the list under the object that ends with its first item at the centre (the list's centring reports it).</summary>
		static void Swipe(string path)
		{
			GameObject go = GameObject.Find(path);
			Assert.True(go != null, "no list " + path);
			UICenterOnChild center = go.GetComponentInChildren<UICenterOnChild>();
			Assert.True(center != null, "no centring list under " + path);
			center.CenterOn(center.transform.GetChild(0));
			GameFixture.RunUntil(() => false, 1);
		}

		void Dump()
		{
			m_out.WriteLine("scene " + GameFixture.Scene);
			foreach (Samurai.UI.cMbUIControlButton b in UnityEngine.Object.FindObjectsOfType<Samurai.UI.cMbUIControlButton>())
				if (b.gameObject.activeInHierarchy) m_out.WriteLine("  " + Path(b.transform));
		}

		[Fact]
		public void Explore()
		{
			Reach("HomeQuestSelect?Argument=0");
			foreach (string tap in (Environment.GetEnvironmentVariable("QTAPS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				GameFixture.RunUntil(() => false, 3);
				Dump();
				m_out.WriteLine("TAP " + tap);
				if (tap.StartsWith("swipe ")) Swipe(tap.Substring(6)); else GameFixture.TapWhenShown(tap, 10);
			}
			GameFixture.RunUntil(() => false, 5);
			Dump();
		}
	}
}
