/*
 * Shows one samurai's result panel and animates the experience it earned into that samurai. The
 * caller builds it with the samurai, a bonus value and the experience, and runs create to build
 * the thumbnail and the panel. It then runs up and polls Wait until it turns false; setting Skip
 * while up runs applies the rest of the experience in the next step. Awake finds the label, gauge,
 * icon root and level-up object that create and up write to, so the panel must be instantiated
 * before they are used. OnDestroy releases the thumbnail atlas and drops the references.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Field
{
	/// <summary>
	/// 侍リザルトUI.
	/// </summary>
	public class cPrefabControllerFieldUIResultSamurai : aPrefabController
	{
		cSamurai m_Samurai;
		cMbUIParallelogramSprite m_ExpGauge;
		float m_ExpRatio;
		UILabel m_ExpPoint;
		int m_Bonus;
		int m_Exp;
		bool m_Skip;
		bool m_UpWait;
		int m_LevelUpCount;
		GameObject m_ThumbRoot;
		GameObject m_LevelUp;
		bool m_IsSkipTicketResult = false;
		cPrefabControllerCommonSamuraiThumb m_Thumb;
		/// <summary>
		/// UIリザルト侍リザルトを作る.
		/// </summary>
		public cPrefabControllerFieldUIResultSamurai ( aSceneController parentScene, cSamurai samurai, int bonus, int exp, cPrefabControllerCommonSamuraiThumb thumb = null ) : base( parentScene )
		{
			m_Samurai = samurai;
			m_Bonus = bonus;
			m_Exp = exp;
			m_Thumb = thumb;
		}
		/// <summary>
		/// 作成する.
		/// </summary>
		public IEnumerator create( cAssetBundle ab, bool isSkipTicketResult = false )
		{
			m_IsSkipTicketResult = isSkipTicketResult;
			cResourceManager rm = ParentScene.ResourceManager;
			// A thumbnail passed to the constructor is reused; otherwise one is created here on
			// the UI layer before the panel itself.
			if ( m_Thumb == null )
			{
				m_Thumb = new cPrefabControllerCommonSamuraiThumb( ParentScene );
				yield return cGameManager.StartCoroutine( m_Thumb.create( eLayer.UI, 1.0f ) );
			}
			// The skip-ticket variant uses its own prefab on the UI_Over layer, and up plays a
			// different level-up effect for it.
			if ( m_IsSkipTicketResult )
			{
				rm.InstantiatePrefabUI( ab.GetObjectFromName( "UIResultSamurai_SkipTicket" ), this, eLayer.UI_Over, string.Empty );
			}
			else
			{
				rm.InstantiatePrefabUI( ab.GetObjectFromName( "UIResultSamurai" ), this, eLayer.UI, string.Empty );
			}
			m_Thumb.setSamurai( m_Samurai, eSamuraiThumbType.None );
			m_Thumb.setButtonMode( eBtnInputMode.NoInput );
			yield return cGameManager.StartCoroutine( m_Thumb.loadAtlas() );
			// m_ThumbRoot is filled in Awake, so this parenting depends on the panel having been
			// instantiated above.
			CSTransform.SetParent( m_Thumb.Object, m_ThumbRoot, true );
			m_Thumb.Object.transform.localPosition = Vector3.zero;
			m_Thumb.Object.transform.localScale = Vector3.one;
			AddChildPrefabController( m_Thumb );
		}
		/// <summary>
		/// 破棄する.
		/// </summary>
		public override void OnDestroy ()
		{
			// Both references are cleared here, so a second call does nothing.
			if ( m_Samurai != null && m_Thumb != null )
			{
				cGameManager.StartCoroutine( m_Thumb.releaseAtlas() );
				m_Samurai = null;
				m_Thumb = null;
			}
		}
		/// <summary>
		/// 下から上げていく.
		/// </summary>
		public IEnumerator up()
		{
			// Nothing happens if there is no samurai, no positive experience, or the samurai is
			// already at its level cap; Wait stays false in those cases.
			if ( m_Samurai == null ) yield break;
			if ( m_Exp <= 0     ) yield break;
			if ( m_Samurai.Level >= m_Samurai.PrivateLevelMax ) yield break;
			
			m_UpWait = true;
			int exp     = m_Exp;
			// Experience is fed in about 50 steps, one per frame. For 230 exp, diffExp is 4,
			// giving 57 steps of 4 and a last step of 2. Below 50 exp, each step is 1.
			int diffExp = exp / 50; if ( diffExp < 1 ) diffExp = 1;
			m_LevelUpCount = 0;
			SoundManager.PlaySE( "se316", false );
			while ( exp > 0 )
			{
				int addExp = ( exp <= diffExp ) ? exp : diffExp;
				// Skip makes this step add everything that is left, so the loop ends after this
				// frame.
				if ( m_Skip ) addExp = exp;
				exp -= addExp;
				// The return value is treated as the number of levels gained in this step and is
				// summed into m_LevelUpCount.
				int up       = m_Samurai.addExp( addExp );
				m_ExpGauge.power = m_Samurai.ExpRatio;
				// The label counts up to m_Exp and shows how much has been applied so far.
				m_ExpPoint.text = (m_Exp - exp).ToString();
				if ( up > 0 )
				{
					m_Thumb.setSamurai( m_Samurai, eSamuraiThumbType.None );
					m_LevelUpCount += up;
					SoundManager.PlaySE( "se317", false );
					if ( m_IsSkipTicketResult )
					{
						Utility.setupParamChangeObjAnimation( m_LevelUp );
					}
					else if ( m_LevelUp.activeSelf == false )
					{
						CSTransform.SetSafeActive( m_LevelUp, true );
					}
					// Reaching the cap stops the feed, so the rest of m_Exp is never applied or
					// shown.
					if ( m_Samurai.Level >= m_Samurai.PrivateLevelMax ) break;
				}
				yield return null;
			}
			// HP is reinitialized only when at least one level was gained.
			if ( m_LevelUpCount > 0 ) m_Samurai.initializeHP();
			SoundManager.PlaySE( "se316_stop", false );
			m_UpWait = false;
		}
		/// <summary>
		/// 起動処理を行う.
		/// </summary>
		public override void Awake()
		{
			cMbUIControlIndexer mm = Object.GetComponent<cMbUIControlIndexer>();
			if ( m_Bonus == 0 )
			{
				CSTransform.SetSafeActive( mm.getGameObject( "Bonus" ), false );
			}
			else
			{
				// The bonus is shown divided by 100, so a bonus of 150 displays as 1.5.
				mm.getGameObject( "Bonus/Point" ).GetComponent<UILabel>().text = ( m_Bonus / 100f ).ToString();
			}
			m_ExpPoint       = mm.getGameObject( "Exp/Point"   ).GetComponent<UILabel>();
			m_ExpPoint.text  = 0.ToString();
			m_ExpGauge       = mm.getGameObject( "ExpGauge" ).GetComponent<cMbUIParallelogramSprite>();
			m_ExpGauge.power = m_Samurai.ExpRatio;
			m_ThumbRoot      = mm.getGameObject( "Icon" );
			m_LevelUp        = mm.getGameObject( "LevelUp" );
			// The level-up object starts hidden; up turns it on at the first level gained.
			CSTransform.SetSafeActive( m_LevelUp, false );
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
		}
		/// <summary>
		/// 上昇待ち.
		/// </summary>
		public bool Wait
		{
			get { return m_UpWait; }
		}
		/// <summary>
		/// スコア加算をスキップする.
		/// </summary>
		public bool Skip
		{
			get { return m_Skip; }
			set { m_Skip = true; }
		}
		public int LevelUpCount
		{
			get { return m_LevelUpCount; }
		}
		public cSamurai Samurai
		{
			get { return m_Samurai; }
		}
	}
}
