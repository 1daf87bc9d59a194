/*
 * Builds and runs the stage-mission result dialog for the field data's three missions. create
 * loads the assets, creates the three mission entries in parallel, then instantiates the dialog
 * and adds the entries to its grid. execute waits for initialization and opens the dialog. It then
 * clears each achieved mission in turn with a pause of up to one second, which a tap cuts short,
 * and waits for a further tap before closing. Update turns a released tap on the dialog into the
 * m_Skip flag, which execute polls and resets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Field
{
	/// <summary>
	/// UIステージミッションリザルト.
	/// </summary>
	public class cPrefabControllerFieldUIResultStageMission : aPrefabController
	{
		const int MissionCount = 3;

		cMbUIControlButton m_TouchScreen;
		UIGrid m_Grid;
		cPrefabControllerFieldUIResultMission[] m_Mission;
		UIAtlas[] m_MissionRewardThumb;
		cFieldData m_FieldData;

		bool m_Skip;
		/// <summary>
		/// cPrefabControllerFieldUIResultStageMission クラスのインスタンスを初期化します.
		/// </summary>
		public cPrefabControllerFieldUIResultStageMission( aSceneController parentScene, cFieldData data ) : base( parentScene )
		{
			m_FieldData = data;
			m_Mission = new cPrefabControllerFieldUIResultMission[MissionCount];
		}
		/// <summary>
		/// 作成する.
		/// </summary>
		public IEnumerator create( cAssetBundle ab )
		{
			cResourceManager rm = ParentScene.ResourceManager;
			// アセット読み込み.
			ab.LoadAssetAsync( "UIResultMission", "UIResultStageMission" );
			while( ab.IsLoadingAssets )
			{
				yield return null;
			}

			// Each mission's create coroutine is pooled in corList, and all of them are advanced
			// together until every one has finished.
			ArrayList corList = new ArrayList();
			// An exception during construction or pooling is logged, not rethrown, and any
			// coroutines already pooled still run.
			try
			{
				if ( m_FieldData != null )
				{
					for ( int i = 0; i < MissionCount; ++i )
					{
						m_Mission[i] = new cPrefabControllerFieldUIResultMission( ParentScene );
						cCoroutine.Pool( m_Mission[i].create( ab, m_FieldData, i ), corList );
					}
				}
			}
			catch ( System.Exception e )
			{
				Debug.LogException( e );
			}
			while ( cCoroutine.Run( corList ) )
			{
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.GetObjectFromName( "UIResultStageMission" ), this, eLayer.UI, string.Empty );
			if ( m_FieldData != null )
			{
				for ( int i = 0; i < MissionCount; ++i )
				{
					m_Mission[i].Object.transform.localPosition = Vector3.zero;
					m_Grid.AddChild( m_Mission[i].Object.transform );
					AddChildPrefabController( m_Mission[i] );
				}
			}
		}
		/// <summary>
		/// 実行する.
		/// </summary>
		public IEnumerator execute()
		{
			// Without field data no entries were created, so the dialog is never shown.
			if ( m_FieldData == null ) yield break;
			
			// 初期化待ち.
			while ( IsInitialize == false )
			{
				yield return null;
			}
			
			// 表示.
			SoundManager.PlaySE( ePermanentlySE.se009_DialogOpen );
			Show();
			// Lays out the mission entries that create added to the grid.
			m_Grid.Reposition();
			while ( IsPlaying )
			{
				yield return null;
			}
			
			// Cleared so that a tap from before this point does not shorten the first mission's
			// pause.
			m_Skip = false;
			for ( int i = 0; i < MissionCount; ++i )
			{
				if ( m_FieldData.MissionResult[i] == false )
				{
					continue;
				}
				m_Mission[i].clear();
				// Each achieved mission waits up to one second of frame time; a tap ends only the
				// current wait.
				for ( float t = 0; t < 1.0f; t += Time.deltaTime )
				{
					if ( m_Skip )
					{
						break;
					}
					yield return null;
				}
			}
			
			// Cleared again so the tap that cut the last pause short does not also close the
			// dialog.
			m_Skip = false;
			while ( m_Skip == false )
			{
				yield return null;
			}
			SoundManager.PlaySE( ePermanentlySE.se003_Cancel );
			Hide();
			while ( IsPlaying )
			{
				yield return null;
			}
		}
		/// <summary>
		/// 起動処理を行う.
		/// </summary>
		public override void Awake()
		{
			cMbUIControlIndexer mm = Object.GetComponent<cMbUIControlIndexer>();
			m_TouchScreen = CSTransform.GetSafeComponent<cMbUIControlButton>( Object );
			GameObject gridObject = mm.getGameObject( "Grid" );
			m_Grid = gridObject.GetComponent<UIGrid>();
			ShowInit();
		}
		/// <summary>
		/// 初期化する.
		/// </summary>
		public override void Start ()
		{
			InitializeEnd();
		}
		/// <summary>
		/// Prefabを更新する.
		/// </summary>
		public override void Update()
		{
			if ( IsInitialize == false ) return;
			if ( IsPlaying ) return;
			if ( m_TouchScreen.State == eBtnState.Release )
			{
				m_Skip = true;
			}
		}
		/// <summary>
		/// 破棄する.
		/// </summary>
		public override void OnDestroy ()
		{
			base.OnDestroy();
		}
	}
}
