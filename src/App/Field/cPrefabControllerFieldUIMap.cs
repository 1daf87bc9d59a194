/*
 * Builds a full-field map dialog from the field controller's minimap data. When shown, it scans a
 * 32 by 32 grid, clones a floor sprite for each drawn cell and symbol sprites for chakra,
 * treasure, power spot, Up/Down/Portal and goal cells, puts them all under the scaler, and places
 * the player marker. It fills the title and up to three mission rows from multiplayer field data
 * when that exists, otherwise from single-player quest data. Update turns a button release or back
 * press into a one-frame Cancel flag. hide only requests teardown, which Update performs once the
 * dialog is no longer shown; m_Enable keeps create and destroy paired.
 */
using UnityEngine;
using Samurai;
using Samurai.App;
using Samurai.App.Common;
using Samurai.UI;
using Samurai.Network;

namespace Samurai.App.Field
{
	public class cPrefabControllerFieldUIMap : aPrefabController
	{
		/// <summary>
		/// Pixel distance between neighbouring chips in the scaler's local space: cell (x, y) lands
		/// at ((x - 16) * 24, (16 - y) * 24).
		/// </summary>
		private const float ChipSize = 24.0f;
		private const float ChipScale = 1.0f;
		/// <summary>
		/// Number of mission rows; Awake looks up exactly Term0..Term2, so the prefab must have
		/// that many.
		/// </summary>
		private const int TermCount = 3;
		/// <summary>
		/// Grid width and height scanned by create; half of it, 16, is the centre offset, so cell
		/// (16, 16) sits at the scaler origin.
		/// </summary>
		private const int MapSize = 32;

		/// <summary>
		/// True while cloned map objects exist; create returns early while it is set, so repeated
		/// show calls do not stack duplicate chips.
		/// </summary>
		private bool m_Enable;
		/// <summary>
		/// Set by hide; Update destroys the chips only once IsShow is false, so they stay visible
		/// while the dialog closes.
		/// </summary>
		private bool m_RequestDestroy;
		/// <summary>
		/// Every clone made by createObject, destroyed and cleared together in destroy.
		/// </summary>
		private System.Collections.ArrayList m_Objects = new System.Collections.ArrayList();
		/// <summary>
		/// Recomputed each Update and read through Cancel.
		/// </summary>
		private bool m_Release;

		/// <summary>
		/// Filter flags read only by create, for cells whose stamp is 0 or exactly 4; they must be
		/// set before show, because create does nothing while the map is already built.
		/// </summary>
		private bool m_TileShow;
		private bool m_ChakraShow;
		private bool m_TreasureShow;
		private bool m_PowerSpotShow;

		private cMbUIControlButton m_Button;
		private cMbUIControlButton m_ButtonClose;
		private GameObject m_Scaler;
		private GameObject m_Player;

		/// <summary>
		/// Templates, hidden in Awake; createObject clones them and activates each clone.
		/// </summary>
		private GameObject m_OriginalFloor;
		private GameObject m_OriginalSymbol;
		private GameObject m_BoostItem;
		private UILabel m_BoostItemLabel;

		private UILabel m_Title;
		private UILabel m_InfoTitle;
		private UILabel[] m_TermLabel;
		private UISprite[] m_TermMark;

		public cPrefabControllerFieldUIMap(aSceneController parentScene): base(parentScene)
		{
		}

		public override void OnDestroy()
		{
			// Removes any map clones still alive before the base teardown runs.
			destroy();
			base.OnDestroy();
		}

		/// <summary>
		/// True only for the Update frame in which a release or back press was seen; callers poll
		/// it.
		/// </summary>
		public bool Cancel
		{
			get
			{
				return m_Release;
			}
		}

