/*
 * Finds kunoichi whose spa stay is over, checks them out of the spa through cFacilitySpa, and then
 * shows one result dialog per kunoichi with sound effects and a voice line. setupSpaResult handles
 * all of the player's kunoichi and showSpaResult plays their dialogs in turn. setupSpaResultOne
 * and showSpaResultOne do the same for a single kunoichi held in m_SpaResult. Each setup call must
 * finish before its show call, because setup creates m_SpaResultPrefabDialog and loads the spa and
 * mark atlases that show later releases. Both paths share showSpaResultUnit, the voice source
 * m_Voice and the current voice cue sheet name.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Samurai.App.Common;
using Samurai.Sound;

namespace Samurai.App.Home
{
	public class cFacilitySpaResult
	{
		/// <summary>
		/// One finished spa stay. spa keeps the kunoichi's spa value from before leaving, because a
		/// successful leave resets it to None.
		/// </summary>
		public struct cSpaResult {
			public cKunoichi kunoichi;
			public eSpa spa;
			/// <summary>
			/// Read from Spa.WashedFriend right after leave; setupSpaResultOne does not set it.
			/// </summary>
			public string wash_friend_name;
		}

		private const string					CueSheetName	= "Home";

		private const string					CueName			= "JIN_0010";
		private const string					VoiceCueName	= "kunoichi_kyara_0041";

		private	cPrefabControllerHomeUISpaResultDialog	m_SpaResultPrefabDialog;

		/// <summary>
		/// Filled by setupSpaResult and emptied at the end of showSpaResult; checkNeedSpaResult
		/// reports whether it holds entries.
		/// </summary>
		private List<cSpaResult>				m_SpaResultList = new List<cSpaResult>();
		/// <summary>
		/// Used only by the single-kunoichi path; a null kunoichi means there is nothing to show.
		/// </summary>
		private cSpaResult						m_SpaResult;

		private aSceneController				m_ParentScene;

		private string							m_VoiceCueSheetName	= string.Empty;
		private cMbCriAtomSource				m_Voice		= null;

	//---------------------------------------------------------------------------------------
	// 風呂入り終わりを確認するために使用
	//---------------------------------------------------------------------------------------
		public IEnumerator setupSpaResult(aSceneController scene)
		{
			m_ParentScene	= scene;

			cGameParamManager GameParamManager = cGameManager.GetInstance().ParamManager;
			cPlayer Player = GameParamManager.Player;
			cFacilitySpa Spa = GameParamManager.Spa;

			// Refreshes spa state before check asks whether each kunoichi's stay is over.
			Spa.update();

			m_SpaResultList.Clear();

			foreach( cKunoichi kunoichi in Player.KunoichiList )
			{
				if( GameParamManager.Spa.check(kunoichi) )
				{
					// Saved before leave, because a successful leave sets kunoichi.Spa to None.
					eSpa spa_pre = kunoichi.Spa;
					yield return cGameManager.StartCoroutine( Spa.leave(kunoichi, false) );

					// Only kunoichi whose Spa actually became None get a result; if leave leaves
					// the state unchanged, that kunoichi is skipped.
					if( kunoichi.Spa == eSpa.None )
					{
						cSpaResult result = new cSpaResult();
						result.kunoichi = kunoichi;
						result.spa = spa_pre;
						result.wash_friend_name = Spa.WashedFriend;
						m_SpaResultList.Add( result );
					}
				}
			}

			if( m_SpaResultList.Count > 0 )
			{
				ArrayList corList = new ArrayList();
				
				foreach( cSpaResult result in m_SpaResultList )
				{
					// Both atlases of every result are pooled so they load together; the loop
					// below yields a frame while cCoroutine.Run reports work left.
					cCoroutine.Pool(result.kunoichi.loadSpaAtlas(),corList);
					cCoroutine.Pool(result.kunoichi.loadMarkAtlas(), corList);
				}

				while( cCoroutine.Run(corList) ){ yield return null; }

				// The dialog is created only when at least one result exists; showSpaResult
				// returns early on an empty list, so it never uses a dialog that was not created.
				m_SpaResultPrefabDialog	= new cPrefabControllerHomeUISpaResultDialog(m_ParentScene);

				yield return cGameManager.StartCoroutine( m_SpaResultPrefabDialog.create() );
			}
		}

		public bool checkNeedSpaResult()
		{
			return ( m_SpaResultList.Count > 0 );
		}

		public IEnumerator showSpaResult()
		{
			if( m_SpaResultList.Count <= 0 )
			{
				yield break;
			}

			// The Home cue sheet holds se009 and JIN_0010, which showSpaResultUnit plays; it is
			// released after all dialogs are done.
			yield return cGameManager.StartCoroutine( m_ParentScene.SoundManager.LoadCueSheet( CueSheetName ) );

			while( !m_SpaResultPrefabDialog.IsInitialize ) { yield return null; }

			foreach( cSpaResult result in m_SpaResultList )
			{
				// The ID is padded to three digits, so ID 7 gives VO_KUNOICHI_007.
				m_VoiceCueSheetName = string.Format("VO_KUNOICHI_{0:000}", (int)result.kunoichi.ID);

				yield return cGameManager.StartCoroutine( m_ParentScene.SoundManager.LoadCueSheet( m_VoiceCueSheetName ) );

				yield return cGameManager.StartCoroutine( showSpaResultUnit( result ) );

				StopVoice();

				if( cSoundManager.GetInstance() != null )
				{
					cSoundManager.GetInstance().ReleaseCueSheetImmediate( m_VoiceCueSheetName );
				}
			}

			foreach( cSpaResult result in m_SpaResultList )
			{
				result.kunoichi.releaseSpaAtlas();
				result.kunoichi.releaseMarkAtlas();
			}

			m_ParentScene.SoundManager.ReleaseCueSheet( CueSheetName );

			// Clearing the list makes checkNeedSpaResult return false and turns a second
			// showSpaResult into a no-op.
			m_SpaResultList.Clear();
		}

		public IEnumerator showSpaResultUnit( cSpaResult result )
		{
			// The same dialog instance is reused for every result: SetUp and setupDialogMessage
			// refill it, and the loop below waits until it reports initialized.
			m_SpaResultPrefabDialog.SetUp();
			m_SpaResultPrefabDialog.setupDialogMessage( result.kunoichi, result.spa, result.wash_friend_name );

			while( !m_SpaResultPrefabDialog.IsInitialize ) { yield return null; }

			m_ParentScene.SoundManager.PlaySE( "se009" );

			m_SpaResultPrefabDialog.Show(0.0f);

			m_ParentScene.SoundManager.PlaySE( CueName );

			PlayVoice();

			// Yields before testing isPressOK, so the dialog stays up for at least one frame and
			// the test runs once per frame until OK is pressed.
			while(true)
			{
				yield return null;

				if( m_SpaResultPrefabDialog.isPressOK )
				{
					break;
				}
			}

			m_ParentScene.SoundManager.ReleaseCueSheet( m_VoiceCueSheetName );

			m_SpaResultPrefabDialog.Hide(0.0f);

			// Waits for the hide to finish, so the next result does not set up a dialog that is
			// still playing.
			while( m_SpaResultPrefabDialog.IsPlaying ) { yield return null; }
		}

	//---------------------------------------------------------------------------------------
	// 起きたら風呂から上がっているときのみ取得
	//---------------------------------------------------------------------------------------
		public IEnumerator setupSpaResultOne( cKunoichi kunoichi )
		{
			if( kunoichi == null )
			{
				yield break;
			}

			cGameParamManager GameParamManager = cGameManager.GetInstance().ParamManager;
			cFacilitySpa Spa = GameParamManager.Spa;

			Spa.update();

			// Same check and leave as setupSpaResult, but for one kunoichi, with the result stored
			// in m_SpaResult.
			if( GameParamManager.Spa.check(kunoichi) )
			{
				eSpa spa_pre = kunoichi.Spa;
				yield return cGameManager.StartCoroutine( Spa.leave(kunoichi, false) );

				if( kunoichi.Spa == eSpa.None )
				{
					m_SpaResult = new cSpaResult();
					m_SpaResult.kunoichi = kunoichi;
					m_SpaResult.spa = spa_pre;
				}
			}

			if( m_SpaResult.kunoichi != null )
			{
				// Here the two atlases load one after the other instead of being pooled.
				yield return cGameManager.StartCoroutine( m_SpaResult.kunoichi.loadSpaAtlas() );
				yield return cGameManager.StartCoroutine( m_SpaResult.kunoichi.loadMarkAtlas() );

				m_SpaResultPrefabDialog	= new cPrefabControllerHomeUISpaResultDialog(m_ParentScene);

				yield return cGameManager.StartCoroutine( m_SpaResultPrefabDialog.create() );
			}
		}

		public IEnumerator showSpaResultOne()
		{
			if( m_SpaResult.kunoichi == null )
			{
				yield break;
			}

			yield return cGameManager.StartCoroutine( m_ParentScene.SoundManager.LoadCueSheet( CueSheetName ) );

			m_VoiceCueSheetName = string.Format("VO_KUNOICHI_{0:000}", (int)m_SpaResult.kunoichi.ID);

			yield return cGameManager.StartCoroutine( m_ParentScene.SoundManager.LoadCueSheet( m_VoiceCueSheetName ) );

			while( !m_SpaResultPrefabDialog.IsInitialize ) { yield return null; }

			yield return cGameManager.StartCoroutine( showSpaResultUnit( m_SpaResult ) );

			m_SpaResult.kunoichi.releaseSpaAtlas();
			m_SpaResult.kunoichi.releaseMarkAtlas();

			m_ParentScene.SoundManager.ReleaseCueSheet( CueSheetName );

			StopVoice();

			m_ParentScene.SoundManager.ReleaseCueSheet( m_VoiceCueSheetName );

			// Clearing the kunoichi makes a later showSpaResultOne return at once.
			m_SpaResult.kunoichi = null;
		}

#region Sound
		//--------------------------------------------------------
		// 再生
		//--------------------------------------------------------
		public void PlayVoice()
		{
			if( m_Voice != null )
			{
				// A voice that is still held is stopped at once before the new one starts, so two
				// voices never overlap.
				m_Voice.AutoDestroy	= true;
				m_Voice.StopImmediate();
				m_Voice = null;
			}

			m_Voice	= m_ParentScene.SoundManager.PlayVoice( m_VoiceCueSheetName, VoiceCueName, false );

			if( m_Voice  != null )
			{
				// AutoDestroy stays off while this class holds the source; both stop paths switch
				// it back on before letting the source go.
				m_Voice.AutoDestroy	= false;
			}
		}

		//--------------------------------------------------------
		// 止める
		//--------------------------------------------------------
		public void StopVoice()
		{
			if( m_Voice != null )
			{
				m_Voice.AutoDestroy = true;
				// Fades the voice out instead of stopping it at once; setting the field to null
				// makes a repeated call do nothing.
				m_Voice.StopFade();
				m_Voice = null;
			}
		}
#endregion
	}
}
