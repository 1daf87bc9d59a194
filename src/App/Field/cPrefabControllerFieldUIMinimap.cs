/*
 * Draws a round minimap around the player. Awake resolves the icon objects, and createMinimap
 * places one floor and one symbol sprite on each cell of a 7 by 7 grid that lies within the
 * circle. Each updateMinimap call shifts the window to the player, restyles every cell from the
 * field controller's minimap data, and places the boss and landmark icons, pinning distant ones to
 * the frame edge. The file also drives a ten-segment encounter gauge and reports a release of the
 * base button as a one-frame Touch flag.
 */
using UnityEngine;
using Samurai;
using Samurai.App;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Field
{
	/// <summary>
	/// フィールド情報：ミニマップ描画処理
	/// </summary>
	public class cPrefabControllerFieldUIMinimap : aPrefabController
	{
		/// <summary>
		/// Chips are drawn 20 px apart; the constructor scales the 24 px source chips by 20 / 24,
		/// about 0.83.
		/// </summary>
		private const float ChipSize = 20.0f;
		/// <summary>
		/// Radius, in pixels, of the circle on which icons for distant targets are pinned.
		/// </summary>
		private const float FrameRadius = 65.0f;
		/// <summary>
		/// Grid side length; index 3 is the player's cell.
		/// </summary>
		private const int MinimapSize = 7;
		/// <summary>
		/// Half of this value, 4, squared to 16, is the inclusion test that createMinimap uses.
		/// </summary>
		private const int MinimapDir = 8;

		public const int EncountGaugeMax = 10;

		/// <summary>
		/// Cells outside the circle stay null; updateMinimap and OnDestroy skip them.
		/// </summary>
		private GameObject[,] m_Floor = new GameObject[MinimapSize, MinimapSize];
		private GameObject[,] m_Symbol = new GameObject[MinimapSize, MinimapSize];
		private GameObject m_ChipsObject;
		private GameObject m_PlayerObject;
		private GameObject m_GoalObject;
		private GameObject m_PrevObject;
		private GameObject m_NextObject;
		private GameObject m_PortalObject;
		private GameObject m_BossObject;
		private cMbUIControlButton m_Button;
		private bool m_ButtonRelease;

		private GameObject m_EncountGaugeRoot;
		private GameObject[] m_EncountGauge = new GameObject[EncountGaugeMax];

		/// <summary>
		/// Buffer reused by getFloorChip for every cell.
		/// </summary>
		private sFloorChip m_Chip = new sFloorChip();
		private Vector3 m_ChipScale;
		/// <summary>
		/// Starts at -1 so that the first SetEncountGauge call always applies.
		/// </summary>
		private int m_EncountLevel = -1;

		public cPrefabControllerFieldUIMinimap(aSceneController parentScene)
			: base(parentScene)
		{
			float scale = ChipSize / 24.0f;
			m_ChipScale = new Vector3(scale, scale, 1.0f);
		}

		public bool Touch
		{
			get
			{
				return m_ButtonRelease;
			}
		}

		/// <summary>
		/// ミニマップ生成
		/// </summary>
		private void createMinimap()
		{
			cMbUIControlIndexer mcui = Object.GetComponent<cMbUIControlIndexer>();
			GameObject gm = mcui.getGameObject("Floor");
			GameObject gs = mcui.getGameObject("Symbol");
			bool flag = false;

			// Cell (x, y) gets offset (x - 3, 3 - y) and is kept when the squared distance is 16
			// or less. Corner (0, 0) gives 9 + 9 = 18 and is dropped, while (0, 1) gives 13 and is
			// kept, so 45 of the 49 cells are used.
			float div = (MinimapSize / 2);
			float r = (MinimapDir / 2);
			float radius = r * r;
			for (int y = 0; y < MinimapSize; y++)
			{
				for (int x = 0; x < MinimapSize; x++)
				{
					float px = x - div;
					float py = div - y;
					if ((px * px) + (py * py) <= radius)
					{

						GameObject floor = null;
						GameObject symbol = null;
						// The first kept cell uses the template objects themselves, and later
						// cells get clones; OnDestroy relies on this and leaves that first pair
						// alone.
						if (flag)
						{
							floor = (GameObject)GameObject.Instantiate(gm);
							symbol = (GameObject)GameObject.Instantiate(gs);
						}
						else
						{
							floor = gm;
							symbol = gs;
							flag = true;
						}

						// 生成位置の調整
						Vector3 vp = new Vector3(px * ChipSize, py * ChipSize, 0.0f);
						Transform tr = floor.transform;
						tr.parent = m_ChipsObject.transform;
						tr.localPosition = vp;
						tr.localScale = m_ChipScale;
						tr = symbol.transform;
						tr.parent = m_ChipsObject.transform;
						tr.localPosition = vp;
						tr.localScale = m_ChipScale;

						m_Floor[x, y] = floor;
						m_Symbol[x, y] = symbol;
					}
				}
			}
		}

		public void initLandMark(aFieldController controller)
		{
			// Hides every icon, then turns on each landmark type present and the boss icon if
			// there is a boss; updateLandMark and updateBoss reposition or hide them later.
			CSTransform.SetSafeActive(m_BossObject, false);

			CSTransform.SetSafeActive(m_GoalObject, false);
			CSTransform.SetSafeActive(m_NextObject, false);
			CSTransform.SetSafeActive(m_PrevObject, false);
			CSTransform.SetSafeActive(m_PortalObject, false);
			foreach (cLandMark lm in controller.LandMark)
			{
				if (lm.Object == eFieldSymbol.Goal)
				{
					CSTransform.SetSafeActive(m_GoalObject, true);
				}
				else if (lm.Object == eFieldSymbol.Up)
				{
					CSTransform.SetSafeActive(m_NextObject, true);
				}
				else if (lm.Object == eFieldSymbol.Down)
				{
					CSTransform.SetSafeActive(m_PrevObject, true);
				}
				else if (lm.Object == eFieldSymbol.Portal)
				{
					CSTransform.SetSafeActive(m_PortalObject, true);
				}
			}

			if (controller.Boss != null)
			{
				CSTransform.SetSafeActive(m_BossObject, true);
			}
		}

		public void updateMinimap(aFieldController controller)
		{
			// Top-left map coordinate of the window. For a player at (10, 5), left is 7 and top is
			// 2, so centre cell (3, 3) reads map cell (10, 5).
			int left = controller.Player.X - (MinimapSize / 2);
			int top = controller.Player.Y - (MinimapSize / 2);
			for (int y = 0; y < MinimapSize; y++)
			{
				for (int x = 0; x < MinimapSize; x++)
				{
					if (m_Floor[x, y] != null)
					{
						int mx = x + left;
						int my = y + top;
						updateMinimap(controller, mx, my, x, y);
					}
				}
			}

			if (controller.Boss != null)
			{
				updateBoss(controller);
			}
			updateLandMark(controller, m_GoalObject, eFieldSymbol.Goal);
			updateLandMark(controller, m_NextObject, eFieldSymbol.Up);
			updateLandMark(controller, m_PrevObject, eFieldSymbol.Down);
			updateLandMark(controller, m_PortalObject, eFieldSymbol.Portal);
		}

		private void updateBoss(aFieldController controller)
		{
			// ボスアイコンを更新
			bool enable = true;
			// Beyond 3 cells, the direction to the boss is scaled onto the 65 px frame. For an
			// offset of (6, 8), d is 10, giving (39, -52). Nearer than that, each cell is 20 px. y
			// is negated because map y grows downward.
			int bx = controller.Boss.X;
			int by = controller.Boss.Y;
			float px = (float)controller.Boss.X - controller.Player.X;
			float py = (float)controller.Boss.Y - controller.Player.Y;
			float d = Mathf.Sqrt(px * px + py * py);
			if (d > 3.0f)
			{
				px = FrameRadius * px / d;
				py = -1.0f * FrameRadius * py / d;
			}
			else
			{
				px = ChipSize * px;
				py = -1.0f * ChipSize * py;
			}
			
			// Chipがあるかどうか判定
			if (controller.updateIgnoreMinimapSymbol(eFieldSymbol.Boss, bx, by))
			{
				enable = false;
			}

			if (enable)
			{
				m_BossObject.transform.localPosition = new Vector3(px, py, 0.0f);
			}
			if (m_BossObject.activeSelf != enable)
			{
				CSTransform.SetSafeActive(m_BossObject, enable);
			}
		}

		private void updateLandMark(aFieldController controller, GameObject gameObj, eFieldSymbol sym)
		{
			// Picks the nearest landmark of the given symbol. Its icon is pinned to the frame only
			// when it is more than 3 cells away, and it is hidden when the landmark is nearer or
			// none exists.
			cLandMark target = null;
			float px = 0.0f;
			float py = 0.0f;
			float minDistance = 1024.0f;
			foreach (cLandMark mark in controller.LandMark)
			{
				if (mark.Object == sym)
				{
					// 最短距離を算出
					if (target == null)
					{
						target = mark;
						px = mark.X - controller.Player.X;
						py = mark.Y - controller.Player.Y;
						minDistance = Mathf.Sqrt(px * px + py * py);
					}
					else
					{
						float x = mark.X - controller.Player.X;
						float y = mark.Y - controller.Player.Y;
						float d = Mathf.Sqrt(x * x + y * y);
						if (d < minDistance)
						{
							target = mark;
							minDistance = d;
							px = x;
							py = y;
						}
					}
				}
			}
			if (target != null && minDistance > 3.0f)
			{
				px = FrameRadius * px / minDistance;
				py = -1.0f * FrameRadius * py / minDistance;
				gameObj.transform.localPosition = new Vector3(px, py, 0.0f);
				CSTransform.SetSafeActive(gameObj, true);
			}
			else
			{
				CSTransform.SetSafeActive(gameObj, false);
			}
		}

		private void updateMinimap (aFieldController controller, int mx, int my, int x, int y)
		{
			// 床を更新
			if (!controller.Minimap.getFloorChip(ref m_Chip, mx, my))
			{
				if (m_Floor[x, y].activeSelf)
				{
					CSTransform.SetSafeActive(m_Floor[x, y], false);
					CSTransform.SetSafeActive(m_Symbol[x, y], false);
				}
				return;
			}

			byte s = controller.Minimap.getStamp(mx, my);
			if (s > 0)
			{
				if (!m_Floor[x, y].activeSelf)
				{
					CSTransform.SetSafeActive(m_Floor[x, y], true);
				}
				m_Floor[x, y].transform.localRotation = m_Chip.rotate;
				UISprite us = m_Floor[x, y].GetComponent<UISprite>();
				us.spriteName = m_Chip.sprite;
				// Stamp 1 draws the floor gray; any larger stamp draws it white.
				us.color = (s > 1 ? Color.white : Color.gray);

				// シンボルを更新
				eFieldSymbol sym = controller.Minimap.getSymbol(mx, my);
				if (sym != eFieldSymbol.None)
				{
					// Chipがあるかどうかの判定
					if (controller.updateIgnoreMinimapSymbol(sym, mx, my))
					{
						// シンボル物がいたら消す
						if (m_Symbol[x, y].activeSelf)
						{
							CSTransform.SetSafeActive(m_Symbol[x, y], false);
						}
					}
					else
					{
						if (!m_Symbol[x, y].activeSelf)
						{
							CSTransform.SetSafeActive(m_Symbol[x, y], true);
						}

						us = m_Symbol[x, y].GetComponent<UISprite>();
						us.spriteName = controller.Minimap.getSymbolName(sym);
						us.MakePixelPerfect();
						// MakePixelPerfect resets the size to the source sprite, so the chip scale
						// is applied again afterwards.
						m_Symbol[x, y].transform.localScale = m_ChipScale;
					}
				}
				else
				{
					if (m_Symbol[x, y].activeSelf)
					{
						CSTransform.SetSafeActive(m_Symbol[x, y], false);
					}
				}
			}
			else
			{
				if (m_Floor[x, y].activeSelf)
				{
					CSTransform.SetSafeActive(m_Floor[x, y], false);
					CSTransform.SetSafeActive(m_Symbol[x, y], false);
				}
			}
		}

		public void updateMinimapPlayer(aFieldController controller)
		{
			// The enum value of Dir times 90 gives the rotation around Z.
			m_PlayerObject.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, (int)controller.Player.Dir * 90);
		}


		/// <summary>
		/// 解放
		/// </summary>
		public override void OnDestroy()
		{
			// All non-null cell slots are cleared, but only the clones are destroyed; the first
			// pair, the template objects, is left to the prefab.
			bool flag = false;
			for (int y = 0; y < MinimapSize; y++)
			{
				for (int x = 0; x < MinimapSize; x++)
				{
					if (m_Floor[x, y] != null)
					{
						if (flag)
						{
							// 最初の1セットを解除しない
							GameObject.Destroy(m_Floor[x, y]);
							GameObject.Destroy(m_Symbol[x, y]);
						}
						m_Floor[x, y] = m_Symbol[x, y] = null;
						flag = true;
					}
				}
			}
			base.OnDestroy();
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public override void Awake()
		{
			cMbUIControlIndexer mcui = Object.GetComponent<cMbUIControlIndexer>();

			m_Button = CSTransform.GetSafeComponent<cMbUIControlButton>(mcui.getGameObject("Base"));
			m_ChipsObject = mcui.getGameObject("Chips");
			m_PlayerObject = mcui.getGameObject("Player");
			m_GoalObject = mcui.getGameObject("Goal");
			m_PrevObject = mcui.getGameObject("Prev");
			m_NextObject = mcui.getGameObject("Next");
			m_PortalObject = mcui.getGameObject("Portal");
			m_BossObject = mcui.getGameObject("Boss");
			m_EncountGaugeRoot = mcui.getGameObject("EncountGauge");
			// Gauge children are named Gauge1 to Gauge10 and are stored at indexes 0 to 9.
			for (int i = 1; i <= EncountGaugeMax; i++)
			{
				m_EncountGauge[i - 1] = mcui.getGameObject("Gauge" + i);
			}

			// createMinimap needs m_ChipsObject, so it must run after the lookups above.
			createMinimap();

			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void Update()
		{
			if (!IsInitialize)
			{
				return;
			}

			if (IsPlaying)
			{
				return;
			}

			// Cleared each frame, so Touch is true only in the frame of the release.
			m_ButtonRelease = false;
			if (m_Button.State == eBtnState.Release)
			{
				m_ButtonRelease = true;
			}
		}

		/// <summary>
		/// エンカウントゲージのセット
		/// </summary>
		/// <param name="value">0.0f〜1.0f</param>
		public void SetEncountGauge(float value)
		{
			// Rounds to the nearest segment: 0.34 gives 3.9, truncated to 3, and 0.35 gives 4.
			// Values above 1 clamp to 10, and negative values turn every segment off.
			int lv = (int)(value * EncountGaugeMax + 0.5f);
			if (lv > EncountGaugeMax)
			{
				lv = EncountGaugeMax;
			}
			// Segment i is lit when i < lv; the loop runs only when the level changes.
			if (m_EncountLevel != lv)
			{
				m_EncountLevel = lv;
				for (int i = 0; i < EncountGaugeMax; i++)
				{
					CSTransform.SetSafeActive(m_EncountGauge[i], (i < lv));
				}
			}
		}

		public void SetDepth(int d)
		{
			Object.GetComponent<UIPanel>().depth = d;
		}

		public void ShowEncountGauge(bool enable)
		{
			CSTransform.SetSafeActive(m_EncountGaugeRoot, enable);
		}
	}
}