		public override void Awake()
		{
			// Every child is found by a fixed name or path, so renaming a prefab child breaks
			// these lookups.
			cMbUIControlIndexer mcui = Object.GetComponent<cMbUIControlIndexer>();

			m_Button = CSTransform.GetSafeComponent<cMbUIControlButton>(mcui.getGameObject("Button"));
			m_ButtonClose = CSTransform.GetSafeComponent<cMbUIControlButton>(mcui.getGameObject("CloseButton"));

			m_Scaler = mcui.getGameObject("Scaler");
			m_Scaler.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			m_Player = mcui.getGameObject("Player");
			m_OriginalFloor = mcui.getGameObject("Floor");
			m_OriginalSymbol = mcui.getGameObject("Symbol");
			// Hides the templates so that only their clones appear on the map.
			CSTransform.SetSafeActive(m_OriginalFloor, false);
			CSTransform.SetSafeActive(m_OriginalSymbol, false);

			m_Title = mcui.getGameObject("Title").GetComponent<UILabel>();
			m_InfoTitle = mcui.getGameObject("Info/Title").GetComponent<UILabel>();
			m_TermLabel = new UILabel[TermCount];
			m_TermMark = new UISprite[TermCount];
			m_TermLabel[0] = mcui.getGameObject("Term0/Label").GetComponent<UILabel>();
			m_TermLabel[1] = mcui.getGameObject("Term1/Label").GetComponent<UILabel>();
			m_TermLabel[2] = mcui.getGameObject("Term2/Label").GetComponent<UILabel>();
			m_TermMark[0] = mcui.getGameObject("Term0/Mark").GetComponent<UISprite>();
			m_TermMark[1] = mcui.getGameObject("Term1/Mark").GetComponent<UISprite>();
			m_TermMark[2] = mcui.getGameObject("Term2/Mark").GetComponent<UISprite>();

			m_BoostItem = mcui.getGameObject("Boost");
			m_BoostItemLabel = mcui.getComponent<UILabel>("BoostLabel");

			ShowInit();

			m_Title.text = "";
			// Starts hidden with an empty title; show later fills the title and reveals the
			// dialog.
			Hide(0.0f);
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			// Nothing runs until initialisation has ended, and nothing runs while IsPlaying is
			// true.
			if (!IsInitialize)
			{
				return;
			}

			if (IsPlaying)
			{
				return;
			}

			// Cleared each frame so that a release counts for a single frame only.
			m_Release = false;
			if (m_Button.State == eBtnState.Release || m_ButtonClose.State == eBtnState.Release || BackButton)
			{
				m_Release = true;
			}

			if (m_RequestDestroy && !IsShow)
			{
				m_RequestDestroy = false;
				destroy();
			}
		}

		/// <summary>
		/// Each symbol helper reads the symbol at (x, y) and clones the symbol template only when
		/// the symbol belongs to its group. It returns whether it drew, so create can chain the
		/// helpers and stop at the first match.
		/// </summary>
		private bool createChakraSymbol(aFieldController controller, int x, int y)
		{
			eFieldSymbol sym = controller.Minimap.getSymbol(x, y);
			if (sym == eFieldSymbol.ChakraS || sym == eFieldSymbol.ChakraL)
			{
				createObject(x, y, Quaternion.identity, controller.Minimap.getSymbolName(sym), m_OriginalSymbol);
				return true;
			}
			return false;
		}

		private bool createPowerSpotSymbol(aFieldController controller, int x, int y)
		{
			eFieldSymbol sym = controller.Minimap.getSymbol(x, y);
			if (sym == eFieldSymbol.PowerSpotS || sym == eFieldSymbol.PowerSpotL)
			{
				createObject(x, y, Quaternion.identity, controller.Minimap.getSymbolName(sym), m_OriginalSymbol);
				return true;
			}
			return false;
		}

		private bool createTreasureBoxSymbol(aFieldController controller, int x, int y)
		{
			eFieldSymbol sym = controller.Minimap.getSymbol(x, y);
			// Money is drawn as part of the treasure group.
			if (sym == eFieldSymbol.TreasureS || sym == eFieldSymbol.TreasureL || sym == eFieldSymbol.Money)
			{
				createObject(x, y, Quaternion.identity, controller.Minimap.getSymbolName(sym), m_OriginalSymbol);
				return true;
			}
			return false;
		}

