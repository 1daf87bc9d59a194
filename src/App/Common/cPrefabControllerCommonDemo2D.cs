/*
 * Callers run Create to instantiate the prefab, then Load to read the script data, then Execute,
 * which waits until Start has marked the controller initialized. Awake looks up the child widgets
 * and attaches the BG controller, ActorMax actor slots and the log controller to existing
 * children; OnDestroy destroys those same sub-controllers. Update only sets the skip flag and
 * opens the log. Execute checks m_Skip at each loop pass and inside its wait loops, so a skip ends
 * waiting and stops before the next command.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common
{
	/// <summary>
	/// 2Dデモ (会話劇) の再生. Load で "Demo2D/dmNNNN" を読み、Execute がコマンドを順に実行する.
	/// 文章 (Print) はタップ待ち (WaitTap) まで出し続け、Wait は秒数待ち、Goto はラベルへ飛び、
	/// Exit かコマンドの終わりで終わる. スキップボタンで最後まで飛ばせる.
	/// 背景 (Bg*) は子 "BG"、キャラ (Chara*: キャラ種別, ID, ...) は子 "Actor0".. の空き枠が演じ
	/// (WaitCommandAll はその動きの終わりを待つ)、
	/// 台詞 (Print, CharaTalk) は子 "Log" のログに残る (LogButton で開く).
	/// </summary>
	public class cPrefabControllerCommonDemo2D : aPrefabController
	{
		private const string PrefabPath = "UI/Common/UIDemo2D";
		/// <summary>
		/// This is the number of actor slots, and Awake looks for children named Actor0 through
		/// Actor3.
		/// </summary>
		private const int ActorMax = 4;

		private bool				m_Fade;
		private bool				m_Skipable;
		private cDemo2DData			m_Data = new cDemo2DData();
		private cMbUIControlButton	m_SkipButton;
		private UILabel				m_Text;
		/// <summary>
		/// Update sets this when the skip button is released, and nothing shown clears it, so one
		/// press ends this controller's run.
		/// </summary>
		private bool				m_Skip;
		private cMbUIControlButton	m_LogButton;
		private cPrefabControllerCommonDemo2DBG		m_BG;
		private cPrefabControllerCommonDemo2DActor[]	m_Actor = new cPrefabControllerCommonDemo2DActor[ActorMax];
		private cPrefabControllerCommonDemo2DLog	m_Log;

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
					// The skip button is hidden when skipping is not allowed, and Update also
					// ignores it in that case.
					skip.SetActive( m_Skipable );
				}
				m_Text = indexer.getComponent<UILabel>( "Text" );
				m_LogButton = indexer.getComponent<cMbUIControlButton>( "LogButton" );

				cResourceManager rm = this.ParentScene.ResourceManager;
				m_BG = new cPrefabControllerCommonDemo2DBG( ParentScene );
				rm.AttachPrefabUI( indexer.getGameObject( "BG" ), m_BG );
				for ( int i = 0; i < ActorMax; i++ ) {
					m_Actor[i] = new cPrefabControllerCommonDemo2DActor( ParentScene );
					rm.AttachPrefabUI( indexer.getGameObject( "Actor" + i ), m_Actor[i] );
				}
				m_Log = new cPrefabControllerCommonDemo2DLog( ParentScene );
				rm.AttachPrefabUI( indexer.getGameObject( "Log" ), m_Log );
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
			if ( m_LogButton != null && m_LogButton.State == eBtnState.Release && m_Log != null ) {
				m_Log.Show( 0.0f );
				m_Log.Reset();
				m_Log.ResetScrollValue();
			}
		}

		public override void OnDestroy()
		{
			if ( m_BG != null ) m_BG.Destroy( true );
			foreach ( cPrefabControllerCommonDemo2DActor actor in m_Actor ) {
				if ( actor != null ) actor.Destroy( true );
			}
			if ( m_Log != null ) m_Log.Destroy( true );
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

			// Each pass runs the current command and then advances with gotoNext; a null command
			// or Exit ends the run.
			while ( !m_Skip ) {
				cDemo2DCommand command = m_Data.Command;
				if ( command == null || command.ID == eDemo2DCommand.Exit ) break;
				switch ( command.ID ) {
				case eDemo2DCommand.Goto:
					// continue skips gotoNext, so the command at the label runs next instead of
					// the one after it.
					m_Data.gotoLabel( command.getNumber( 0 ) );
					continue;
				case eDemo2DCommand.Print:
					if ( m_Text != null ) {
						m_Text.text = command.getString( 0 );
					}
					// Print does not wait by itself: it shows the text, adds a log line with an
					// empty name and moves on.
					yield return cGameManager.StartCoroutine( AddLog( string.Empty, command.getString( 0 ) ) );
					break;
				case eDemo2DCommand.BgSet:
					yield return cGameManager.StartCoroutine( m_BG.Set( command.getNumber( 0 ) ) );
					break;
				case eDemo2DCommand.BgChange:
					yield return cGameManager.StartCoroutine( m_BG.Change( command.getNumber( 0 ), command.getFloatNumber( 1 ) ) );
					break;
				case eDemo2DCommand.CharaEntry:
					{
						// FindActor(null) returns the first slot whose Enabled is true; if there
						// is none, the entry is skipped.
						cPrefabControllerCommonDemo2DActor actor = FindActor( null );
						if ( actor != null ) {
							yield return cGameManager.StartCoroutine( actor.Entry( (eDemo2DCharacter)command.getNumber( 0 ), command.getNumber( 1 ), (eDemo2DFace)command.getNumber( 2 ) ) );
						}
					}
					break;
				case eDemo2DCommand.CharaRemove:
					{
						cPrefabControllerCommonDemo2DActor actor = FindActor( command );
						if ( actor != null ) {
							yield return cGameManager.StartCoroutine( actor.Remove() );
						}
					}
					break;
				case eDemo2DCommand.CharaMove:
				case eDemo2DCommand.CharaJump:
				case eDemo2DCommand.CharaShake:
				case eDemo2DCommand.CharaShade:
				case eDemo2DCommand.CharaScale:
				case eDemo2DCommand.CharaEmotion:
				case eDemo2DCommand.CharaAdjust:
					// These motions start without waiting, and a later WaitCommandAll waits until
					// every slot reports CheckStay; if no slot matches the character, PlayActor
					// does nothing.
					PlayActor( FindActor( command ), command );
					break;
				case eDemo2DCommand.WaitCommandAll:
					// A skip ends the wait at once, even while actors are still moving.
					while ( !m_Skip && System.Array.Exists( m_Actor, a => !a.CheckStay() ) ) {
						yield return null;
					}
					break;
				case eDemo2DCommand.CharaTalk:
					foreach ( cPrefabControllerCommonDemo2DActor actor in m_Actor ) {
						// Every occupied slot (ID not 0) is shaded unless it matches the speaker
						// in arguments 0 and 1. Argument 2 is the name written to the log, and
						// argument 3 is the line.
						if ( actor.ID != 0 ) actor.TalkShade( !actor.CheckMatch( (eDemo2DCharacter)command.getNumber( 0 ), command.getNumber( 1 ) ) );
					}
					if ( m_Text != null ) {
						m_Text.text = command.getString( 3 );
					}
					yield return cGameManager.StartCoroutine( AddLog( command.getString( 2 ), command.getString( 3 ) ) );
					break;
				case eDemo2DCommand.Wait:
					{
						float time = command.getFloatNumber( 0 );
						// Counts down by frame time, so a 1.5 second wait at about 60 frames per
						// second lasts about 90 frames; a zero or negative time does not wait at
						// all.
						while ( time > 0.0f && !m_Skip ) {
							yield return null;
							time -= Time.deltaTime;
						}
					}
					break;
				case eDemo2DCommand.WaitTap:
					// The first yield lets the current frame pass, so a click in the frame that
					// showed the text does not count as the tap.
					yield return null;
					while ( !m_Skip && !Input.GetMouseButtonDown( 0 ) ) {
						yield return null;
					}
					break;
				}
				m_Data.gotoNext();
			}

			if ( m_Fade ) {
				// Fade out and hide run after a skip too, because a skip leaves the loop the same
				// way.
				GenericUI.FadeOut( 0.0f );
				while ( GenericUI.IsFadePlaying ) yield return null;
			}
			Hide( 0.0f );
			while ( IsPlaying ) yield return null;
		}

		/// <summary>
		/// コマンドのキャラ (引数 0: 種別, 1: ID) を演じている枠. command が null なら空き枠.
		/// </summary>
		private cPrefabControllerCommonDemo2DActor FindActor( cDemo2DCommand command )
		{
			foreach ( cPrefabControllerCommonDemo2DActor actor in m_Actor ) {
				// With a null command the test is actor.Enabled. Otherwise CheckMatch compares the
				// character kind in argument 0 and the ID in argument 1, and the first match wins.
				if ( command == null ? actor.Enabled : actor.CheckMatch( (eDemo2DCharacter)command.getNumber( 0 ), command.getNumber( 1 ) ) ) {
					return actor;
				}
			}
			return null;
		}

		/// <summary>
		/// キャラの動き (引数 2 から: 位置・幅は数, 時間・割合・周期は 1/100).
		/// </summary>
		private void PlayActor( cPrefabControllerCommonDemo2DActor actor, cDemo2DCommand command )
		{
			if ( actor == null ) return;
			switch ( command.ID ) {
			case eDemo2DCommand.CharaMove:		actor.Move( command.getNumber( 2 ), command.getFloatNumber( 3 ) ); break;
			case eDemo2DCommand.CharaJump:		actor.Jump( command.getFloatNumber( 2 ) ); break;
			case eDemo2DCommand.CharaShake:		actor.Shake( command.getNumber( 2 ), command.getFloatNumber( 3 ), command.getFloatNumber( 4 ) ); break;
			case eDemo2DCommand.CharaShade:		actor.Shade( command.getFloatNumber( 2 ), command.getFloatNumber( 3 ) ); break;
			case eDemo2DCommand.CharaScale:		actor.Scale( command.getFloatNumber( 2 ), command.getFloatNumber( 3 ) ); break;
			case eDemo2DCommand.CharaEmotion:	actor.PlayEmotion( (eDemo2DEmotion)command.getNumber( 2 ), command.getNumber( 3 ), command.getNumber( 4 ) ); break;
			case eDemo2DCommand.CharaAdjust:	actor.Adjust( command.getNumber( 2 ), command.getNumber( 3 ), command.getFloatNumber( 4 ) ); break;
			}
		}

		private IEnumerator AddLog( string name, string text )
		{
			// Each log line is a new prefab instance created on the UI_Over layer, then handed to
			// m_Log.Entry.
			cPrefabControllerCommonDemo2DLogOne one = new cPrefabControllerCommonDemo2DLogOne( ParentScene );
			yield return cGameManager.StartCoroutine( one.Create( name, text, eLayer.UI_Over ) );
			m_Log.Entry( one );
		}

		public cDemo2DData Data { get { return m_Data; } }
	}
}
