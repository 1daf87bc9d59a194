/*
 * Shows the end-of-battle bonus: up to five treasure slots and a cure label. Awake looks up the
 * slots and widgets by indexer name, and Start hides every slot and its contents. Each
 * ShowTreasure call reveals one slot with money, cure, R or N contents and re-centres the row.
 * Execute shows the panel and waits until ClosePress is set or 1.2 seconds pass, then hides it.
 * Update recomputes ClosePress each frame while nothing is playing.
 */
namespace Samurai.App.Battle
{
	using System.Collections;
	using Samurai.UI;
	using GameObject = UnityEngine.GameObject;
	using WaitForSeconds = UnityEngine.WaitForSeconds;

	//-----------------------------------------------------------------------------
	/* バトル終了時のボーナスアイテム表示
	 */
	public class cPrefabControllerBattleUIBattleBonus : aPrefabController
	{
		private cMbUIControlIndexer		m_Indexer;
		private GameObject				m_TreasureParent;
		private cMbUIControlButton		m_ControlButton;
		private UILabel					m_LabelCure;
		private UIWidget				m_CureRoot;

		/// <summary> 閉じる </summary>
		private bool   m_ClosePress = false;

		/// <summary>
		/// Holds "Treasure0" to "Treasure4" in order. reposition scans this order from the end.
		/// </summary>
		private GameObject[] m_Treasure = new GameObject[5];

		public bool ClosePress	{ get { return m_ClosePress; } }

		public cPrefabControllerBattleUIBattleBonus(aSceneController parentScene) : base(parentScene)
		{
		}

		//-----------------------------------------------------------------------------
		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			
			for(int i=0; i<5; i++)
			{
				 m_Treasure[i] = m_Indexer.getGameObject(string.Format("Treasure{0}", i));
			}
			m_TreasureParent = m_Indexer.getGameObject("TreasureOffset");
			m_ControlButton  = m_Indexer.getComponent<cMbUIControlButton>("Btn_ok");
			m_LabelCure = m_Indexer.getComponent<UILabel>("CureValue");
			m_CureRoot = m_Indexer.getComponent<UIWidget>("Cure");
			ShowInit();
		}

		// 全部の宝箱オフ
		public void ClearAllTreasure()
		{
			// Hides each slot and all four of its content objects, so no earlier reveal stays
			// visible.
			for(int i=0; i<5; i++)
			{
				 // 完成品箱
				GameObject treasure = m_Treasure[i];
				if(treasure != null)
				{
					CSTransform.SetSafeActive(treasure, false);
				}
				// 素材（ｎ）　全部呼び終わって演出の終わりに呼ぶので・・
				GameObject material_n = m_Indexer.getGameObject(string.Format("Treasure_N_{0}", i));
				if(material_n != null)
				{
					CSTransform.SetSafeActive(material_n, false);
				}

				// 素材（Ｒ）　全部呼び終わって演出の終わりに呼ぶので・・
				GameObject material_r = m_Indexer.getGameObject(string.Format("Treasure_R_{0}", i));
				if(material_r != null)
				{
					CSTransform.SetSafeActive(material_r, false);
				}
				
				// 墨(M)　全部呼び終わって演出の終わりに呼ぶので・・
				GameObject material_m = m_Indexer.getGameObject(string.Format("Treasure_M_{0}", i));
				if(material_m != null)
				{
					CSTransform.SetSafeActive(material_m, false);
				}

				// 回復(C)
				GameObject material_c = m_Indexer.getGameObject(string.Format("Treasure_C_{0}", i));
				if(material_c != null)
				{
					CSTransform.SetSafeActive(material_c, false);
				}

			}
		}

		public override void Start()
		{
			ClearAllTreasure();
			InitializeEnd();
		}