		private bool createGoalSymbol(aFieldController controller, int x, int y)
		{
			eFieldSymbol sym = controller.Minimap.getSymbol(x, y);
			if (sym == eFieldSymbol.Goal)
			{
				createObject(x, y, Quaternion.identity, controller.Minimap.getSymbolName(sym), m_OriginalSymbol);
				return true;
			}
			return false;
		}

		private bool createMiscSymbol(aFieldController controller, int x, int y)
		{
			eFieldSymbol sym = controller.Minimap.getSymbol(x, y);
			if (sym == eFieldSymbol.Up || sym == eFieldSymbol.Down || sym == eFieldSymbol.Portal)
			{
				createObject(x, y, Quaternion.identity, controller.Minimap.getSymbolName(sym), m_OriginalSymbol);
				return true;
			}
			return false;
		}

		public void show(aFieldController controller)
		{
			// Runs first; if the map is already built, create returns at once and only the text is
			// refreshed.
			create(controller);

			cMultiplayFieldData multiField = GameManager.ParamManager.MultiplayFieldData;
			if (multiField != null)
			{
				m_Title.text = string.Format(Text.Get("FieldMapStageNameFormat"), multiField.Data.PartTitle, multiField.Data.Title);
			}
			else
			{
				cFieldData fieldData = GameManager.ParamManager.FieldData;
				// With neither multiplayer nor single-player field data, this returns before
				// setInfomation and Show, so any chips built above stay alive while the dialog
				// remains hidden.
				if (fieldData == null)
				{
					return;
				}
				cQuestInfomation questInfo = GameManager.ParamManager.QuestTable.get(fieldData.ID);
				m_Title.text = string.Format(Text.Get("FieldMapStageNameFormat"), questInfo.PartTitle, questInfo.Title);
			}
			setInfomation();

			Show(0.0f);
			SoundManager.PlaySE(ePermanentlySE.se009_DialogOpen);

			m_BoostItemLabel.text = ParamManager.GetBoostItemDetail();
			// The boost row is shown only when the detail text is not null or empty.
			CSTransform.SetSafeActive(m_BoostItem, !string.IsNullOrEmpty(m_BoostItemLabel.text));
		}

		public void hide()
		{
			// This only flags teardown; the clones are removed later by Update, after the hide
			// finishes.
			m_RequestDestroy = true;
			Hide(0.0f);
			SoundManager.PlaySE(ePermanentlySE.se003_Cancel);
		}

