/*
 * Drives the home gacha screen's two-stage dialog: a confirmation panel that checks the player's
 * balance for the chosen bet, and a result panel that lists what was won. The owning scene first
 * runs the ExecuteConfirm coroutine and reads OK or Buy once it finishes. After a draw it runs
 * ExecuteResult, which builds one thumbnail per prize and lets the player open detail screens
 * until the dialog is closed. Both coroutines depend on Update, which turns each button's Release
 * state into a per-frame press flag that their wait loops then poll.
 */
namespace Samurai.App.Home
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using Samurai.Network;
	using Samurai.UI;
	using Samurai.App.Common;
	
	/// <summary>
	/// One prefab object serves both panels; ExecuteConfirm and ExecuteResult each switch on their
	/// own panel and switch off the other before showing the dialog.
	/// </summary>
	public class		cPrefabControllerHomeUIGachaDialog : aPrefabController
	{
		// public
		// const
		// private
		private const int	DEPTH_CONFIRM	= 230;
		private const int	DEPTH_RESULT	= 0;

		// var
		private cSceneControllerHomeGacha		m_ParentScene;
		/// <summary>
		/// Built fresh by each ExecuteResult run and set back to null when that run ends, so it is
		/// only valid while the result panel is open.
		/// </summary>
		private ArrayList						m_Results;
		
		// UI
		private UILabel				m_ConfirmCost;
		private UISprite			m_ConfirmCostIcon;
		private UILabel				m_ConfirmInfo;
		private UILabel				m_LabelBonus;
		
		private cMbUIControlButton	m_BtnConfirmCancel;
		private cMbUIControlButton	m_BtnConfirmOK;
		private cMbUIControlButton	m_BtnConfirmBuy;
		private cMbUIControlButton	m_BtnConfirmClose;
		private cMbUIControlButton	m_BtnResultOK;

		private UILabel				m_ConfirmRemain;
		private UISprite			m_ConfirmRemainIcon;
		private UILabel				m_ConfirmWarning;

		/// <summary>
		/// Only one of these two groups is active at a time; ExecuteConfirm shows the disabled
		/// group when a non-gem bet can't be paid for.
		/// </summary>
		private GameObject			m_ConfirmGachaEnable;
		private GameObject			m_ConfirmGachaDisable;
		
		private UIGrid				m_ResultGrid;
		private GameObject			m_ConfirmDlg;
		private GameObject			m_ResultDlg;

		/// <summary>
		/// These wrappers decide whether the OK button or the Buy button is visible, while the
		/// press flags are read from the buttons themselves.
		/// </summary>
		private GameObject			m_BtnConfirmOKDisp;
		private GameObject			m_BtnConfirmBuyDisp;

		// buffer
		private cSamurai 			m_ResultDetailSamurai;
		private cWeapon				m_ResultDetailWeapon;
		private cItem				m_ResultDetailItem;

		/// <summary>
		/// Set by Update each frame to whether that button is in its Release state. A press
		/// therefore registers on the frame the button is released.
		/// </summary>
		private bool				m_BtnConfirmCancelPress;
		private bool				m_BtnConfirmOKPress;
		private bool				m_BtnConfirmBuyPress;
		private bool				m_BtnConfirmClosePress;
		private bool				m_BtnResultOKPress;

		/// <summary>
		/// Cleared when ExecuteConfirm opens and set only by the button that ends its loop, so the
		/// caller should read OK and Buy after the coroutine has finished.
		/// </summary>
		private bool				m_OK;
		private bool				m_Buy;

		// proparty
		public bool	OK
		{ get{ return this.m_OK; } }

		public bool	Buy
		{ get{ return this.m_Buy; } }

		// ***************************************************************
		// method
		// ***************************************************************
		// initialize
		public cPrefabControllerHomeUIGachaDialog(aSceneController parentScene) : base(parentScene)
		{
			// The cast throws InvalidCastException if this dialog is built under any other scene
			// controller type.
			this.m_ParentScene	= (cSceneControllerHomeGacha)ParentScene;
		}
		
		/// <summary>
		/// Resolves every child by name through the indexer on this object, so the prefab must
		/// contain all of these names before ShowInit is called.
		/// </summary>
		public override void Awake()
		{	
			Samurai.UI.cMbUIControlIndexer	indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();

			this.m_ConfirmGachaEnable			= indexer.getGameObject("ConfirmGachaEnable");
			this.m_ConfirmGachaDisable			= indexer.getGameObject("ConfirmGachaDisable");

			this.m_ConfirmDlg					= indexer.getGameObject("ConfirmDlg");
			this.m_ResultDlg					= indexer.getGameObject("ResultDlg");

			this.m_ConfirmWarning				= indexer.getGameObject("ConfirmWarning").GetComponent<UILabel>();
			this.m_ConfirmCost					= indexer.getGameObject("ConfirmCost").GetComponent<UILabel>();
			this.m_ConfirmInfo					= indexer.getGameObject("ConfirmInfo").GetComponent<UILabel>();
			this.m_ConfirmRemain				= indexer.getGameObject("ConfirmRemain").GetComponent<UILabel>();
			this.m_ConfirmCostIcon				= indexer.getGameObject("ConfirmCostIcon").GetComponent<UISprite>();
			this.m_ConfirmRemainIcon			= indexer.getGameObject("ConfirmRemainIcon").GetComponent<UISprite>();

			this.m_ResultGrid					= indexer.getGameObject("ResultGrid").GetComponent<UIGrid>();
			this.m_BtnConfirmCancel				= indexer.getGameObject("BtnConfirmCancel").GetComponent<cMbUIControlButton>();
			this.m_BtnConfirmOK					= indexer.getGameObject("BtnConfirmOK").GetComponent<cMbUIControlButton>();
			this.m_BtnConfirmBuy				= indexer.getGameObject("BtnConfirmBuy").GetComponent<cMbUIControlButton>();
			this.m_BtnConfirmClose				= indexer.getGameObject("BtnConfirmClose").GetComponent<cMbUIControlButton>();
			this.m_BtnResultOK					= indexer.getGameObject("BtnResultOK").GetComponent<cMbUIControlButton>();
			this.m_LabelBonus					= indexer.getGameObject("LabelBonus").GetComponent<UILabel>();

			this.m_BtnConfirmOKDisp				= indexer.getGameObject("BtnConfirmOKDisp");
			this.m_BtnConfirmBuyDisp			= indexer.getGameObject("BtnConfirmBuyDisp");

			this.ShowInit();
		}

		// start
		public override void Start()
		{
			this.InitializeEnd();
		}
		
		// update
		public override void Update()
		{
			if(this.IsInitialize == false)
			{
				// disable before initialize complete
				return;
			}

			// Both early returns leave the press flags as they were on the last sampled frame,
			// because nothing clears them here.
			if(this.IsPlaying == true)
			{
				// disable while fading
				return;
			}
			
			// update for buttons
			this.m_BtnConfirmCancelPress	= (m_BtnConfirmCancel.State == eBtnState.Release);
			this.m_BtnConfirmOKPress		= (m_BtnConfirmOK.State		== eBtnState.Release);
			this.m_BtnConfirmBuyPress		= (m_BtnConfirmBuy.State	== eBtnState.Release);
			this.m_BtnConfirmClosePress		= (m_BtnConfirmClose.State	== eBtnState.Release);
			this.m_BtnResultOKPress			= (m_BtnResultOK.State		== eBtnState.Release);
		}

		/// <summary>
		/// The depth goes on this object's own UIPanel component, so the prefab root must carry
		/// one.
		/// </summary>
		private void	SetDepth(int depth)
		{
			UIPanel	panel = this.Object.GetComponent<UIPanel>();
			
			panel.depth	= depth;
		}
		
		// create samurai image
		private IEnumerator	createSamuraiThumb(cSamurai sam, bool dataIsNewFalse)
		{
			// Each thumb goes into the grid before its atlas loads, but it is added to m_Results
			// only after loadAtlas returns.
			cPrefabControllerCommonSamuraiThumb	thumb = new cPrefabControllerCommonSamuraiThumb(this.ParentScene);
			yield return cGameManager.StartCoroutine(thumb.create(eLayer.UI_Over, 1.0f));

			thumb.setSamurai(sam, eSamuraiThumbType.None);
			
			// With dataIsNewFalse set, the stored IsNew flag is cleared after the thumb is marked
			// new, so the same samurai shows NEW only on this first display.
			cSamuraiData	data = GameManager.ParamManager.getSamuraiData(sam.ID);
			if(data.IsNew == true)
			{
				// 初期状態がNEWの場合でも、確認ボタンを押していないと表示されない
				thumb.setNew(true, false);

				// NEWのときはこれが表示される初回なので、フラグを落としておく
				if(dataIsNewFalse == true)
				{
					data.IsNew = false;
				}
			}

			this.m_ResultGrid.AddChild(thumb.Object.transform);
			yield return cGameManager.StartCoroutine(thumb.loadAtlas());
			
			this.m_Results.Add(thumb);
		}
		
		// create weapon image
		private IEnumerator	createWeaponThumb(cWeapon wep, bool dataIsNewFalse)
		{
			// Follows the same steps as createSamuraiThumb, except that the NEW flag is read from
			// the weapon's own Data rather than looked up by ID.
			cPrefabControllerCommonItemThumb	thumb = new cPrefabControllerCommonItemThumb(this.ParentScene);
			yield return cGameManager.StartCoroutine(thumb.create(eLayer.UI_Over, 1.0f));

			thumb.setWeapon(wep, false, eItemThumbType.None);
			
			if(wep.Data.IsNew == true)
			{
				// 初期状態がNEWの場合でも、確認ボタンを押していないと表示されない
				thumb.setNew(true, false);

				// NEWのときはこれが表示される初回なので、フラグを落としておく
				if(dataIsNewFalse == true)
				{
					wep.Data.IsNew = false;
				}
			}

			this.m_ResultGrid.AddChild(thumb.Object.transform);
			yield return cGameManager.StartCoroutine(thumb.loadAtlas());
			
			this.m_Results.Add(thumb);
		}
		
		// create default image
		private IEnumerator	createDefaultThumb(cItem item, int count)
		{
			// Used for every prize that is neither a samurai nor a weapon; it shows the full item
			// view plus the count that was won.
			cPrefabControllerCommonItemThumb	thumb = new cPrefabControllerCommonItemThumb(this.ParentScene);
			yield return cGameManager.StartCoroutine(thumb.create(eLayer.UI_Over, 1.0f));

			thumb.setItem(item, eItemThumbType.Full);
			thumb.setCount(count);
			this.m_ResultGrid.AddChild(thumb.Object.transform);
			yield return cGameManager.StartCoroutine(thumb.loadAtlas());
			
			this.m_Results.Add(thumb);
		}

		// create default image
		private IEnumerator	createDefaultThumbBonus(cItem item)
		{
			// Builds a simple item view with no count.
			cPrefabControllerCommonItemThumb	thumb = new cPrefabControllerCommonItemThumb(this.ParentScene);
			yield return cGameManager.StartCoroutine(thumb.create(eLayer.UI_Over, 1.0f));
			
			thumb.setItem(item, eItemThumbType.Simple);
			this.m_ResultGrid.AddChild(thumb.Object.transform);
			yield return cGameManager.StartCoroutine(thumb.loadAtlas());
			
			this.m_Results.Add(thumb);
		}

		// result command
		public IEnumerator	ExecuteResult(cItemParam[] res, cPrefabControllerEmpty back)
		{
			// res is the draw result; back is a panel that is hidden and shown again around the
			// weapon and samurai detail screens.
			cPlayer	player	= this.GameManager.ParamManager.Player;
			
			// Switching panels and resetting the depth here comes before any thumbs are built, so
			// the confirm panel is already gone while they load.
			CSTransform.SetSafeActive(m_ConfirmDlg, false);
			CSTransform.SetSafeActive(m_ResultDlg,  true);
			this.SetDepth(DEPTH_RESULT);
			
			// The bonus label stays hidden for the whole result display.
			CSTransform.SetSafeActive(this.m_LabelBonus.gameObject, false);

			// create result image
			int									len				= res.Length;
			// A new list is made on each run, and the close step at the end destroys the thumbs it
			// held.
			this.m_Results								= new ArrayList();
			List<cSamurai>						samurai_list	= new List<cSamurai>();
			List<cWeapon>						weapon_list		= new List<cWeapon>();
			ArrayList							corList			= new ArrayList();
			
			// 獲得結果の創出が逆で表示されるので、逆順で作成する
			// 現在のカード創出アニメと表示位置が対応しているので暫定措置
			for(int i=len-1; i>=0; i--)
			{
				// Because of the reverse walk plus Insert(0, ...), samurai_list and weapon_list
				// end up in res order. For example, res = [samurai A, weapon W, samurai B] gives
				// samurai_list [A, B] and weapon_list [W].
				cItemParam	resitem	= res[i];
				switch((eItemCategory)resitem.Category)
				{
				case eItemCategory.Samurai:
					{
						// For samurai and weapon prizes, the Count field is passed as the key to
						// look up the owned instance; other categories use Category and ID.
						cSamurai	sam	= player.findSamurai(resitem.Count);
						
						cCoroutine.Pool(this.createSamuraiThumb(sam, true), corList);
						samurai_list.Insert(0, sam);
					}
					break;
				
				case eItemCategory.Weapon:
					{
						cWeapon	wep = player.findWeapon(resitem.Count);
					
						cCoroutine.Pool(this.createWeaponThumb(wep, true), corList);
						weapon_list.Insert(0, wep);
					}
					break;
				
				default:
					{
						cItem	item	= ParamManager.Player.ItemList.find((eItemCategory)resitem.Category, resitem.ID);
						
						cCoroutine.Pool(this.createDefaultThumb(item, (int)resitem.Count), corList);
					}
					break;
				}
			}
			
			// wait for create all images
			while(cCoroutine.Run(corList))
			{
				// The pooled thumb coroutines are stepped together once per frame until
				// cCoroutine.Run reports that none are still running.
				yield return null;
			}
			
			// wait for initialize all images
			for(int i=0; i<len; i++)
			{
				// Indexes 0 to len-1 of m_Results, so one thumb per entry in res is expected. Each
				// thumb is shown at full scale once it reports initialized.
				aPrefabController	item	= (aPrefabController)this.m_Results[i];
				while(item.IsInitialize == false)
				{
					yield return null;
				}
				
				item.Object.transform.localScale	= Vector3.one;
				item.Show(0.0f);
			}
			
			// ボタンイベントを受け取る前に１フレーム状態を持ち越す必要がある
			yield return null;
			// The grid lays out its children only after every thumb is in place and one more frame
			// has passed.
			this.m_ResultGrid.Reposition();
			
			this.Show(0.0f);

			// wait for result
			while(this.IsPlaying == true)
			{
				yield return null;
			}

			// Once the panel's show has finished playing, quest-open handling runs, and then any
			// pending notice, before input is accepted.
			yield return cGameManager.StartCoroutine(this.GameManager.ParamManager.QuestOpenExec(this.ParentScene));
			if(this.GameManager.Notice.Check() == true)
			{
				yield return cGameManager.StartCoroutine(this.GameManager.Notice.Execute());
			}

			// Each pass waits one frame and then checks the detail taps before the OK and back
			// checks, so a tap on a thumb wins over a close on the same frame.
			while(true)
			{
				yield return null;
				
				// Item detail is tried before weapon detail because an item thumb fills both
				// fields, and it is shown over the result without hiding it.
				if(this.checkResultDetail() == true)
				{
					if(this.m_ResultDetailItem != null)
					{
						yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIItemDetail.ShowDetail(this.m_ResultDetailItem, this, eLayer.UI_Over, cPrefabControllerHomeUIItemDetail.eMode.Simple));
					}
					else if(this.m_ResultDetailWeapon != null)
					{
						// The screen is faded out first, and this panel and back are hidden, so
						// the full detail screen can take over.
						GenericUI.FadeOut(0.0f);
						while(GenericUI.IsFadePlaying == true)
						{
							yield return null;
						}
						
						back.Hide(0.0f);
						this.Hide(0.0f);
						
						// It gets the whole weapon list with the tapped weapon as the start, so
						// the detail screen can step through all the weapons won. The samurai
						// branch below works the same way with samurai_list.
						yield return cGameManager.StartCoroutine(cPrefabControllerCommonUIWeaponDetail.ExecuteUnitStatusDetailLooper(weapon_list, this.m_ResultDetailWeapon, this.ParentScene, null, false));
						
						back.Show(0.0f);
						this.Show(0.0f);
						
						GenericUI.FadeIn(0.0f);
					}
					else if(this.m_ResultDetailSamurai != null)
					{
						GenericUI.FadeOut(0.0f);
						while(GenericUI.IsFadePlaying == true)
						{
							yield return null;
						}
						
						back.Hide(0.0f);
						this.Hide(0.0f);
						
						yield return cGameManager.StartCoroutine(cPrefabControllerCommonUIUnitStatusDetail.ExecuteUnitStatusDetailLooper(samurai_list, this.m_ResultDetailSamurai, this.ParentScene, null, false));
						
						back.Show(0.0f);
						this.Show(0.0f);
						
						GenericUI.FadeIn(0.0f);
					}
				}
				else if(this.m_BtnResultOKPress == true || this.BackButton == true)
				{
					break;
				}
			}
			
			// close
			this.Hide(0.0f);
			// The thumbs are destroyed only once the hide has finished playing, so they stay
			// visible while the panel closes.
			while(this.IsPlaying == true)
			{
				yield return null;
			}
			
			for(int i=0; i<len; i++)
			{
				aPrefabController	item	= (aPrefabController)this.m_Results[i];
				
				item.Destroy(true);
			}
			this.m_Results.Clear();
			this.m_Results				= null;
		}

		/// <summary>
		/// All three buffers are cleared first, so a frame with no tap returns false. When several
		/// thumbs are pressed, the last one in the list wins.
		/// </summary>
		private bool	checkResultDetail()
		{
			this.m_ResultDetailSamurai	= null;
			this.m_ResultDetailItem		= null;
			this.m_ResultDetailWeapon	= null;
			for(int i=0; i<this.m_Results.Count; i++)
			{
				// The thumb's own kind tells it apart: m_Results holds the thumbs in the order
				// their loads finished, not the order of m_ParentScene.Result.
				if(this.m_Results[i] is cPrefabControllerCommonSamuraiThumb)
				{
					cPrefabControllerCommonSamuraiThumb	thumb		= (cPrefabControllerCommonSamuraiThumb)this.m_Results[i];
				
					// A samurai thumb counts when it is pressed or held, but an item thumb counts
					// only when pressed.
					if(thumb.Press || thumb.Hold)
					{
						this.m_ResultDetailSamurai	= thumb.Samurai;
					}
				}
				else
				{
					cPrefabControllerCommonItemThumb	thumb		= (cPrefabControllerCommonItemThumb)this.m_Results[i];
				
					// Both fields are copied from the thumb; ExecuteResult then uses whichever one
					// is non-null, trying Item before Weapon.
					if(thumb.Press)
					{
						this.m_ResultDetailWeapon	= thumb.Weapon;
						this.m_ResultDetailItem		= thumb.Item;
					}
				}
			}

			// Returns true if a thumb was tapped this frame; the non-null buffer tells
			// ExecuteResult which detail screen to open.
			return (this.m_ResultDetailSamurai != null)
				|| (this.m_ResultDetailWeapon != null)
				|| (this.m_ResultDetailItem != null);
		}

		// confirm command
		public IEnumerator	ExecuteConfirm(int count, cGachaParam para, bool single, int betnum)
		{
			// betnum is the cost shown and compared with the balance; para.Bet chooses which
			// balance and icon are used.
			CSTransform.SetSafeActive(m_ConfirmDlg, true);
			CSTransform.SetSafeActive(m_ResultDlg,  false);
			this.SetDepth(DEPTH_CONFIRM);
			
			cPlayer	player	= this.GameManager.ParamManager.Player;
			
			// Indexed directly by the integer value of para.Bet, so that value must fall within
			// the five entries.
			string[]	beticn			= new string[]{null, "co_i_moneystone", "co_i_gatya_p", "ic_gc_ticket" ,null};
			
			int			bet				= (int)para.Bet;
			int			remain	= 0;
			
			string srcname = null;
			// For a bet type not listed, remain is zero and the source name is empty, so any
			// positive cost takes the shortage path.
			switch(para.Bet)
			{
				case eGachaBet.Gem:		
	                remain = player.Gem;
					srcname = Text.Get("CommonItmCate14");
					
					break;
				case eGachaBet.Point:	
	                remain = player.GachaPoint;
					srcname = Text.Get("CommonItmCate15");
					break;
					
				case eGachaBet.Ticket:		
					// The name comes from the gacha ticket data, and the count is the number of
					// that ticket the player holds.
					srcname = GetTicketName(para.Ticket);
	                remain = GetTicketCount(para.Ticket);
					break;
					
				default:
	                remain = 0;
					srcname = string.Empty;
		    		break;
			}
		    
		    // The "#,0" format groups thousands and drops decimals; for example, 12345 becomes
		    // "12,345" under a comma-grouping culture.
		    this.m_ConfirmInfo.text = string.Format(Text.Get("HomeGachaConfirm"), betnum, srcname);
		    this.m_ConfirmCost.text = string.Format("{0:#,0}", betnum);
		    
		    // With a Gem bet, remain 50 and betnum 100, the Buy button replaces OK and the panel
		    // stays enabled. A Point bet with the same numbers shows the disabled group instead.
		    if(remain < betnum)
		    {
				if(para.Bet == eGachaBet.Gem)
				{
					CSTransform.SetSafeActive(m_BtnConfirmOKDisp, false);
					CSTransform.SetSafeActive(m_BtnConfirmBuyDisp, true);

					CSTransform.SetSafeActive(m_ConfirmGachaEnable, true);
					CSTransform.SetSafeActive(m_ConfirmGachaDisable, false);
				}
				else
				{
					CSTransform.SetSafeActive(m_ConfirmGachaEnable, false);
					CSTransform.SetSafeActive(m_ConfirmGachaDisable, true);
				}
				
		    	this.m_ConfirmRemain.text	= string.Format(Text.Get("CommonMoneyNumFormatShortage"), remain);
				this.m_ConfirmWarning.text	= string.Format(Text.Get("HomeGachaShort"), srcname);
		    }
		    else
		    {
				CSTransform.SetSafeActive(m_BtnConfirmOKDisp, true);
				CSTransform.SetSafeActive(m_BtnConfirmBuyDisp, false);

				CSTransform.SetSafeActive(this.m_ConfirmGachaEnable, true);
				CSTransform.SetSafeActive(this.m_ConfirmGachaDisable, false);

		    	this.m_ConfirmRemain.text	= string.Format("{0:#,0}", remain);
				this.m_ConfirmWarning.text	= string.Empty;
		    }
		    
		    // The cost and the remaining balance always share the same icon.
		    this.m_ConfirmCostIcon.spriteName	= this.m_ConfirmRemainIcon.spriteName = beticn[bet];
		    
			// open
			this.Show(0.0f);

			// button
			this.m_OK	= this.m_Buy	= false;

			// Each pass waits a frame so that Update can refresh the press flags before they are
			// read.
			while(true)
			{
				yield return null;

				// This test uses the same remain < betnum condition that chose the layout above,
				// so only the buttons that are shown can end the loop.
				if(remain < betnum)
				{
					if(para.Bet == eGachaBet.Gem)
					{
				// check button
						if(this.m_BtnConfirmBuyPress == true)
					{
						this.m_Buy	= true;
						break;
					}
						// Cancel or back closes the dialog with both OK and Buy still false.
						if(this.m_BtnConfirmCancelPress == true || this.BackButton == true)
						{
							break;
						}
					}
					else
					{
						// A non-gem shortage can only be closed, so m_OK and m_Buy both stay
						// false.
						if(this.m_BtnConfirmClosePress == true || this.BackButton == true)
						{
							break;
						}
					}
				}
				else
				{
					// This is the only exit that sets m_OK, and it is reached only when the
					// balance covers the cost.
					if(this.m_BtnConfirmOKPress == true)
					{
						this.m_OK	= true;
						break;
					}
					else if(this.m_BtnConfirmCancelPress == true || this.BackButton == true)
					{
						break;
					}
				}
			}
			
			// close
			this.Hide(0.0f);
			// The coroutine returns only after the hide animation has finished, so the caller can
			// read OK and Buy straight away.
			while(this.IsPlaying == true)
			{
				yield return null;
			}
		}
		/// <summary>
		/// The ticket's display name comes from the parameter manager's ticket data.
		/// </summary>
		private string		GetTicketName(eGachaTicket ticket)
		{
			cGachaTicketData	gacha_ticket	= this.GameManager.ParamManager.getGachaTicketData(ticket);
			
			return gacha_ticket.Name;
		}
		/// <summary>
		/// Returns 0 when the player holds no item of this ticket type, so the confirm panel then
		/// treats the bet as unaffordable.
		/// </summary>
		private int			GetTicketCount(eGachaTicket ticket)
		{
			cItem	item	= this.GameManager.ParamManager.Player.ItemList.find(ticket);
			
			if(item != null)
			{
				return item.Count;
			}
			
			return 0;
		}
	}				
}
