/*
 * Shared header for the co-op screens. It loads a stamina gauge and the common prefab, and each
 * frame it samples its menu, back and kunoichi buttons into flags. It also owns the background
 * field. The other screens read MenuPress, BackPress and KunoichiPress and write the chosen scene
 * into NextScene. ChangeField swaps the field by creating the new one first, hiding and destroying
 * the old one, and then showing the new one only if the last ShowField or HideField call asked for
 * it to be visible.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 協力プレイの共通部: メニュー・戻る・くノ一のボタン, 見出し, スタミナと背景のフィールド.
	/// 各画面はボタンの押下を読み, メニューから決まったシーンを NextScene に入れる.
	/// </summary>
	public class cPrefabControllerHomeUIMultiPlayCommon : aPrefabController
	{
		private cMbUIControlButton m_MenuButton;
		private cMbUIControlButton m_BackButton;
		private cMbUIControlButton m_KunoichiButton;
		private UILabel m_Title;
		private GameObject m_TitleObject;
		private GameObject m_StaminaParent;
		private cPrefabControllerCommonUIStaminaGauge m_UIStaminaGauge;
		private cPrefabControllerHomeUIQuestField m_Field;
		/// <summary>
		/// Updated at the start of ChangeField, so FieldType reports the requested field while the
		/// swap is still running.
		/// </summary>
		private eFieldType m_FieldType = eFieldType.NONE;
		/// <summary>
		/// Kept apart from m_Field so that a field arriving later in ChangeField still honours an
		/// earlier HideField.
		/// </summary>
		private bool m_FieldShow = true;
		/// <summary>
		/// Recomputed by Update each frame; while the controller is not initialized or is playing
		/// an animation, the flags keep their last sampled values.
		/// </summary>
		private bool m_MenuPress;
		private bool m_BackPress;
		private bool m_KunoichiPress;
		private string m_NextScene = string.Empty;
		/// <summary>
		/// Label text captured in Awake and restored by SetTitle(null).
		/// </summary>
		private string m_DefaultTitle = string.Empty;

		public cPrefabControllerHomeUIMultiPlayCommon( aSceneController parentScene ) : base( parentScene ) {
		}

		public bool MenuPress { get { return m_MenuPress; } }
		public bool BackPress { get { return m_BackPress; } }
		public bool KunoichiPress { get { return m_KunoichiPress; } }

		/// <summary>メニューなどで決まった行き先 (無ければ空)</summary>
		public string NextScene {
			get { return m_NextScene; }
			set { m_NextScene = value; }
		}

		/// <summary>背景のフィールド</summary>
		public eFieldType FieldType {
			get { return m_FieldType; }
		}

		public IEnumerator create() {
			m_UIStaminaGauge = new cPrefabControllerCommonUIStaminaGauge( ParentScene );
			// The gauge is created first so that, once the prefab exists, it can be added as a
			// child and moved under StaminaParent.
			yield return cGameManager.StartCoroutine( m_UIStaminaGauge.Create( false, false, eLayer.UI_Over ) );
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIMultiPlayCommon", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );
			ab.Unload( false );
			AddChildPrefabController( m_UIStaminaGauge );
			// If StaminaParent was not found, the gauge stays where it was created.
			if( m_StaminaParent != null ) {
				// localPosition is zeroed after reparenting so the gauge sits at the parent's
				// origin.
				m_UIStaminaGauge.Object.transform.parent = m_StaminaParent.transform;
				m_UIStaminaGauge.Object.transform.localPosition = Vector3.zero;
			}
		}

		/// <summary>見出し (null でプレハブにある元の見出し)</summary>
		public void SetTitle( string title ) {
			if( m_Title != null ) {
				// A null title falls back to the prefab's original text; an empty string is shown
				// as empty.
				m_Title.text = title ?? m_DefaultTitle;
			}
		}

		public void ShowTitle() {
			CSTransform.SetSafeActive( m_TitleObject, true );
		}

		public void ShowField() {
			m_FieldShow = true;
			if( m_Field != null ) {
				m_Field.Show( 0f );
			}
		}

		public void HideField() {
			m_FieldShow = false;
			if( m_Field != null ) {
				m_Field.Hide( 0f );
			}
		}

		/// <summary>背景のフィールドを id に替える (同じなら何もしない)</summary>
		public IEnumerator ChangeField( eFieldType id ) {
			// If id matches the current field, the method returns early after recording it; NONE
			// removes the current field without creating a new one.
			m_FieldType = id;
			if( m_Field != null && m_Field.ID == id ) {
				yield break;
			}
			cPrefabControllerHomeUIQuestField work = null;
			if( id != eFieldType.NONE ) {
				work = new cPrefabControllerHomeUIQuestField( ParentScene );
				yield return cGameManager.StartCoroutine( work.create( id ) );
			}
			// The old field's hide animation is awaited before it is removed and destroyed, so the
			// old and new fields coexist while the new one loads.
			if( m_Field != null ) {
				m_Field.Hide( 0f );
				while( m_Field.IsPlaying ) {
					yield return null;
				}
				RemoveChildPrefabController( m_Field );
				m_Field.Destroy( true );
			}
			m_Field = work;
			if( m_Field != null ) {
				// The new field is shown, if m_FieldShow allows, and added as a child only after
				// it reports initialized.
				while( !m_Field.IsInitialize ) {
					yield return null;
				}
				if( m_FieldShow ) {
					m_Field.Show( 0f );
				}
				AddChildPrefabController( m_Field );
			}
		}

		public override void OnDestroy() {
			// Destroys the current field and clears the reference.
			if( m_Field != null ) {
				m_Field.Destroy( true );
				m_Field = null;
			}
		}

		public override void Awake() {
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_MenuButton		= indexer.getUIController<cMbUIControlButton>( "Menu" );
			m_BackButton		= indexer.getUIController<cMbUIControlButton>( "Back" );
			m_KunoichiButton	= indexer.getUIController<cMbUIControlButton>( "Kunoichi" );
			m_Title				= indexer.getComponent<UILabel>( "Title/Label" );
			m_TitleObject		= indexer.getGameObject( "Title" );
			if( m_Title != null ) {
				m_DefaultTitle = m_Title.text;
			}
			m_StaminaParent		= indexer.getGameObject( "StaminaParent" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}

		public override void Update() {
			// Presses made while show/hide animations play are not sampled.
			if( !IsInitialize || IsPlaying ) {
				return;
			}
			m_MenuPress = m_MenuButton != null && m_MenuButton.State == eBtnState.Release;
			m_BackPress = ( m_BackButton != null && m_BackButton.State == eBtnState.Release ) || BackButton;
			m_KunoichiPress = m_KunoichiButton != null && m_KunoichiButton.State == eBtnState.Release;
		}
	}
}
