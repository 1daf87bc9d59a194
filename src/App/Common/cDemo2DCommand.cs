/*
 * One decoded demo script command: an ID plus a fixed number of arguments, each holding either a
 * number or a text. The loader fills them by index with setNumber or setString, and playback reads
 * them back through typed getters.
 */
using UnityEngine;

namespace Samurai.App.Common
{
	// コマンド引数
	public struct sDemo2DArgument
	{
		public int Number;
		public string Text;
		
		public sDemo2DArgument( int num )
		{
			Number = num;
			// Only one of the two fields carries meaning; the other gets its default.
			Text = null;
		}
		public sDemo2DArgument( string txt )
		{
			Text = txt;
			Number = 0;
		}
	};
	
	// コマンド
	public class cDemo2DCommand
	{
		private eDemo2DCommand m_ID;
		private sDemo2DArgument[] m_Arg;
		
		public cDemo2DCommand( eDemo2DCommand id, int args )
		{
			m_ID = id;
			if( args > 0 )
			{
				// With zero arguments no array is created, so the accessors below need a command
				// made with args above 0.
				m_Arg = new sDemo2DArgument[args];
			}
		}
		
		// 番号を設定
		public void setNumber( int index, int number )
		{
			m_Arg[index] = new sDemo2DArgument( number );
		}
		
		// テキストを設定
		public void setString( int index, string text )
		{
			m_Arg[index] = new sDemo2DArgument( text );
		}
		
		// 番号を取得
		public int getNumber( int index )
		{
			return m_Arg[index].Number;
		}
		
		// 浮動小数点に
		public float getFloatNumber( int index )
		{
			// Scales the stored number by 0.01, so 150 becomes 1.5.
			return (float)m_Arg[index].Number * 0.01f;
		}
		
		// テキストを取得
		public string getString( int index )
		{
			return m_Arg[index].Text;
		}
		
		// 色を取得
		public eDemo2DColor getColor( int index )
		{
			return (eDemo2DColor)m_Arg[index].Number;
		}
		
		// コマンドIDを取得
		public eDemo2DCommand ID
		{
			get { return m_ID; }
		}
	}
}
