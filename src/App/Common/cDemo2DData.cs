/*
 * Loads a 2D demo script, a flat sequence of binary-encoded commands, into an ordered list and
 * keeps a cursor into it for playback. load is a coroutine that waits for the asset read and then
 * decodes commands until end of file; setBinary does the same at once from a byte array. Both
 * reset the cursor and list first and finish with checkFade. During playback the caller reads
 * Command, then advances with gotoNext or jumps with gotoLabel, which moves the cursor onto the
 * matching Label command.
 */
using UnityEngine;
using System.Collections;

namespace Samurai.App.Common
{
	// データ
	public class cDemo2DData
	{
		private int m_ID;
		private ArrayList m_CommandList;	// コマンドリスト
		private int m_Index;				// インデックス
		/// <summary>
		/// Set by checkFade when a FadeIn comes before any FadeOut.
		/// </summary>
		private bool m_FadeUsing;
		
		// コンストラクタ
		public cDemo2DData()
		{
			m_CommandList = new ArrayList();
		}

		/// <summary>
		/// コマンドリスト.
		/// </summary>
		public ArrayList CommandList
		{
			get { return m_CommandList; }
		}

		public System.Collections.IEnumerator load( int id )
		{
			m_Index = 0;
			m_CommandList.Clear();
			
			// The path uses a four-digit, zero-padded id, so id 12 gives Demo2D/dm0012.
			string filename = "Demo2D" + "/dm" + string.Format( "{0:0000}", id );

			cBinaryReader Reader = new cBinaryReader();
			Reader.loadAndOpen( filename );

			// Yields one frame at a time until the reader finishes loading.
			while( Reader.IsLoading )
			{
				yield return null;
			}
			
			if( Reader.IsOpen )
			{
				// ヘッダ
				m_ID = id;
				// インデックス
				while( !Reader.IsEndOfFile ){
					loadCommand( Reader );
				}
			}
			else
			{
				// A file that could not be opened leaves an empty command list and ID 0.
				m_ID = 0;
			}
			
			Reader.unload();
			Reader = null;
			
			checkFade();

			yield return null;
		}

		public void loadCommand( cBinaryReader reader )
		{
			// Each record starts with a ushort command ID. The case it matches fixes how many
			// arguments follow and whether each is a short or a string, in order, so this table
			// must match the file layout exactly.
			eDemo2DCommand cmd = (eDemo2DCommand)reader.getUShort();
			cDemo2DCommand c = null;

			switch( cmd )
			{
				// 引数0
			case eDemo2DCommand.Exit:
			case eDemo2DCommand.BgmStop:
			case eDemo2DCommand.WaitCommandAll:
			case eDemo2DCommand.TextColorReset:
			case eDemo2DCommand.WaitApp:
				c = new cDemo2DCommand( cmd, 0 );
				break;

				// 引数1
			case eDemo2DCommand.FadeIn:
			case eDemo2DCommand.FadeOut:
			case eDemo2DCommand.WhiteIn:
			case eDemo2DCommand.WhiteOut:
			case eDemo2DCommand.Wait:
			case eDemo2DCommand.BgSet:
			case eDemo2DCommand.Goto:
			case eDemo2DCommand.PictureOff:
			case eDemo2DCommand.TextColorSet:
			case eDemo2DCommand.TextPrintSpeed:
			case eDemo2DCommand.WaitTap:
			case eDemo2DCommand.CallApp:
			case eDemo2DCommand.Label:
				c = new cDemo2DCommand( cmd, 1 );
				c.setNumber( 0, reader.getShort() );
				break;
				
				// 引数2
			case eDemo2DCommand.PictureOn:
			case eDemo2DCommand.BgChange:
			case eDemo2DCommand.CharaRemove:
				c = new cDemo2DCommand( cmd, 2 );
				c.setNumber( 0, reader.getShort() );
				c.setNumber( 1, reader.getShort() );
				break;
				
				// 引数1(テキスト)
			case eDemo2DCommand.Print:
			case eDemo2DCommand.SePlay:
			case eDemo2DCommand.BgmPlay:
			case eDemo2DCommand.JinglePlay:
			case eDemo2DCommand.SoundDataLoad:
			case eDemo2DCommand.SoundDataRelease:
			case eDemo2DCommand.VoicePlay:
			case eDemo2DCommand.SoundStop:
			case eDemo2DCommand.SoundDataReleaseDirect:
				c = new cDemo2DCommand( cmd, 1 );
				c.setString( 0, reader.getString() );
				break;
				
				// 引数2+選択肢2(テキスト)
			case eDemo2DCommand.Select2:
				// Arguments alternate: text at 0 and 2, numbers at 1 and 3.
				c = new cDemo2DCommand( cmd, 4 );
				c.setString( 0, reader.getString() );
				c.setNumber( 1, reader.getShort() );
				c.setString( 2, reader.getString() );
				c.setNumber( 3, reader.getShort() );
				break;
				
				// 引数3
			case eDemo2DCommand.BgWipe:
			case eDemo2DCommand.BgFadeColor:
			case eDemo2DCommand.FgFadeColor:
			case eDemo2DCommand.CharaEntry:
			case eDemo2DCommand.CharaJump:
			case eDemo2DCommand.CharaFace:
				c = new cDemo2DCommand( cmd, 3 );
				c.setNumber( 0, reader.getShort() );
				c.setNumber( 1, reader.getShort() );
				c.setNumber( 2, reader.getShort() );
				break;
				
				// 引数4
			case eDemo2DCommand.CharaMove:
			case eDemo2DCommand.CharaShade:
			case eDemo2DCommand.CharaScale:
			case eDemo2DCommand.CharaEntryEx:
				c = new cDemo2DCommand( cmd, 4 );
				c.setNumber( 0, reader.getShort() );
				c.setNumber( 1, reader.getShort() );
				c.setNumber( 2, reader.getShort() );
				c.setNumber( 3, reader.getShort() );
				break;
				
				// 引数2+テキスト2
			case eDemo2DCommand.CharaTalk:
				c = new cDemo2DCommand( cmd, 4 );
				c.setNumber( 0, reader.getShort() );
				c.setNumber( 1, reader.getShort() );
				c.setString( 2, reader.getString() );
				c.setString( 3, reader.getString() );
				break;
				
				// 引数5
			case eDemo2DCommand.CharaShake:
			case eDemo2DCommand.CharaEmotion:
			case eDemo2DCommand.CharaAdjust:
				c = new cDemo2DCommand( cmd, 5 );
				c.setNumber( 0, reader.getShort() );
				c.setNumber( 1, reader.getShort() );
				c.setNumber( 2, reader.getShort() );
				c.setNumber( 3, reader.getShort() );
				c.setNumber( 4, reader.getShort() );
				break;
				
				// 引数2(テキスト)
			case eDemo2DCommand.SePlayDirect:
			case eDemo2DCommand.BgmPlayDirect:
			case eDemo2DCommand.JinglePlayDirect:
			case eDemo2DCommand.VoicePlayDirect:
			case eDemo2DCommand.SoundStopDirect:
				c = new cDemo2DCommand( cmd, 2 );
				c.setString( 0, reader.getString() );
				c.setString( 1, reader.getString() );
				break;
				
				// エフェクト
			case eDemo2DCommand.EffectPlay:
				c = new cDemo2DCommand( cmd, 3 );
				c.setString( 0, reader.getString() );
				c.setNumber( 1, reader.getShort() );
				c.setNumber( 2, reader.getShort() );
				break;
				
			default:
				// An unknown ID is logged and produces no command.
				Debug.LogError( "Bad Command." );
				break;
			}
			
			if( c != null )
			{
				m_CommandList.Add( c );
			}
		}