		private void create(aFieldController controller)
		{
			if (m_Enable)
			{
				return;
			}

			// MAP情報生成
			sFloorChip info = new sFloorChip();
			for (int y = 0; y < MapSize; y++)
			{
				for (int x = 0; x < MapSize; x++)
				{
					if (controller.Minimap.getFloorChip(ref info, x, y))
					{
						// Any non-zero stamp draws the floor. The floor is tinted gray unless bit
						// value 2 is set: s = 1 gives gray, s = 3 gives the normal colour, and s =
						// 4 gives gray.
						byte s = controller.Minimap.getStamp(x, y);
						if (s > 0)
						{
							bool enablePrefab = (s & 2) > 0 ? false : true;
							createObject(x, y, info.rotate, info.sprite, m_OriginalFloor, enablePrefab);

							// When bit value 1 is set, the groups are tried in this order. Each
							// continue jumps to the next x, which also skips the createMiscSymbol
							// call below.
							if ((s & 1) != 0)
							{
								if (createChakraSymbol(controller, x, y))
								{
									continue;
								}
								else
								if (createTreasureBoxSymbol(controller, x, y))
								{
									continue;
								}
								else
								if (createPowerSpotSymbol(controller, x, y))
								{
									continue;
								}
								else
								if (createMiscSymbol(controller, x, y))
								{
									continue;
								}
							}
							else if (s == 4)
							{

								// Exactly stamp 4: createObject always returns a transform here,
								// so with TileShow on, a full-colour floor is laid over the gray
								// one and the cell ends without any symbol.
								if (m_TileShow && (createObject(x, y, info.rotate, info.sprite, m_OriginalFloor, true) != null))
								{
									continue;
								}
								else
								if (m_ChakraShow && createChakraSymbol(controller, x, y))
								{
									continue;
								}
								else
								if (m_TreasureShow && createTreasureBoxSymbol(controller, x, y))
								{
									continue;
								}
								else
								if (m_PowerSpotShow && createPowerSpotSymbol(controller, x, y))
								{
									continue;
								}

							}
							// Reached for stamps that matched no branch above, for example s = 2
							// or 6, and for bit-1 cells with no grouped symbol. Only Up, Down and
							// Portal are drawn here.
							createMiscSymbol(controller, x, y);
						}
						else
						{
							// Unstamped cells get nothing unless a filter flag is on; TileShow
							// takes priority over every symbol filter.
							if (m_TileShow && (createObject(x, y, info.rotate, info.sprite, m_OriginalFloor, true) != null))
							{
								continue;
							}
							else
							if (m_ChakraShow && createChakraSymbol(controller, x, y))
							{
								continue;
							}
							else
							if (m_TreasureShow && createTreasureBoxSymbol(controller, x, y))
							{
								continue;
							}
							else
							if (m_PowerSpotShow && createPowerSpotSymbol(controller, x, y))
							{
								continue;
							}
						}
					}
				}
			}

			// Only the first Goal landmark is drawn; the goal marker does not depend on stamps or
			// filters.
			foreach (cLandMark mark in controller.LandMark)
			{
				if (mark.Object == eFieldSymbol.Goal)
				{
					createGoalSymbol(controller, mark.X, mark.Y);
					break;
				}
			}

			// For a player at (20, 10): px = (20 - 16) * 24 = 96 and py = (16 - 10) * 24 = 144.
			// The grid's y grows downward, so it is negated into UI space.
			float px = (controller.Player.X - (MapSize / 2)) * ChipSize;
			float py = ((MapSize / 2) - controller.Player.Y) * ChipSize;
			m_Player.transform.localPosition = new Vector3(px, py, 0.0f);
			// The enum value of Dir times 90 gives the rotation around Z, so value 1 gives 90
			// degrees.
			m_Player.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, (int)controller.Player.Dir * 90);

			m_Enable = true;
		}

		private void destroy()
		{
			if (!m_Enable)
			{
				return;
			}

			// MAP情報削除
			foreach (GameObject obj in m_Objects)
			{
				GameObject.Destroy(obj);
			}
			m_Objects.Clear();

			m_Enable = false;
			// Also clears any pending Cancel, so a rebuilt map does not start out cancelled.
			m_Release = false;
		}

		public bool Enable
		{
			get
			{
				return m_Enable;
			}
		}

		/// <summary>
		/// Clones origin under the scaler at the grid position; cell (0, 0) lands at (-384, 384).
		/// The sprite name is applied before MakePixelPerfect sizes the sprite, and fade tints it
		/// gray. Callers outside this class also get their clones destroyed in destroy, because
		/// every clone is recorded in m_Objects.
		/// </summary>
		public Transform createObject(int x, int y, Quaternion rotate, string spname, GameObject origin, bool fade = false)
		{
			GameObject obj = (GameObject)GameObject.Instantiate(origin);

			float px = x - (MapSize / 2);
			float py = (MapSize / 2) - y;

			Vector3 vp = new Vector3(px * ChipSize, py * ChipSize, 0.0f);
			Transform tr = obj.transform;
			tr.parent = m_Scaler.transform;
			tr.localPosition = vp;
			tr.localScale = Vector3.one;
			tr.transform.localRotation = rotate;

			UISprite us = obj.GetComponent<UISprite>();
			us.spriteName = spname;

			us.MakePixelPerfect();
			if (fade)
			{
				us.color = Color.gray;
			}
			CSTransform.SetSafeActive(obj, true);

			m_Objects.Add(obj);
			return tr;
		}

		public bool ChakraShow
		{
			get
			{
				return m_ChakraShow;
			}
			set
			{
				m_ChakraShow = value;
			}
		}

