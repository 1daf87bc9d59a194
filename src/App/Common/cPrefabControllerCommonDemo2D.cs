using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common
{
	/// <summary>
	/// 2Dデモ (会話劇) の再生. Load で "Demo2D/dmNNNN" を読み、Execute がコマンドを順に実行する.
	/// 文章 (Print) はタップ待ち (WaitTap) まで出し続け、Wait は秒数待ち、Goto はラベルへ飛び、
	/// Exit かコマンドの終わりで終わる. スキップボタンで最後まで飛ばせる.
	/// </summary>
	public class cPrefabControllerCommonDemo2D : aPrefabController
	{
		private const string PrefabPath = "UI/Common/UIDemo2D";

		private bool				m_Fade;
		private bool				m_Skipable;
		private cDemo2DData			m_Data = new cDemo2DData();
		private cMbUIControlButton	m_SkipButton;
		private UILabel				m_Text;
		private bool				m_Skip;

		public cPrefabControllerCommonDemo2D( aSceneController parentScene, bool fade, bool skipable ) : base( parentScene )
		{
			m_Fade		= fade;
			m_Skipable	= skipable;
		}

		public IEnumerator Create()
		{
			cResourceManager rm = this.ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( PrefabPath, false );
			while ( ab.IsLoading ) yield return null;
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over );
			ab.Unload( false );
		}

		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			if ( indexer != null ) {
				GameObject skip = indexer.getGameObject( "SkipButton" );
				if ( skip != null ) {
					m_SkipButton = skip.GetComponent<cMbUIControlButton>();
					skip.SetActive( m_Skipable );
				}
				m_Text = indexer.getComponent<UILabel>( "Text" );
			}
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			if ( !IsInitialize ) return;
			if ( m_Skipable && m_SkipButton != null && m_SkipButton.State == eBtnState.Release ) {
				m_Skip = true;
			}
		}

		public IEnumerator Load( int id )
		{
			yield return cGameManager.StartCoroutine( m_Data.load( id ) );
		}

		public IEnumerator Execute()
		{
			while ( !IsInitialize ) yield return null;
			Show( 0.0f );
			if ( m_Fade ) {
				GenericUI.FadeIn();
				while ( GenericUI.IsFadePlaying ) yield return null;
			}

			while ( !m_Skip ) {
				cDemo2DCommand command = m_Data.Command;
				if ( command == null || command.ID == eDemo2DCommand.Exit ) break;
				switch ( command.ID ) {
				case eDemo2DCommand.Goto:
					m_Data.gotoLabel( command.getNumber( 0 ) );
					continue;
				case eDemo2DCommand.Print:
					if ( m_Text != null ) {
						m_Text.text = command.getString( 0 );
					}
					break;
				case eDemo2DCommand.Wait:
					{
						float time = command.getFloatNumber( 0 );
						while ( time > 0.0f && !m_Skip ) {
							yield return null;
							time -= Time.deltaTime;
						}
					}
					break;
				case eDemo2DCommand.WaitTap:
					yield return null;
					while ( !m_Skip && !Input.GetMouseButtonDown( 0 ) ) {
						yield return null;
					}
					break;
				}
				m_Data.gotoNext();
			}

			if ( m_Fade ) {
				GenericUI.FadeOut( 0.0f );
				while ( GenericUI.IsFadePlaying ) yield return null;
			}
			Hide( 0.0f );
			while ( IsPlaying ) yield return null;
		}

		public cDemo2DData Data { get { return m_Data; } }
	}
}