		/// <summary>
		/// ローカルデータでコマンドをセットアップしたり(主にテストプレイに使います)
		/// </summary>
		public void setBinary( int id, byte[] data )
		{
			// Same decoding as load, but synchronous and from memory, with no failure branch: ID
			// is set before anything is read.
			m_Index = 0;
			m_CommandList.Clear();
			
			// ヘッダ
			m_ID = id;
			
			cBinaryStreamer reader = new cBinaryStreamer();
			reader.open( data );
			
			// インデックス
			while( !reader.IsEndOfFile ){
				loadCommand( reader );
			}
			// ここで戻さないとバグる
			reader.close();
			reader = null;
			
			checkFade();
		}

		/// <summary>
		/// ラベルを検索.
		/// </summary>
		public int searchLabel( int label )
		{
			// A negative label, or one that is not found, yields the current index, so playback
			// goes on without a jump.
			if( label >= 0 )
			{
				// Linear scan for a Label command whose first number equals label; if labels
				// repeat, the first one wins.
				for( int i = 0; i < Count; i++ )
				{
					cDemo2DCommand Cmd = (cDemo2DCommand)m_CommandList[i];
					if( Cmd.ID == eDemo2DCommand.Label && Cmd.getNumber
					   ( 0 ) == label )
					{
						return i;
					}
				}

				// 見つからない場合、現在の位置にジャンプで処理.
				Debug.LogWarning( "Bad Label." );
			}
			
			// 見つからなければそのまま進行
			return m_Index;
		}
		
		/// <summary>
		/// ラベルをジャンプ.
		/// </summary>
		public void gotoLabel( int label )
		{
			// The cursor lands on the Label command itself, not on the command after it.
			m_Index = searchLabel( label );
		}
		
		/// <summary>
		/// 次に.
		/// </summary>
		public void gotoNext()
		{
			m_Index++;
		}

		// カレント
		public cDemo2DCommand Command
		{
			// Null once the cursor is past the last command, which marks the end of the script.
			get { return ( m_Index >= Count ) ? null : (cDemo2DCommand)m_CommandList[m_Index]; }
		}

		// カレント
		public cDemo2DCommand getCommand( int index )
		{
			return ( index >= Count ) ? null : (cDemo2DCommand)m_CommandList[index];
		}

		// コマンド数を取得
		public int Count
		{
			get { return m_CommandList.Count; }
		}

		// ID
		public int ID
		{
			get { return m_ID; }
		}

		/// <summary>
		/// インデックス.
		/// </summary>
		public int Index
		{
			get { return m_Index; }
		}
		
		/// <summary>
		/// フェード使ってるかどうか.
		/// </summary>
		public bool FadeUsing
		{
			get { return m_FadeUsing; }
		}
		
		private void checkFade()
		{
			// Only the first fade command decides: a FadeOut found first stops the search and
			// leaves the flag unchanged.
			foreach( cDemo2DCommand c in m_CommandList )
			{
				// フェードアウトが来たらそれを抜けた。.
				if( c.ID == eDemo2DCommand.FadeOut )
				{
					break;
				}
				
				if( c.ID == eDemo2DCommand.FadeIn )
				{
					m_FadeUsing = true;
					break;
				}
			}
		}
	}
}
