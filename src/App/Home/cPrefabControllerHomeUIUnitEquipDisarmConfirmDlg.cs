/*
 * Shows a Yes/No confirmation dialog with two samurai side by side and reports the player's answer
 * through a callback. ExecConfirm runs the whole sequence. Create loads the dialog prefab and
 * builds the two thumbnails, and Execute shows the dialog and waits until a button sets m_Exit.
 * The answer is then read from Confirm, and the dialog is destroyed once its animation stops.
 * Update only polls buttons after initialization and while no animation is playing.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 装備解除確認ダイアログ制御
	/// </summary>
	public class cPrefabControllerHomeUIUnitEquipDisarmConfirmDlg : aPrefabController
	{
		/// <summary>
		/// 処理が終了した際に呼ばれるcallback関数の型定義.
		/// </summary>
		/// <param name="ret">報告事項.</param>
		public delegate void dReturn( bool ret );

		private cSamurai		m_Samurai = null;
		private cSamurai		m_SamuraiOld = null;

		private cMbUIControlIndexer				m_Indexer		= null;
		private UILabel							m_Name1			= null;
		private UILabel							m_Name2			= null;
		private cMbUIControlButton				m_BtnNo			= null;
		private cMbUIControlButton				m_BtnYes		= null;

		private bool							m_confirm		= false;

		private GameObject[]					m_Thumb			= new GameObject[2];
		private cPrefabControllerCommonSamuraiThumb[]
												m_SamuraiThumb	= new cPrefabControllerCommonSamuraiThumb[2];

		private bool							m_Exit			= false;
		private bool							m_Destroy		= false;

		public cPrefabControllerHomeUIUnitEquipDisarmConfirmDlg( aSceneController parentScene )
			: base( parentScene )
		{
		}

		public override void Awake()
		{
			m_Indexer		= Object.GetComponent<cMbUIControlIndexer>();
			m_Name1			= m_Indexer.getComponent<UILabel>("Name1");
			m_Name2			= m_Indexer.getComponent<UILabel>("Name2");
			m_BtnNo			= m_Indexer.getComponent<cMbUIControlButton>("BtnNo");
			m_BtnYes		= m_Indexer.getComponent<cMbUIControlButton>("BtnYes");

			m_Thumb[0] = m_Indexer.getGameObject("Thumb1");
			m_Thumb[1] = m_Indexer.getGameObject("Thumb2");

			m_Exit = false;
			
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			if( !IsInitialize ) return;
			if( IsPlaying ) return;
			checkButton();
		}

		/// <summary>
        /// ボタン押下チェック
		/// </summary>
		private void checkButton()
		{
	        if( !IsInitialize || !IsShow || IsPlaying ) { return; } 

			// The No button and the back button both cancel. Yes is checked afterwards, so if both
			// release in the same frame, Yes wins.
			if( ( m_BtnNo.State == eBtnState.Release ) || ( BackButton == true ) ) {
				m_Exit = true;
				m_confirm = false;
			}
			if( m_BtnYes.State == eBtnState.Release ) { 
				m_Exit = true;
				m_confirm = true;
			}
        }

		public IEnumerator Create( cSamurai sam , cSamurai old )
		{
			m_Samurai = sam;
			m_SamuraiOld = old;
			
			cResourceManager	rm		= ParentScene.ResourceManager;
			cAssetBundle		ab		= null;


			// 確認ダイアログ.
			ab = rm.Load( "UI/Home/UIUnitEquipDisarmConfirmDlg" );
			while( ab.IsLoading ) { yield return null; }
			rm.InstantiatePrefabUI( ab.Object , this , eLayer.UI_Over );
			ab.Unload( false);
			
			// Each thumbnail is created in turn and parented under its Thumb1 or Thumb2
			// placeholder. Its position is reset to zero and its scale to one so that it fits the
			// placeholder.
			for( int i = 0; i < 2; i++ ) {
				m_SamuraiThumb[i] = new cPrefabControllerCommonSamuraiThumb( ParentScene );
				yield return cGameManager.StartCoroutine( m_SamuraiThumb[i].create( eLayer.UI , 1.0f ) );
				GameObject gg = m_SamuraiThumb[i].Object;
				CSTransform.SetParent( gg, m_Thumb[i] );
				gg.transform.localPosition = Vector3.zero;
				gg.transform.localScale = Vector3.one;
			}
			
			// Slot 0 and Name1 show the second argument (old); slot 1 and Name2 show the first
			// (sam).
			m_SamuraiThumb[0].setSamurai( m_SamuraiOld , eSamuraiThumbType.Full );
			m_SamuraiThumb[0].setButtonMode( eBtnInputMode.NoInput );
			yield return cGameManager.StartCoroutine( m_SamuraiThumb[0].loadAtlas() );

			m_SamuraiThumb[1].setSamurai( m_Samurai , eSamuraiThumbType.Full );
			m_SamuraiThumb[1].setButtonMode( eBtnInputMode.NoInput );
			yield return cGameManager.StartCoroutine( m_SamuraiThumb[1].loadAtlas() );

			// OnDestroy sets m_Destroy through ReleaseObject. If it ran while this coroutine was
			// yielding, the thumbnails are released instead of shown. Running ReleaseObject a
			// second time does nothing, because the entries are already null.
			if( m_Destroy ) {
				ReleaseObject();
			}
			else {
				// １フレ待ってから自動的に初期化完了状態にして
				// あげないとボタンのチェックが間に合わない...
				yield return null;
				Apply();
			}
		}
		
		/// <summary>
		/// Nulls every slot after destroying it, so repeated calls skip the slots that are already
		/// cleared.
		/// </summary>
		private void ReleaseObject()
		{
			// サムネイル.
			for( int an=0; an < m_SamuraiThumb.Length; an++ ) {
				if( m_SamuraiThumb[an] != null ) {
					m_SamuraiThumb[an].Destroy();
				}
				m_SamuraiThumb[an] = null;
			}
			
			m_Destroy = true;
		}
		public override void OnDestroy()
		{
			ReleaseObject();
		}


		public IEnumerator Execute()
		{
			// Cleared before waiting so that a stale exit flag cannot end the loop early.
			m_Exit = false;
			while( !IsInitialize ) { yield return null; }

			Show();

			while(true) {
				if( m_Exit )
					break;

				yield return null;
			}
			Hide();
		}

		private void Apply()
		{
			// 初期化が完了するまで待機
			foreach( cPrefabControllerCommonSamuraiThumb thumb in m_SamuraiThumb ) {
				// If any thumbnail has not finished initializing, this returns without setting the
				// names or showing anything.
				if( thumb.IsInitialize == false )
					return;
			}


			m_Name1.text = m_SamuraiOld.Name;
			m_Name2.text = m_Samurai.Name;

			CSTransform.SetSafeActive( Object , true );
			// サムネイル.
			foreach( cPrefabControllerCommonSamuraiThumb thumb in m_SamuraiThumb ) {
				thumb.Show();
			}
		}


		public bool Confirm { 
			get { return m_confirm; }
		}
		public static IEnumerator ExecConfirm( aSceneController Parent, cSamurai sam, cSamurai samOwn ,dReturn proc)
		{
			bool		ret		= false;
	        cPrefabControllerHomeUIUnitEquipDisarmConfirmDlg Dialog	= new cPrefabControllerHomeUIUnitEquipDisarmConfirmDlg( Parent );
			yield return cGameManager.StartCoroutine(Dialog.Create( sam , samOwn ) );
			while( !Dialog.IsInitialize ) { yield return null; }

			yield return cGameManager.StartCoroutine(Dialog.Execute());

			ret = Dialog.Confirm;
			
			// Waits for the hide animation started by Execute to finish, so that Destroy does not
			// cut it off. Only then is the callback invoked.
			while( Dialog.IsPlaying ) { yield return null; }
			Dialog.Destroy();
			proc(ret);
		}

	}
	
} // namespace