		//-----------------------------------------------------------------------------
		// 宝箱をみせるよ
		public void ShowTreasure(int IndexReward , bool isRare,int Money,bool isCure)
		{
			// An index of 5 or more is ignored.
			if(IndexReward >= 5) {
				return;
			}
			
			GameObject treasure = m_Treasure[IndexReward];
			CSTransform.SetSafeActive(treasure, true);
			// A positive Money takes precedence over isCure and isRare. For example, Money 300
			// with isCure set shows only the money object, labelled "300".
			if( Money <= 0 ){
				if(isCure){
					GameObject material_C = m_Indexer.getGameObject(string.Format("Treasure_C_{0}", IndexReward));
					CSTransform.SetSafeActive(material_C, true);
				}else{
					string key = (!isRare) ? "Treasure_N_{0}" : "Treasure_R_{0}";
					GameObject material = m_Indexer.getGameObject(string.Format(key, IndexReward));
					CSTransform.SetSafeActive(material, true);
				}
			}else{
				GameObject material_money = m_Indexer.getGameObject(string.Format("Treasure_M_{0}", IndexReward));
				UILabel money_label = m_Indexer.getComponent<UILabel>(string.Format("Treasure_M_Label{0}", IndexReward));
				CSTransform.SetSafeActive(material_money, true);
				money_label.text = string.Format("{0}",Money);
			}
			// Re-centres the row after every reveal.
			this.reposition();
		}

		/// <summary>
		/// 宝箱のレイアウトを整える
		/// </summary>
		private void reposition()
		{
			// Finds the last active slot, scanning from the end, and takes its index plus one as
			// top_index. That value selects the row offset. Slots 0 and 1 active give top_index 2,
			// so x=58 and y=-45. With no active slot, or a last active slot of 4 or 5, the offset
			// is (0,0).
			int length = m_Treasure.Length;
			int top_index = 0;

			for(int i = 0; i < length; i++)
			{
				GameObject obj = m_Treasure[length - 1 - i];
				if( obj.activeSelf )
				{
					top_index = length - i;
					break;
				}
			}

			int offset_x = 116;
			int offset_y = 90;
			int x = 0, y = 0;
			switch(top_index)
			{
			case 1: x = offset_x; y = -(offset_y/2); break;
			case 2: x = offset_x/2; y = -(offset_y/2); break;
			case 3: x = 0; y = -(offset_y/2); break;
			default: x = 0; y = 0; break;
			}

			m_TreasureParent.transform.localPosition = new UnityEngine.Vector3(x, y, 0);
		}

		//-----------------------------------------------------------------------------
		// メインループ
		public IEnumerator Execute()
		{
			Show(0.0f);
			
			//庫が開く時の音
			SoundManager.PlaySE( "se033",false,string.Empty,string.Empty );
			
			yield return new WaitForSeconds(0.15f);
			float auto_close_time = 1.2f;
		    // Cleared before the wait. Update overwrites it on every frame in which nothing is
		    // playing.
		    m_ClosePress = false;
			while (true)
			{
				// Yields first, so the loop lasts at least one frame before it checks for a close.
				yield return null;
				auto_close_time -= UnityEngine.Time.deltaTime;
				if (ClosePress || auto_close_time <= 0 )
				{
					break;
				}
			}
			Hide(0.0f);

			// If an animation is still playing, this waits a single frame before the final delay.
			if( IsPlaying == true ){
				yield return null;
			}
			yield return new WaitForSeconds(0.15f);
		}

		public override void Update()
		{
			if(IsInitialize == false)
				return;

			if( IsPlaying == true )
				return;

			// True on the frame the OK button reads Release, or whenever BackButton is set.
			m_ClosePress = (m_ControlButton.State == eBtnState.Release || BackButton);
		}
		/// <summary>
		/// Hides the cure widget (alpha 0) unless HP or CP is positive. When both are positive the
		/// combined text is used, when only HP is positive the HP text, otherwise the CP text.
		/// Input (0,0) therefore sets the CP text, with 0, on a hidden widget.
		/// </summary>
		public void SetUpBattleBonusInfo(int cureHP, int cureMP)
		{
			bool isVIew = (cureHP > 0 || cureMP > 0);
			m_CureRoot.alpha = (isVIew) ? 1 : 0;
			if (cureHP > 0 && cureMP > 0)
			{
				m_LabelCure.text = string.Format(Samurai.Text.Get("BattleBonusCureHPCP"), cureHP, cureMP);
			}
			else if (cureHP > 0)
			{
				m_LabelCure.text = string.Format(Samurai.Text.Get("BattleBonusCureHP"), cureHP);
			}
			else
			{
				m_LabelCure.text = string.Format(Samurai.Text.Get("BattleBonusCureCP"), cureMP);
			}
		}

	}
}
