/*
 * Controls one row of the ticket gacha list. Awake finds the row's thumbnail anchor and its detail
 * and summon buttons. SetThumbnail parents an item thumbnail into the row, and SetTicketData fills
 * the labels and stores a DispStatus snapshot of the gacha. The list dialog reads Ticket,
 * TicketDispStatus, PressDetail and PressSummon, so SetTicketData must run before those values are
 * used.
 */
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home {
    public class cPrefabControllerHomeUIGachaTicketListItem : aPrefabController {
		//========================================================================
		private GameObject m_TargetParent;
		private cItem m_Ticket;
		private cMbUIControlButton m_SummonButton;
		private cMbUIControlButton m_DetailButton;
		private cMbUIControlIndexer m_Indexer;
		private DispStatus m_DispStatus;

		/// <summary>
		/// Snapshot handed to the summon dialog: the formatted end-time text, the player's ticket
		/// item, tickets needed per pull, tickets held and the gacha's SerialGetNum.
		/// </summary>
		public class DispStatus {
			public string endTime;
			public cItem ticket;
			public int needTicket;
			public int haveTicket;
			public int getNum;
			public DispStatus(string endTime, cItem ticket, int needTicket, int haveTicket, int getNum) {
				this.endTime = endTime;
				this.ticket = ticket;
				this.needTicket = needTicket;
				this.haveTicket = haveTicket;
				this.getNum = getNum;
			}
		}
		//========================================================================
		public cPrefabControllerHomeUIGachaTicketListItem(aSceneController parentScene) : base(parentScene) { }
		public cItem Ticket { get { return m_Ticket; } }
		public DispStatus TicketDispStatus { get { return m_DispStatus; } }
		//========================================================================
		public void SetThumbnail(GameObject g) {
			// Reparents the thumbnail under TargetParent, then resets its scale and position so it
			// sits at the anchor's origin at unit scale.
			CSTransform.SetParent(g, m_TargetParent);
			g.transform.localScale = Vector3.one;
			g.transform.localPosition = Vector3.zero;
		}

		public void SetTicketData(cGachaOperationData.cGachaListData gacha) {
			m_Ticket = GameManager.ParamManager.Player.ItemList.find(gacha.Param.Ticket);
			int year = gacha.End.Year;
			int month = gacha.End.Month;
			int day = gacha.End.Day;
			int hour = gacha.End.Hour;
			string limitText = string.Empty;

			{
				int intYear = year;
				int judgeYear;
				// The cutoff year is read from a text entry, and 3000 is used when that entry does
				// not parse as an integer. An end year at or above the cutoff shows the
				// HomeGachaTicketItemLimitMax text instead of a date. For example, with a cutoff
				// of 3000, an end in year 3000 gets that text, while an end in 2030 formats year,
				// month, day and hour into HomeGachaTicketItemLimitBase.
				if (!int.TryParse(Text.Get("HomeGachaTicketItemLimitMaxJudge"), out judgeYear)) {
					judgeYear = 3000;
				}
				if (judgeYear <= intYear) {
					limitText = Text.Get("HomeGachaTicketItemLimitMax");
				} else {
					limitText = string.Format(Text.Get("HomeGachaTicketItemLimitBase"), year, month, day, hour);
				}
			}

			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "HasNeedText", (text) => {
				// Shows the tickets held against the tickets needed; holding 25 with a
				// SerialBetNum of 10 reads "25/10".
				text.text = m_Ticket.Count.ToString() + '/' + gacha.Param.SerialBetNum.ToString();
			});
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "LimitText", (text) => {
				text.text = limitText;
			});
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "TicketName", (text) => {
				text.text = m_Ticket.Name;
			});

			// endTime takes the already formatted limit text, so the summon dialog shows it
			// unchanged. The held count is taken at this moment.
			m_DispStatus = new DispStatus(limitText, Ticket, (int)gacha.Param.SerialBetNum, m_Ticket.Count, (int)gacha.Param.SerialGetNum);

			//詳細ボタン
			m_DetailButton.Mode = (!gacha.HasDetailContents) ? eBtnInputMode.Disable : eBtnInputMode.Enable;
		}

		//============================================================================
		public bool PressDetail { get { return m_DetailButton.State == eBtnState.Release; } }
		/// <summary>
		/// Both Press properties only read the button state; the list dialog turns them into a
		/// ticket or a DispStatus.
		/// </summary>
		public bool PressSummon { get { return m_SummonButton.State == eBtnState.Release; } }
		//============================================================================
		public override void Awake() {
			// SetTicketData and SetThumbnail depend on these lookups, so Awake has to run before
			// either of them is called.
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_TargetParent = m_Indexer.getGameObject("TargetParent");
			m_DetailButton = m_Indexer.getComponent<cMbUIControlButton>("BtnDetail");
			m_SummonButton = m_Indexer.getComponent<cMbUIControlButton>("BtnSummon");
			ShowInit();
		}
		//============================================================================
		// Use this for initialization
		public override void Start () {
			InitializeEnd();
		}
		//============================================================================
		// Update is called once per frame
		public override void Update() {
			if(!IsInitialize) return;
			if(IsPlaying) return;
		}
	}
}