		public bool TileShow
		{
			get
			{
				return m_TileShow;
			}
			set
			{
				m_TileShow = value;
			}
		}

		public bool TreasureShow
		{
			get
			{
				return m_TreasureShow;
			}
			set
			{
				m_TreasureShow = value;
			}
		}

		public bool PowerSpotShow
		{
			get
			{
				return m_PowerSpotShow;
			}
			set
			{
				m_PowerSpotShow = value;
			}
		}

		/// <summary>
		/// In single play, each of the three rows shows the mission text for the current
		/// difficulty, with a mark from this run's check and the stored clear. Row 0 is never
		/// toggled here. In multiplayer, a Goal aim shows only row 0. A Hunt aim shows one row per
		/// target, up to three, skipping None IDs. Any other aim leaves the labels unchanged.
		/// </summary>
		private void setInfomation()
		{
			cMultiplayFieldData multiField = GameManager.ParamManager.MultiplayFieldData;
			if (multiField == null)
			{
				cFieldData fieldData = GameManager.ParamManager.FieldData;
				if (fieldData == null)
				{
					return;
				}
				cQuestInfomation questInfo = GameManager.ParamManager.QuestTable.get(fieldData.ID);

				m_InfoTitle.text = Text.Get("FieldSingleClear");

				for (int i = 0; i < TermCount; i++)
				{
					m_TermLabel[i].text = fieldData.QuestData.getMissionText((int)fieldData.Difficulty, i);
					bool flag1 = fieldData.checkMission(i);
					bool flag2 = questInfo.checkMissionClear(fieldData.Difficulty, i);
					showMark(i, flag1, flag2);
				}
				showTerm(1, true);
				showTerm(2, true);
			}
			else
			{
				m_InfoTitle.text = Text.Get("FieldMultiClear");
				cMultiplayQuestData questData = multiField.Data;
				if (questData.Aim == eMultiPlayAim.Goal)
				{
					m_TermLabel[0].text = Text.Get("MultiPlayAimGoal");
					showTerm(1, false);
					showTerm(2, false);
				}
				else if (questData.Aim == eMultiPlayAim.Hunt)
				{
					cMultiplayQuestData.cTargetEnemy[] targets = questData.TargetEnemies;
					for (int i = 0; i < TermCount; i++)
					{
						if (i < targets.Length && targets[i].ID != eEnemy.None)
						{
							showTerm(i, true);
							cEnemyData enemyData = GameManager.ParamManager.getEnemyData(targets[i].ID);
							var resultDic = multiField.getQuestResult();
                            int questResult = 0;
                            // When the enemy has no entry, TryGetValue leaves questResult at 0, so
                            // the row reads for example "0/5".
                            resultDic.TryGetValue(enemyData.ID, out questResult);
							m_TermLabel[i].text = string.Format(Text.Get("MultiPlayAimHunt"), enemyData.Name, targets[i].count) + string.Format("\n{0}/{1}", questResult, targets[i].count);
							// Hunt rows can only reach the attained mark, never the complete mark,
							// since flag2 keeps its default of false.
							showMark(i, questResult >= targets[i].count);
						}
						else
						{
							showTerm(i, false);
						}
					}
				}
			}
		}

		private void showTerm(int index, bool flag)
		{
			// Toggles the whole TermN parent, which holds both the label and the mark.
			CSTransform.SetSafeActive(m_TermLabel[index].transform.parent.gameObject, flag);
		}

		private void showMark(int index, bool flag1, bool flag2 = false)
		{
			// flag2 outranks flag1: complete when flag2 is set, attained when only flag1 is set,
			// otherwise not complete.
			if (flag2)
			{
				m_TermMark[index].spriteName = "st_mnp_comp";
			}
			else
			{
				if (flag1)
				{
					m_TermMark[index].spriteName = "st_mnp_attain";
				}
				else
				{
					m_TermMark[index].spriteName = "st_mnp_notcomp";
				}
			}
		}
	}
}
