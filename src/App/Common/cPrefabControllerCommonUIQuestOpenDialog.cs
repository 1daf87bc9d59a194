/*
 * A dialog that steps through a list of unlock notices, one entry at a time, each with a kunoichi
 * or samurai marker, two text lines and a thumbnail. create must run before execute whenever any
 * entry is a samurai, because it builds the one samurai thumbnail that InitDialog reuses for every
 * samurai entry. Kunoichi entries instead load a thumbnail atlas straight into the icon sprite.
 * execute fills the first entry and shows the dialog, then waits for m_IsNext, set by the next
 * button or the back button, before swapping in each later entry with an out-and-in tween, and
 * hides the dialog after the last one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Samurai.Sound;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Common
{
public class cPrefabControllerCommonUIQuestOpenDialog : aPrefabController
{
	private cMbUIControlIndexer m_Indexer;

	private GameObject m_SpriteOpenKunoichi;		// 解禁表示（くのいち）
	private GameObject m_SpriteOpenSamurai;			// 解禁表示（侍）

	private UILabel m_OpenText1;			// 解禁テキスト1行目
	private UILabel m_OpenText2;			// 解禁テキスト2行目

	private UISprite m_IconBase;			// アイコン表示部分
	private cMbUIInOutAnimationTween m_ItemTweener;

	private cPrefabControllerCommonSamuraiThumb m_Thumb;	// 侍サムネ
	
	/// <summary>
	/// Cleared by execute before each wait, and set by OnNext or, through Update, by the back
	/// button.
	/// </summary>
	private bool m_IsNext;					// ユーザー入力（次へ）があったかどうか

	public cPrefabControllerCommonUIQuestOpenDialog( aSceneController parentScene ) : base( parentScene )
	{
	}
	
	public override void Awake()
	{
		m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
		m_SpriteOpenKunoichi = m_Indexer.getGameObject( "SpriteOpenKunoichi" );
		m_SpriteOpenSamurai = m_Indexer.getGameObject( "SpriteOpenSamurai" );
		m_OpenText1 = m_Indexer.getComponent<UILabel>( "OpenText1" );
		m_OpenText2 = m_Indexer.getComponent<UILabel>( "OpenText2" );
		m_IconBase = m_Indexer.getComponent<UISprite>( "IconBase" );
		m_ItemTweener = m_Indexer.getComponent<cMbUIInOutAnimationTween>( "ItemTweener" );

		UIButton obj = m_Indexer.getComponent<UIButton>( "OnNextButton" );
		// Clicking the next button calls OnNext, which releases the wait in execute.
		obj.onClick.Add( new EventDelegate( OnNext ) );

		this.ShowInit();
	}
	
	public override void Start()
	{
		this.InitializeEnd();
	}
	
	public override void Update()
	{
		if( this.IsInitialize == false ){ return; }
		if( this.IsPlaying == true ){ return; }

		// 戻るボタン押下時は次へボタン押下と同等の処理
		if( this.BackButton == true ){
			m_IsNext = true;
		}
	}

	/// <summary>
	/// ダイアログ作成
	/// </summary>
	/// <returns>The create.</returns>
	public IEnumerator create( List<cQuestOpenList.cInfo> infos )
	{
	
		// The thumbnail is built only when some entry is a samurai; otherwise m_Thumb stays null
		// and InitDialog skips it.
		bool is_samurai = infos.Any( v => v.type == cQuestOpenList.Type.Samurai );
		if( is_samurai ){
			this.m_Thumb = new cPrefabControllerCommonSamuraiThumb( this.ParentScene );
			yield return cGameManager.StartCoroutine( this.m_Thumb.create( eLayer.UI ) );
			// コマンド表示位置に移動
			CSTransform.SetParent( this.m_Thumb.Object, this.m_IconBase.gameObject );
			// Placed at the origin of the icon slot at unit scale, with its buttons off and hidden
			// until a samurai entry shows it.
			this.m_Thumb.Object.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
			this.m_Thumb.Object.transform.localScale = Vector3.one;
			this.m_Thumb.enableButton( false, false );
			this.m_Thumb.SetSafeActive( false );
		}
	
		yield break;
	}
	
	/// <summary>
	/// 表示実行
	/// </summary>
	/// <returns>The execute.</returns>
	public IEnumerator execute( List<cQuestOpenList.cInfo> infos )
	{
		// infos must not be empty, because infos[0] is read before any count check.
		int count = 0;
		
		// 最初の内容表示初期化
		yield return cGameManager.StartCoroutine( this.InitDialog( infos[ count ] ) );

		////ここにSE追加
		cSoundManager.GetInstance().PlaySE( "se021" );

		// 表示開始
		base.Show();
		while( this.IsPlaying == true ){ yield return null; }
		
		while( true )
		{
			// 入力待ち
			this.m_IsNext = false;
			
			// After each input count is incremented before the comparison: with 3 entries, the
			// first two presses move to entries 1 and 2, and the third makes count 3 and ends the
			// loop.
			while( this.m_IsNext == false ){ yield return null; }
			
			// 入力検知あり
			if( ( ++count ) < infos.Count )
			{
				// カウント未到達

				// 移動処理
				this.m_ItemTweener.Hide();
				// The item area tweens out, its contents are replaced, and then it tweens back in,
				// waiting for each tween to finish.
				while( this.m_ItemTweener.IsPlaying == true ){ yield return null; }

				// アイテム入れ替え
				yield return cGameManager.StartCoroutine( this.InitDialog( infos[ count ] ) );
				
				// 移動処理
				this.m_ItemTweener.Show();
				while( this.m_ItemTweener.IsPlaying == true ){ yield return null; }
			}
			else
			{
				// カウント到達

				// 終了
				break;
			}
		}
		
		// 表示終了
		base.Hide();
		while( this.IsPlaying == true ){ yield return null; }
		
		yield break;
	}

	/// <summary>
	/// OnNextイベント
	/// </summary>
	public void OnNext()
	{
		m_IsNext = true;
	}

	private IEnumerator InitDialog( cQuestOpenList.cInfo info )
	{	
		// Only the marker matching the entry type is active, and any other type hides both.
		CSTransform.SetSafeActive( m_SpriteOpenKunoichi, info.type == cQuestOpenList.Type.Kunoichi );
		CSTransform.SetSafeActive( m_SpriteOpenSamurai, info.type == cQuestOpenList.Type.Samurai );
		m_OpenText1.text = info.text1;
		m_OpenText2.text = info.text2;

		// 侍サムネを解放
		if( this.m_Thumb != null )
		{
			// The previous samurai atlas is released before every entry, whatever its type.
			yield return cGameManager.StartCoroutine( this.m_Thumb.releaseAtlas() );
		}

		// Kunoichi entries hide the samurai thumbnail and size the icon sprite to the loaded
		// "thumbnail" sprite.
		if( info.type == cQuestOpenList.Type.Kunoichi )
		{
			// クノイチ
			if( this.m_Thumb != null ){ this.m_Thumb.SetSafeActive( false ); }

			cKunoichi kunoichi = new cKunoichi( cGameManager.GetInstance().ParamManager.getKunoichiData( info.kunoichi ) );
			yield return cGameManager.StartCoroutine( kunoichi.loadThumbAtlas( false ) );
			
			m_IconBase.atlas = kunoichi.getThumbAtlas();
			m_IconBase.spriteName = "thumbnail";
			Vector2 size = kunoichi.getThumbAtlasSize( m_IconBase.spriteName );
			m_IconBase.width = (int)size.x;
			m_IconBase.height = (int)size.y;

		} else if ( info.type == cQuestOpenList.Type.Samurai ) {
			// 侍
			m_IconBase.atlas = null;
			// Samurai entries clear the icon sprite so that only the thumbnail built by create
			// shows.
			m_IconBase.spriteName = string.Empty;

			m_Thumb.setSamurai( info.samurai );
			yield return cGameManager.StartCoroutine( this.m_Thumb.loadAtlas() );
			m_Thumb.Show();
		}
	}
}
}
