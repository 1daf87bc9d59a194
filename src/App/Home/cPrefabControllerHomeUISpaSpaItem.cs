/*
 * Drives one bath button in the spa. setSpa fills in the name and the price from ParamManager.Spa
 * and then refreshes the count. updateSpaCount shows the count against the capacity and switches
 * the button between Enable and TapBuzzer, depending on fullness and on the kunoichi set by
 * SetTargetKunoichi. Update records a press only while the button is enabled, so buzzer taps never
 * count.
 */
using UnityEngine;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 温泉の湯船一つのボタン: 湯船の名前, 入浴料 (無料・お金・石), 入っている数と定員, 入っている
	/// くノ一の名前. 定員いっぱいか, 入れるくノ一がすでに湯に入っていれば押せない.
	/// </summary>
	public class cPrefabControllerHomeUISpaSpaItem : aPrefabController
	{
		private cMbUIControlIndexer	m_Indexer;
		private cMbUIControlButton	m_Button;
		private eSpa				m_Spa = eSpa.None;
		private bool				m_IsFree;
		private List<cKunoichi>		m_Bathing = new List<cKunoichi>();
		private cKunoichi			m_Target;
		private bool				m_Press;

		public cPrefabControllerHomeUISpaSpaItem( aSceneController parentScene ) : base( parentScene ) {
		}

		public eSpa Spa {
			get { return m_Spa; }
		}

		public bool isPressSpa {
			get { return m_Press; }
		}

		/// <summary>湯船 spa のボタンにする (isFree: 無料の時間帯)</summary>
		public void setSpa( eSpa spa, bool isFree ) {
			m_Spa = spa;
			m_IsFree = isFree;
			cFacilitySpa facility = ParamManager.Spa;
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Name", delegate( UILabel lbl ) {
				lbl.text = cFacilitySpa.getName( spa );
			} );
			int stone = facility.getStoneCost( spa );
			// The price marks are chosen like this. With free time and stone cost 0, Free shows.
			// With no free time and stone cost 0, Money shows. With stone cost 5, Stone shows
			// along with "5", whatever isFree is.
			bool free = isFree && stone <= 0;
			CSTransform.SetSafeActive( m_Indexer.getGameObject( "Free" ), free );
			CSTransform.SetSafeActive( m_Indexer.getGameObject( "Money" ), !free && stone <= 0 );
			CSTransform.SetSafeActive( m_Indexer.getGameObject( "Stone" ), stone > 0 );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Cost", delegate( UILabel lbl ) {
				// The label shows the stone cost when it is positive, and the money cost
				// otherwise.
				lbl.text = ( stone > 0 ) ? stone.ToString() : facility.getCost( spa ).ToString();
			} );
			updateSpaCount();
		}

		public void ResetButton() {
			m_Press = false;
			if( m_Button != null ) {
				m_Button.Reset();
			}
		}

		public void clearKunoichiBathing() {
			m_Bathing.Clear();
			updateBathing();
		}

		public void registKunoichiBathing( cKunoichi kunoichi ) {
			// The same kunoichi is never listed twice.
			if( !m_Bathing.Contains( kunoichi ) ) {
				m_Bathing.Add( kunoichi );
			}
			updateBathing();
		}

		private void updateBathing() {
			// There are three fixed name slots. With two bathers, slots 1 and 2 show and slot 3 is
			// hidden, and bathers past the third are not shown.
			for( int i = 0; i < 3; i++ ) {
				string n = ( i + 1 ).ToString();
				bool exists = i < m_Bathing.Count;
				CSTransform.SetSafeActive( m_Indexer.getGameObject( "Kunoichi" + n ), exists );
				if( exists ) {
					cKunoichi k = m_Bathing[ i ];
					cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "KunoichiName" + n, delegate( UILabel lbl ) {
						lbl.text = k.Name;
					} );
				}
			}
		}

		/// <summary>入っている数と定員, 押せるか</summary>
		public void updateSpaCount() {
			cFacilitySpa facility = ParamManager.Spa;
			int count = facility.getCount( m_Spa );
			int capacity = facility.getCapacity( m_Spa );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Count", delegate( UILabel lbl ) {
				lbl.text = string.Format( "{0}/{1}", count, capacity );
			} );
			// The bath counts as full when count reaches capacity, for example 3/3.
			bool full = count >= capacity;
			CSTransform.SetSafeActive( m_Indexer.getGameObject( "Full" ), full );
			// The button can be pressed only if the bath is not full and there is either no target
			// or a target whose Spa is None, meaning she is not already bathing.
			bool enable = !full && ( m_Target == null || m_Target.Spa == eSpa.None );
			if( m_Button != null ) {
				m_Button.Mode = enable ? eBtnInputMode.Enable : eBtnInputMode.TapBuzzer;
			}
		}

		/// <summary>これから湯に入れるくノ一</summary>
		public void SetTargetKunoichi( cKunoichi kunoichi ) {
			m_Target = kunoichi;
			updateSpaCount();
		}

		public override void Awake() {
			m_Indexer	= this.Object.GetComponent<cMbUIControlIndexer>();
			m_Button	= m_Indexer.getUIController<cMbUIControlButton>( "Button" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}

		public override void Update() {
			if( !IsInitialize || IsPlaying ) {
				return;
			}
			// Requiring Enable mode means a tap on a full or blocked bath is not reported as a
			// press.
			m_Press = m_Button != null && m_Button.Mode == eBtnInputMode.Enable && m_Button.State == eBtnState.Release;
		}
	}
}
